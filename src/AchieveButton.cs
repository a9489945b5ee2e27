/*
 * Labels an achievement button and, when pressed, opens the certificate panel filled for aID and
 * plays its show animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchieveButton : MonoBehaviour {
	public Text Button;
	public int aID;

	public GameObject cert;

	public void SetID (string str) {
		Button.text = str;
	}

	public void Pressed () {
		cert.SetActive (true);
		cert.GetComponent<CertPanel> ().SetText (aID);
		cert.GetComponent<Animation> ().Play ("cert_page_show");


	}
}
