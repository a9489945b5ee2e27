using UnityEngine;

/// <summary>
/// This script implements script responsible for displaying achievements button list
/// </summary>
public class AchievementListView : MonoBehaviour
{

    public GameObject certButtonPrefab;
    public GameObject listRoot;
    public GameObject CertificatePanel;

    private AchievementManager achm;

// Use this for initialization
	void Start ()
	{
        achm = AchievementManager.Instance;
        fillTheListWithButtons();
	}

    /// <summary>
    /// Assigns achievements to existing children of listRoot in order, so listRoot needs at least
    /// as many children as there are achievements, or GetChild goes out of range.
    /// </summary>
    private void fillTheListWithButtons()
    {

        LogLog.Log("Fill achievements");
        var allach = achm.AllAchievements;
        var i = 0;
        foreach (var elem in allach)
        {
            var trans = listRoot.transform.GetChild(i++);
            var ach = trans.GetComponent<AchievementButton>();
            ach.CertPanel = CertificatePanel;
            ach.Id = elem.id;
        }
    }
}
