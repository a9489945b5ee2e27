using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script implements an achievement button component, there should be aquanted client id which
/// will be used to draw button states and process button presses
/// </summary>
public class AchievementButton : MonoBehaviour
{
    public Color completedColor;
    public Color notCompletedColor;
    public Text buttonText;
    public Image buttonBg;
    public int _id;
    public GameObject CertPanel;

    private AchievementManager achm;

    /// <summary>
    /// Setting the id also hides the button unless that achievement is completed, so only earned
    /// certificates show in the list.
    /// </summary>
    public int Id {
        set {
            this._id = value;
            buttonText.text = Loc.Str("CERTIFICATE") + "  " +
                Loc.Str("ACHT_" + _id).Replace("\n", "  ") + "  " + 
                Loc.Str("ACHD_" + _id).Replace("\n","  ");

            if (achm.IsAchievementCompleted(_id))
            {
                this.gameObject.SetActive(true);
                buttonBg.color = completedColor;
                
            }
            else
            {
                this.gameObject.SetActive(false);
                buttonBg.color = notCompletedColor;
            }
        }
    }

	// Use this for initialization
	void Awake () {
        // The manager is fetched in Awake, so the Id setter works only after this object has
        // awoken.
        achm = AchievementManager.Instance;
	}
	
    /// <summary>
    /// Opens the certificate panel only for completed achievements; other presses do nothing.
    /// </summary>
    public void Pressed()
    {
        if (achm.IsAchievementCompleted(_id))
        {
            CertPanel.GetComponent<CertPanel>().SetText(_id);
            CertPanel.SetActive(true);
            CertPanel.GetComponent<Animation>().Play("cert_page_show");
        }
    }
}
