/*
 * Base class for all achievements. It holds the id, the completed flag and the kind that the
 * manager reads. It saves itself through GameData: Save hands over the whole object, and Load
 * copies back the public fields of the stored one. Derived classes add private thresholds and
 * counters, set completed themselves and then call Save.
 */
using UnityEngine;

public class GAchievement
{
    public enum Type
    {
        SCORE_THRESHOLD,
        TIME_KOEFF_SPEED,
        TYPICAL_WORDS,
        TYPICAL_WORDS_2,
        LUCKY_LETTERS,
        AMOUNT_WORDS,
        AMOUNT_WORDS_IN_SESSION,
        AMOUNT_WORDS_IN_TIME,

        UNDEFINED
    }

    public int id;
    public bool completed;
    public Type type;

    /// <summary>
    /// The shown subclasses use this constructor and then assign id and type themselves.
    /// </summary>
    public GAchievement()
    {
        id = -1;
        type = Type.UNDEFINED;
    }

    public GAchievement(int _id, Type _type)
    {
        this.id = _id;
        this.type = _type;
    }

    public virtual void Save()
    {
        GameData.Instnace.UpdateAchievementAndSave(this);
    }

    /// <summary>
    /// When GameData returns nothing for this id, the object keeps its constructor values.
    /// </summary>
    public virtual void Load()
    {
        GAchievement loaded = GameData.Instnace.GetAchievementById(id);
        if (loaded != null)
        {
            CopyPublicFields(loaded, this);
        }
    }

    public virtual void ResetProgress()
    {
        /// put in derived classes
    }

    public override string ToString()
    {
        return "[Achievement: id:" + id + " completed:" + completed + " type:" + type;
    }

    #region Some helper methods

    /// <summary>
    /// Matches properties by name and assignable type. The first matching destination property
    /// takes the value, and source properties with no match are skipped.
    /// </summary>
    public static void CopyPropertyValues(object source, object destination)
    {
        var destProperties = destination.GetType().GetProperties();
        var properties = source.GetType().GetProperties();
        foreach (var sourceProperty in properties)
        {
            foreach (var destProperty in destProperties)
            {
                if (destProperty.Name == sourceProperty.Name && 
                    destProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                {
                    destProperty.SetValue(destination, sourceProperty.GetValue(source, new object[] { }), new object[] { });
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same matching for public instance fields. This is how completed and any public
    /// counters come back in Load; private thresholds are left as they are.
    /// </summary>
    public static void CopyPublicFields(object source, object destination)
    {
        var destFields = destination.GetType().GetFields();
        var fields = source.GetType().GetFields();
        foreach (var sourceField in fields)
        {
            foreach (var destField in destFields)
            {
                if (destField.Name == sourceField.Name &&
                    destField.FieldType.IsAssignableFrom(sourceField.FieldType))
                {
                    destField.SetValue(destination, sourceField.GetValue(source));
                    break;
                }
            }
        }
    }

    #endregion
}
