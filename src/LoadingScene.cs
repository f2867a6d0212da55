/*
 * Keeps the loading screen's layout in step with the device's orientation. Awake turns on
 * auto-rotation, and Start finds the canvas root and the background and, on mobile platforms only,
 * lays the UI out once for the current Screen.orientation. Update watches Input.deviceOrientation
 * and, when it changes, starts SetResolution. That coroutine waits until the screen's width and
 * height fit the new orientation, then sets the CanvasScaler, asks LoginPanel to adapt and calls
 * AdaptBackground. AdaptUI applies the same layout directly, scaler included, and OnCick switches
 * between the two layouts by hand.
 */
using UnityEngine;
using System.Collections;
using LuaFramework;


public class LoadingScene : MonoBehaviour
{
	/// <summary>
	/// Root canvas found by the CanvasRoot tag in Start; every layout method reads or writes its
	/// CanvasScaler, so they all depend on Start having run.
	/// </summary>
	GameObject canvas;
	/// <summary>
	/// The device orientation Update last acted on; a new coroutine starts only when the device
	/// reports something different.
	/// </summary>
	ScreenOrientation lastOrientation;

	/// <summary>
	/// The sprites ending in P are used in the portrait branch of the layout methods, and those
	/// ending in H in every other orientation.
	/// </summary>
	[SerializeField]
	public Sprite maintenanceBgSprP;
	[SerializeField]
	public Sprite maintenanceBgSprH;

	public Sprite backgroundSprP;
	[SerializeField]
	public Sprite backgroundSprH;
	/// <summary>
	/// Scene-wide object named background, looked up in Start and given a new sprite on each layout
	/// change.
	/// </summary>
	Transform background;

	void Awake()
	{

		Screen.orientation = ScreenOrientation.AutoRotation;

		Util.SetPortraitEnable();
	}

	void Start () {
		canvas = GameObject.FindWithTag("CanvasRoot");

		background = GameObject.Find("background").transform;
		Util.AdaptBackground(background);

		// On other platforms no initial layout is applied here, so the scene keeps its authored
		// layout until a rotation or OnCick changes it.
		if(Application.isMobilePlatform)
		{
			AdaptUI(Screen.orientation);
		}
	}

