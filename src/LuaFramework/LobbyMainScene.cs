/*
 * Sets the lobby's frame-rate target, measures frames per second and keeps the lobby canvas scaled
 * for the device's orientation. Rotation is handled the same way as on the loading screen. Update
 * detects a new device orientation, and SetResolution waits for the screen's shape to fit before
 * setting the CanvasScaler and asking LobbyView to adapt. AdaptUI sets only the scaler, and OnCick
 * switches between portrait and landscape by hand.
 */
using UnityEngine;
using System.Collections;

namespace LuaFramework
{
public class LobbyMainScene : MonoBehaviour
{
	public UnityEngine.UI.Text textFps;

	private float m_LastUpdateShowTime;
	/// <summary>
	/// Length of the FPS sampling window, in seconds.
	/// </summary>
	private float m_UpdateShowDeltaTime = 0.01f;              
	private int m_FrameUpdate;	
	private float m_FPS;
	private int count;
	GameObject canvas;
	ScreenOrientation lastOrientation;

	void Awake()
	{

		Application.targetFrameRate = 60;
		Debug.Log ("$$$$$$$$$$$$$$$$$$$$$LobbyMainScene width = "+Screen.width);
		Debug.Log ("4444444444444444444444444444444444 LobbyMainScene height = "+Screen.height);
		Util.SetPortraitEnable();
	}

	void Start()
	{
		canvas = GameObject.FindWithTag("CanvasRoot");

		// The FPS window is measured in real time, which keeps running even when Time.timeScale
		// changes.
		m_LastUpdateShowTime 	= Time.realtimeSinceStartup;	


		// The FPS label is hidden, but m_FPS is still computed for each window.
		textFps.gameObject.SetActive (false);

		if(Application.isMobilePlatform)
		{
		AdaptUI (Screen.orientation);
		}
	}

	void Update() {
		count++;
		//count fps
		m_FrameUpdate++;
		if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
		{ // 如果时间大于0.01s就去计算fps
			// Frames divided by the elapsed real time: one frame over 0.016 s gives 62.5. Since
			// 0.01 s is shorter than most frames, the value is usually the rate of a single frame.
			m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
			m_FrameUpdate = 0;
			m_LastUpdateShowTime = Time.realtimeSinceStartup;
		}

		// Same detection as on the loading screen. It acts only while portrait auto-rotation is on
		// and only when the pose differs from the recorded one, and on Android it turns
		// auto-rotation off and locks the orientation.
		if (Screen.autorotateToPortrait) {
			if (Input.deviceOrientation == DeviceOrientation.Portrait) {
				if ((lastOrientation == ScreenOrientation.Unknown) || (lastOrientation != ScreenOrientation.Portrait)) {
					Debug.Log ("################### Input deviceOrientataion = " + Input.deviceOrientation);
					Debug.Log ("####################################### Sceneorientation = " + Screen.orientation);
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
					// LandscapeRight also requests LandscapeLeft, so LobbyView receives
					// LandscapeLeft for either landscape side.
					StartCoroutine (SetResolution (ScreenOrientation.LandscapeLeft));
				}  
				lastOrientation = ScreenOrientation.LandscapeRight;
			}
		}
	}

	/// <summary>
	/// Checks at the end of each frame for width &lt; height (portrait) or width &gt; height
	/// (anything else). Once the shape fits, it applies 810x1440 matched on width or 1440x810
	/// matched on height and notifies LobbyView. Until then it keeps polling.
	/// </summary>
	IEnumerator SetResolution(ScreenOrientation orientation) {
		while (true) {
			yield return new WaitForEndOfFrame ();
			if (orientation == ScreenOrientation.Portrait) {
				if (Screen.width < Screen.height) {
					Util.SetPortraitEnable ();
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 0.0f;
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);
					Util.CallMethod ("LobbyView", "AdaptUI",orientation);

					break;
				}
			} else {
				if (Screen.width > Screen.height) {
					Util.SetPortraitEnable ();
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 1.0f;
					canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);
					Util.CallMethod ("LobbyView", "AdaptUI",orientation);

					break;
				}
			}

		}
	}

	/// <summary>
	/// Only the scaler changes here; LobbyView is not notified, unlike in SetResolution and OnCick.
	/// </summary>
	public void AdaptUI(ScreenOrientation orientation)
	{

		if(orientation == ScreenOrientation.Portrait)
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 0.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);
		}else
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 1.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);
		}
	} 
	/// <summary>
	/// A match of exactly 0 means the portrait settings are active, so it switches to landscape;
	/// any other value switches to portrait.
	/// </summary>
	public void OnCick()
	{
		if(canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight == 0.0f)
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().matchWidthOrHeight = 1.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (1440, 810);
			Util.CallMethod("LobbyView", "AdaptUI", ScreenOrientation.LandscapeLeft);
		}else
		{
			canvas.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 0.0f;
			canvas.GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution = new Vector2 (810, 1440);
			Util.CallMethod("LobbyView", "AdaptUI", ScreenOrientation.Portrait);
		}
	}

	void OnDestroy()
	{
		lastOrientation = ScreenOrientation.Unknown;
		// SetPortraitEnable runs again on teardown, as it does in Awake.
		Util.SetPortraitEnable();
	} 
}
}
