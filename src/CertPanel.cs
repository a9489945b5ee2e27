/*
 * Fills the certificate page with localized text for an achievement id, such as keys "ACHT_3" and
 * "ACHD_3" for id 3. It keeps the id for Facebook sharing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CertPanel : MonoBehaviour {

	public Text title;
	public Text description;
	public int ID;

	public void SetText (int id) {
		ID = id;
		title.text = Loc.Str ("ACHT_"+id);
		description.text = Loc.Str ("ACHD_" + id);
	}

	public void ShareCertificate () {
		BasicFacebookSocial.Instance.ShareCertificate (ID);
	}


	public void PlaySound () {
		MasterAudio.PlaySoundAndForget ("sfx_click_back");
	}
}