	void Update() {
		// Acts only while portrait auto-rotation is on. On Android each branch turns it off and
		// locks Screen.orientation, so after the first handled change Update does nothing until
		// something sets autorotateToPortrait back to true.
		if (Screen.autorotateToPortrait) {
			if (Input.deviceOrientation == DeviceOrientation.Portrait) {
				// Holding the same pose does nothing; only a change from the recorded orientation
				// starts a coroutine. Face-up, face-down and upside-down readings match no branch
				// and leave lastOrientation as it was.
				if ((lastOrientation == ScreenOrientation.Unknown) || (lastOrientation != ScreenOrientation.Portrait)) {
					Debug.Log ("#######################hehehhe hahah"+Screen.width+","+Screen.height);
					if (Application.platform == RuntimePlatform.Android) {
						Screen.autorotateToPortrait = false;
						Screen.orientation = ScreenOrientation.Portrait;
					}
					StartCoroutine (SetResolution (ScreenOrientation.Portrait));
				}  

				lastOrientation = ScreenOrientation.Portrait;
			} else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
				if ((lastOrientation == ScreenOrientation.Unknown) || (lastOrientation != ScreenOrientation.LandscapeLeft)) {
					Debug.Log ("################### Input deviceOrientataion = " + Input.deviceOrientation);
					Debug.Log ("####################################### Sceneorientation = " + Screen.orientation);
					if (Application.platform == RuntimePlatform.Android) {
						Screen.autorotateToPortrait = false;
						Screen.orientation = ScreenOrientation.LandscapeLeft;
					}
					StartCoroutine (SetResolution (ScreenOrientation.LandscapeLeft));
				}  
				lastOrientation = ScreenOrientation.LandscapeLeft;
			} else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
				if ((lastOrientation == ScreenOrientation.Unknown) || (lastOrientation != ScreenOrientation.LandscapeRight)) {
					Debug.Log ("################### Input deviceOrientataion = " + Input.deviceOrientation);
					Debug.Log ("####################################### Sceneorientation = " + Screen.orientation);
					if (Application.platform == RuntimePlatform.Android) {
						Screen.autorotateToPortrait = false;
						Screen.orientation = ScreenOrientation.LandscapeRight;
					}
					// A right-landscape device also requests LandscapeLeft, so LoginPanel's
					// AdaptUI receives LandscapeLeft for both landscape sides.
					StartCoroutine (SetResolution (ScreenOrientation.LandscapeLeft));
				}  
				lastOrientation = ScreenOrientation.LandscapeRight;
			}
		}
	}

	/// <summary>
	/// Checks once at the end of each frame whether the screen's shape fits the target: width &lt;
	/// height for portrait, width &gt; height for anything else. A 1080x1920 screen passes the
	/// portrait check and gets an 810x1440 reference matched on width (0). A 1920x1080 screen gets
	/// 1440x810 matched on height (1). While the shape does not fit, for example on a square
	/// screen, the coroutine keeps polling.
	/// </summary>
	IEnumerator SetResolution(ScreenOrientation orientation) {
		
		while (true) {
			
			yield return new WaitForEndOfFrame ();
			Debug.Log ("#######################width,height = " + Screen.width+","+Screen.height);
			if (orientation == ScreenOrientation.Portrait) {
				if (Screen.width < Screen.height) {
					Util.SetPortraitEnable ();

					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 0.0f;
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);

					Util.CallMethod ("LoginPanel", "AdaptUI", orientation);
					AdaptBackground (orientation);

					break;
				}
			} else {
				
				if (Screen.width > Screen.height) {
					Util.SetPortraitEnable ();

					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 1.0f;
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);

					Util.CallMethod ("LoginPanel", "AdaptUI", orientation);
					AdaptBackground (orientation);

					break;
				}
			}
		}
	}

	/// <summary>
	/// Lays out the loading bar, background and maintenance view for one orientation without
	/// touching the CanvasScaler, which SetResolution has already set. Paths are resolved under
	/// this object's transform, and Transform.Find returns null for a missing child, so a renamed
	/// child makes the calls below throw.
	/// </summary>
	void AdaptBackground(ScreenOrientation orientation)
	{
		Transform loaderBar = transform.Find ("LoadingView/loaderbar_bg");
		Transform maintenanceImage = transform.Find ("MaintenanceView/Image");
		Transform logo = transform.Find("LoadingView/logo");
		logo.GetComponent<UnityEngine.UI.Image> ().SetNativeSize ();

		if (orientation == ScreenOrientation.Portrait) {
			loaderBar.localScale = new Vector3 (1f,1f,1f);
			loaderBar.Find ("loading_text").GetComponent<UnityEngine.UI.Text>().fontSize = 25;
			loaderBar.Find ("tips").GetComponent<UnityEngine.UI.Text> ().fontSize = 25;

			background.GetComponent<UnityEngine.UI.Image> ().sprite = backgroundSprP;
			maintenanceImage.GetComponent<UnityEngine.UI.Image> ().sprite = maintenanceBgSprP;
			maintenanceImage.Find ("startTime").localScale = new Vector3 (0.9f,0.9f,0.9f);
			maintenanceImage.Find ("startTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2(96,63);
			maintenanceImage.Find ("endTime").localScale = new Vector3 (0.9f,0.9f,0.9f);
			maintenanceImage.Find ("endTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2(96,-46);

		}
		else
		{
			// Landscape scales the loader bar up by 1.3 but lowers both of its text sizes from 25
			// to 20.
			loaderBar.localScale = new Vector3 (1.3f,1.3f,1.3f);
			loaderBar.Find ("loading_text").GetComponent<UnityEngine.UI.Text>().fontSize = 20;
			loaderBar.Find ("tips").GetComponent<UnityEngine.UI.Text> ().fontSize = 20;

			background.GetComponent<UnityEngine.UI.Image> ().sprite = backgroundSprH;
			maintenanceImage.GetComponent<UnityEngine.UI.Image> ().sprite = maintenanceBgSprH;
			// In landscape, startTime and endTime move to x = 107 instead of 96. Only startTime
			// returns to full scale; endTime stays at 0.9.
			maintenanceImage.Find ("startTime").localScale = new Vector3 (1,1,1);
			maintenanceImage.Find ("startTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2(107,63);
			maintenanceImage.Find ("endTime").localScale = new Vector3 (0.9f,0.9f,0.9f);
			maintenanceImage.Find ("endTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2(107,-46);
		}

		// Native size is taken after the sprite swap, so the image matches the new sprite before
		// Util.AdaptBackgroundByOrientation adjusts it.
		background.GetComponent<UnityEngine.UI.Image> ().SetNativeSize ();

		Util.AdaptBackgroundByOrientation (background, orientation);
	}

	/// <summary>
	/// Same layout as AdaptBackground plus the CanvasScaler settings, used by Start and OnCick.
	/// Unlike SetResolution, it does not wait for the screen's shape to change.
	/// </summary>
	void AdaptUI(ScreenOrientation orientation)
	{
		Transform loaderBar = transform.Find ("LoadingView/loaderbar_bg");
		Transform maintenanceImage = transform.Find ("MaintenanceView/Image");
		Transform logo = transform.Find("LoadingView/logo");
		logo.GetComponent<UnityEngine.UI.Image> ().SetNativeSize ();

		if (orientation == ScreenOrientation.Portrait) {

			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 0.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);

			loaderBar.localScale = new Vector3 (1f, 1f, 1f);
			loaderBar.Find ("loading_text").GetComponent<UnityEngine.UI.Text> ().fontSize = 25;
			loaderBar.Find ("tips").GetComponent<UnityEngine.UI.Text> ().fontSize = 25;

			background.GetComponent<UnityEngine.UI.Image> ().sprite = backgroundSprP;
			maintenanceImage.GetComponent<UnityEngine.UI.Image> ().sprite = maintenanceBgSprP;
			maintenanceImage.Find ("startTime").localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			maintenanceImage.Find ("startTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (96, 63);
			maintenanceImage.Find ("endTime").localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			maintenanceImage.Find ("endTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (96, -46);

		} else {

			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 1f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);

			loaderBar.localScale = new Vector3 (1.3f, 1.3f, 1.3f);
			loaderBar.Find ("loading_text").GetComponent<UnityEngine.UI.Text> ().fontSize = 20;
			loaderBar.Find ("tips").GetComponent<UnityEngine.UI.Text> ().fontSize = 20;

			background.GetComponent<UnityEngine.UI.Image> ().sprite = backgroundSprH;
			maintenanceImage.GetComponent<UnityEngine.UI.Image> ().sprite = maintenanceBgSprH;
			maintenanceImage.Find ("startTime").localScale = new Vector3 (1, 1, 1);
			maintenanceImage.Find ("startTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (107, 63);
			maintenanceImage.Find ("endTime").localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			maintenanceImage.Find ("endTime").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (107, -46);
		}

		background.GetComponent<UnityEngine.UI.Image> ().SetNativeSize ();

		Util.AdaptBackgroundByOrientation (background, orientation);
	} 

	/// <summary>
	/// Chooses the layout by reading the scaler: a match of exactly 0 (the portrait setting)
	/// switches to landscape, and any other value switches to portrait. The exact float test works
	/// because this class only ever writes 0.0 or 1.0.
	/// </summary>
	public void OnCick()
	{
		if(canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight == 0.0f)
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 1.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);

			Util.CallMethod("LoginPanel", "AdaptUI", ScreenOrientation.LandscapeLeft);
			AdaptUI (ScreenOrientation.LandscapeLeft);

		}else
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 0.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);

			Util.CallMethod("LoginPanel", "AdaptUI", ScreenOrientation.Portrait);
			AdaptUI (ScreenOrientation.Portrait);
		}
	}

	void OnDestroy()
	{
		lastOrientation = ScreenOrientation.Unknown;
	} 
}
