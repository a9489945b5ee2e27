/*
 * Captures PNG screenshots at fixed device resolutions for each supported language. A capture
 * renders every camera in the scene, sorted by depth, into one render texture sized for
 * currentDeviceType, reads it back and writes a file under the project's data folder. K or
 * TakeHiResShot queues one capture from LateUpdate. B captures all languages on every device of
 * the batch orientation, N captures each language at the current device, and L switches to the
 * next language. The takinShot flag makes doCameraShot exit at once while another capture runs,
 * and the batch coroutines wait on each shot so they run in sequence.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;

public class HiResScreenShots : MonoBehaviour {

	public enum DeviceType {
		IPHONE_4_PORTRAIT,
		IPHONE_4_LANDSCAPE,
		IPHONE_5_PORTRAIT,
		IPHONE_5_LANDSCAPE,
		IPHONE_6_PORTRAIT,
		IPHONE_6_LANDSCAPE,
		IPHONE_6_PLUS_PORTRAIT,
		IPHONE_6_PLUS_LANDSCAPE,
		IPAD_PORTRAIT,
		IPAD_LANDSCAPE
	}

	public enum Orientation {
		PORTRAIT,
		LANDSCAPE
	}

	public static DeviceType[] DevicePortraits = new DeviceType[] {
		DeviceType.IPHONE_4_PORTRAIT,
		DeviceType.IPHONE_5_PORTRAIT,
		DeviceType.IPHONE_6_PORTRAIT,
		DeviceType.IPHONE_6_PLUS_PORTRAIT,
		DeviceType.IPAD_PORTRAIT
	};

	public static DeviceType[] DeviceLandscapes = new DeviceType[] {
		DeviceType.IPHONE_4_LANDSCAPE,
		DeviceType.IPHONE_5_LANDSCAPE,
		DeviceType.IPHONE_6_LANDSCAPE,
		DeviceType.IPHONE_6_PLUS_LANDSCAPE,
		DeviceType.IPAD_LANDSCAPE
	};

	/// <summary>
	/// Indexed by the DeviceType value, so entries must follow the enum order; IPHONE_5_PORTRAIT
	/// (value 2) maps to 640x1136.
	/// </summary>
	private static Vector2[] DeviceResolutions = {
		new Vector2(640,  960),
		new Vector2(960, 640),
		new Vector2(640,  1136),
		new Vector2(1136, 640 ),
		new Vector2(750,  1334),
		new Vector2(1334,  750),
		new Vector2(1242, 2208),
		new Vector2(2208,1242),
		new Vector2(1536,2048),
		new Vector2(2048,1536)
	};


	public Material blitMaterial;

	public DeviceType currentDeviceType;

	public string filePrefix = string.Empty;

	// Associate a postfix with the screenshot for custom filenames.
	public string fileSuffix   = string.Empty;
	
	// Should the script be destroyed on a new level being loaded?
	public bool dontDestroy   = true;
	
	// Should the script capture a screenshot?
	private bool takeHiResShot;
	
	// Setup screenshot parameters.
	[Header("Structured path for files")]

	public bool structuredPath = true;
	
	/// <summary>
	/// Overwritten by updateParameters in Start and at each shot, so values set here do not size
	/// the image.
	/// </summary>
	public int  resWidth  = 2550;

	public int  resHeight = 3300;

	public Orientation bathedOrientation = Orientation.PORTRAIT;

	private List<Camera> cameras;

	private bool takinShot;
	
	void Awake()
	{
		cameras = new List<Camera> ();
		takinShot = false;
		if (dontDestroy) {
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start() {
		updateParameters ();
	}

	/// <summary>
	/// Derives the file prefix and pixel size from currentDeviceType; it must run after that field
	/// changes and before the render textures are created.
	/// </summary>
	void updateParameters() {
		filePrefix = currentDeviceType.ToString();
		Vector2 p = DeviceResolutions [(int)currentDeviceType];
		resWidth = (int)p.x;
		resHeight = (int)p.y;
	}

	/// <summary>
	/// Both layouts include the loaded language, device prefix, size and a timestamp to the second;
	/// structuredPath nests the file as screenshots/language/prefix_WxH/screen_time suffix.png,
	/// while the flat form joins everything into one file name.
	/// </summary>
	public string ScreenShotName(int width, int height) {
		LanguageManager instance = LanguageManager.Instance;
		
		if (!structuredPath) {
			return string.Format ("{0}/screenshots/{6}_{1}_screen_{2}x{3}_{4}_{5}.png", 
			                      Application.dataPath, 
			                      filePrefix,
			                      width, 
			                      height, 
			                      DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
			                      fileSuffix,
			                      instance.LoadedLanguage.ToString());
		} else {
			return string.Format ("{0}/screenshots/{1}/{2}/screen_{3}{4}.png", 
			                      Application.dataPath, 
			                      instance.LoadedLanguage.ToString(),
			                      filePrefix + "_" + width + "x" + height,
			                      DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),
			                      fileSuffix);
		}
	}

	public void TakeHiResShot()
	{
		takeHiResShot = true;
	}

	void LateUpdate()
	{
		// A request only sets the flag. It is cleared when a capture starts, and a request made
		// while a shot is running stays pending until that shot ends.
		takeHiResShot |= Input.GetKeyDown("k");
		
		if(takeHiResShot && !takinShot) {
			StartCoroutine(doCameraShot());
			takeHiResShot = false;
		}

		checkLanguageReload ();

		if (Input.GetKeyDown (KeyCode.B)) {
			StartCoroutine(doBatchedShot());
		}
		if (Input.GetKeyDown (KeyCode.N)) {
			StartCoroutine(doLangShots());
		}
	}

	/// <summary>
	/// Saves currentDeviceType and restores it at the end, so a batch leaves the single-shot setup
	/// as it was.
	/// </summary>
	IEnumerator doBatchedShot() {
		DeviceType oldType = currentDeviceType;
		DeviceType[] list;
		if (bathedOrientation == Orientation.PORTRAIT)
			list = DevicePortraits;
		else
			list = DeviceLandscapes;

		LanguageManager lm = LanguageManager.Instance;

		List<SmartCultureInfo> lss = lm.GetSupportedLanguages ();
		
		foreach (SmartCultureInfo sci in lss) {
			lm.ChangeLanguage(sci);
			
			// ok, just in case it takes longer for labels to re App.SetLanguage()
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			foreach (DeviceType device in list) {
				currentDeviceType = device;
				// Waiting on the nested coroutine keeps shots in sequence; otherwise each shot
				// after the first would exit early on takinShot.
				yield return StartCoroutine(doCameraShot());
				Debug.LogWarning("Finished screen for device: " + device);
			}
		}
		currentDeviceType = oldType;
		updateParameters ();
	}

	IEnumerator doLangShots() {
		DeviceType[] list;
		if (bathedOrientation == Orientation.PORTRAIT)
			list = DevicePortraits;
		else
			list = DeviceLandscapes;
		
		LanguageManager lm = LanguageManager.Instance;
		
		List<SmartCultureInfo> lss = lm.GetSupportedLanguages ();
		
		foreach (SmartCultureInfo sci in lss) {
			lm.ChangeLanguage(sci);
			
			// ok, just in case it takes longer for labels to re App.SetLanguage()
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return StartCoroutine(doCameraShot());
		}
	}

	IEnumerator doCameraShot() {

		if (takinShot)
			yield break;

		takinShot = true;

		refreshCameras ();
		updateParameters ();
	
		// Ascending depth makes lower-depth cameras render first, so higher-depth ones draw over
		// them in the shared texture rt.
		cameras.Sort ((a,b) => {
			if(a.depth < b.depth)
				return -1;
			if(a.depth == b.depth)
				return 0;
			return 1;
		});

		// Create render textures at the target resolution.
		RenderTexture rt 		= new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);

		RenderTexture rtTmp = new RenderTexture (resWidth, resHeight, 32, RenderTextureFormat.ARGB32);
		RenderTexture rtFinal   = new RenderTexture(resWidth, resHeight, 32, RenderTextureFormat.ARGB32);

		bool doBlit = false;

		int idx = 0;
		int skip = -10;

		foreach (Camera cam in cameras) {

			// cheach id and skip
			int my_idx = idx++;
			if (my_idx == skip)
				continue;

			Debug.Log (">>> Render camera: " + cam.name + " resWidth=" + resWidth + " resHeight=" + resHeight);

			if (doBlit) {
				bool rrtc = rt.Create ();
				Debug.Log ("Created: " + rrtc);
			}

			// Pointing the camera at a texture of the target size for several frames lets UI lay
			// itself out at that resolution before the real render.
			cam.targetTexture = rtTmp; 	// temporary RT

			// use width and height that we computed earlier
			Rect r = new Rect (0, 0, resWidth, resHeight);
			cam.pixelRect = r;			// setup rectanlge
			Canvas.ForceUpdateCanvases();

			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();		// let transform to proper resolution

			refreshPanels();			// refresh all ugui and panels

			yield return new WaitForEndOfFrame ();		// wait one cycle for everybody to see changes
			
			refreshPanels();			// refresh again

			yield return new WaitForEndOfFrame ();		// one more frame

			// Render is called by hand into rt; targetTexture is cleared afterwards so the camera
			// goes back to drawing on screen.
			cam.targetTexture = rt;		// setup render texture now

			cam.Render();				// render 
			cam.targetTexture = null;

			if (doBlit) {
				yield return new WaitForEndOfFrame ();
				Graphics.Blit (rt, rtFinal, blitMaterial);
				rt.Release ();
			}
		}

		// write back final texture
		if (doBlit) {
			RenderTexture.active = rtFinal;
		} else {
			RenderTexture.active = rt;
		}

		// read the render output and write it into textue
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		// ReadPixels copies from RenderTexture.active, which is why active is set just before this
		// call; the RGB24 format drops alpha.
		screenShot.ReadPixels (new Rect(0, 0, resWidth, resHeight), 0, 0);

		// clean up
		RenderTexture.active = null; 

		Destroy(rt);
		Destroy(rtTmp);
		Destroy(rtFinal);

		byte[] bytes = screenShot.EncodeToPNG();				// encode to png
		Destroy(screenShot);
		string filename = ScreenShotName(resWidth, resHeight);	// get filename

		// Creates every missing folder on the path and does nothing for folders that already
		// exist.
		Directory.CreateDirectory(Path.GetDirectoryName(filename));	// create dirs needed
		
		File.WriteAllBytes(filename, bytes);						// write file

		Debug.Log(string.Format("Took screenshot to: {0}", filename));

		takinShot = false;

		Canvas.ForceUpdateCanvases ();

	}

	void refreshPanels() {
	}

	void refreshCameras() {
		Camera[] list = FindObjectsOfType<Camera> ();
		cameras = new List<Camera> (list);
	}

	/// <summary>
	/// Cycles languages on L by finding the loaded language's index, stepping one past it and
	/// wrapping. With three languages and the third loaded, index 2 becomes 3 and wraps to 0; an
	/// unknown code ends the loop at Count, which also wraps to 0.
	/// </summary>
	void checkLanguageReload() {
		if (Input.GetKeyDown (KeyCode.L)) {
			LanguageManager lm = LanguageManager.Instance;
			string loadedLanguage = lm.LoadedLanguage;
			
			Debug.Log ("Current language: " + loadedLanguage);
			
			List<SmartCultureInfo> lss = lm.GetSupportedLanguages ();
			int idx = 0;
			for (idx = 0; idx < lss.Count; idx++)
				if (lss [idx].languageCode == loadedLanguage)
					break;
			idx ++;

			if (idx >= lss.Count)
				idx = 0;

			Debug.Log ("Change to: " + lss[idx]);

			lm.ChangeLanguage (lss [idx]);
		}
	}
}
