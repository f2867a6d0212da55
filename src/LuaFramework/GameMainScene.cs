/*
 * Runs the main game scene: Start finds the loading panel, background and canvas, hooks the home
 * button, starts the loader's object initialisation coroutine and then calls
 * GameManager.GameStart. Update counts frames for an FPS figure, watches device rotation the same
 * way the loading screen does, and sends Escape straight to the mm BackToLobby call. SetResolution
 * waits until the screen size matches a new orientation, then switches the canvas scaler,
 * background sprite, bar size and home button position, and finishes with AdaptUI.
 */
using UnityEngine;
using System.Collections;
using LuaInterface;
using LuaFramework;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace LuaFramework
{
public class GameMainScene : MonoBehaviour
{
    private GameObject loadingPanel;
    public Text textFps;

    /// <summary>
    /// FPS bookkeeping: frames counted since m_LastUpdateShowTime become a rate once
    /// m_UpdateShowDeltaTime seconds of real time have passed.
    /// </summary>
    private float m_LastUpdateShowTime = 0f;
    private int m_FrameUpdate = 0;
    private float m_FPS = 0f;
    /// <summary>
    /// At 0.01 s the rate is refreshed on nearly every frame: at 60 fps a frame lasts about 0.0167
    /// s, so each window holds one frame and m_FPS comes out near 60.
    /// </summary>
    private float m_UpdateShowDeltaTime = 0.01f;
    private float count;

    private Transform background;
    private GameObject canvas;
    /// <summary>
    /// Last device orientation handled by Update; Unknown means none yet, so the first recognised
    /// reading triggers a layout pass.
    /// </summary>
    private ScreenOrientation lastOrientation = ScreenOrientation.Unknown;

    public Sprite backgroundSprP;
    public Sprite backgroundSprH;

    void Awake()
    {
        // The main game runs at 60 fps, twice the loading screen's cap.
        Application.targetFrameRate = 60;
        Util.CallMethod("GameMainScene", "Awake");
        Util.SetPortraitEnable();
    }

    void Start()
    {
        loadingPanel = GameObject.Find("LoadingPanel");
        loadingPanel.SetActive(true);
        background = GameObject.Find("background").transform;
        canvas = GameObject.FindWithTag("CanvasRoot");

        // The home button is found under the object named Canvas and gets a pointer-click
        // listener.
        GameObject go = GameObject.Find("Canvas").transform.Find("homeBtn").gameObject;
        EventTriggerListener.Get(go).onPointerClick += OnHomeBtn;

        Util.AdaptBackground(background);
        // Starts the first FPS window at the real time the scene starts.
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
        // The loader's initialisation runs as a coroutine on this object and is started before
        // GameManager.GameStart is called.
        StartCoroutine(AppFacade.Instance.GetManager<LoaderManager>("LoaderManager").InitializeAllGameObject());
        AppFacade.Instance.GetManager<GameManager>("GameManager").GameStart();
        textFps.gameObject.SetActive(false);

        SetLogoVisible(AppConst.ShowLogo);
        Util.CallMethod("GameMainScene", "Start");
        if (Application.isMobilePlatform)
        {
            AdaptUI(Screen.orientation);
        }
    }

	void OnHomeBtn(GameObject go,UnityEngine.EventSystems.PointerEventData data)
	{
		// Counts as a tap only if the pointer moved less than 5 pixels between press and release,
		// so dragging the button does not leave the game; a press at (100,100) and release at
		// (103,104) is a distance of exactly 5 and is ignored.
		if (Mathf.Sqrt (Mathf.Pow (data.position.x - data.pressPosition.x, 2) + Mathf.Pow (data.position.y - data.pressPosition.y, 2)) < 5f) 	
		{
			Util.CallMethod("mm","BackToLobby");
		}
	}

    void Update()
    {
		count++;
        m_FrameUpdate++;
        // Real time is used so a changed Time.timeScale does not skew the rate.
        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
        {
            m_FPS = (float)m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }
        // Same rotation handling as GameLoadingScene: one layout pass per change, and on Android
        // the screen orientation is forced and autorotateToPortrait turned off.
        if (Screen.autorotateToPortrait)
        {
            if (Input.deviceOrientation == DeviceOrientation.Portrait)
            {
                if (lastOrientation == ScreenOrientation.Unknown || lastOrientation != ScreenOrientation.Portrait)
                {
                    Debug.Log("################### Input deviceOrientataion = " + Input.deviceOrientation);
                    Debug.Log("####################################### Sceneorientation = " + Screen.orientation);

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Screen.autorotateToPortrait = false;
                        Screen.orientation = ScreenOrientation.Portrait;
                    }
                    StartCoroutine(SetResolution(ScreenOrientation.Portrait));
                }
                lastOrientation = ScreenOrientation.Portrait;
            }
            else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            {
                if (lastOrientation == ScreenOrientation.Unknown || lastOrientation != ScreenOrientation.LandscapeLeft)
                {
                    Debug.Log("################### Input deviceOrientataion = " + Input.deviceOrientation);
                    Debug.Log("####################################### Sceneorientation = " + Screen.orientation);

                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Screen.autorotateToPortrait = false;
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                    }
                    StartCoroutine(SetResolution(ScreenOrientation.LandscapeLeft));
                }
                lastOrientation = ScreenOrientation.LandscapeLeft;
            }
            else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
            {
                if (lastOrientation == ScreenOrientation.Unknown || lastOrientation != ScreenOrientation.LandscapeRight)
                {
                    Debug.Log("################### Input deviceOrientataion = " + Input.deviceOrientation);
                    Debug.Log("####################################### Sceneorientation = " + Screen.orientation);
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Screen.autorotateToPortrait = false;
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                    }
                    // Both landscape sides use the landscape layout, since SetResolution and
                    // AdaptUI test only for Portrait.
                    StartCoroutine(SetResolution(ScreenOrientation.LandscapeLeft));
                }
                lastOrientation = ScreenOrientation.LandscapeRight;
            }
        }

        // Unlike the loading screen, Escape leaves at once, with no wait for loading to end.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Util.CallMethod("mm", "BackToLobby");
        }
    }

    IEnumerator SetResolution(ScreenOrientation orientation)
    {
        while (true)
        {
            // Waits at each frame end until width and height match the requested orientation.
            yield return new WaitForEndOfFrame();
            Debug.Log("#######################width,height = " + Screen.width + "," + Screen.height);
            if (orientation == ScreenOrientation.Portrait)
            {
                if (Screen.width < Screen.height)
                {
                    Util.SetPortraitEnable();
                    canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
                    canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
                    // The GameMainScene AdaptUI hook gets the orientation before the C# background
                    // and button layout is applied.
                    Util.CallMethod("GameMainScene", "AdaptUI", orientation);
                    AdaptBackground(orientation);
                    // The home button is put back at (70, -70) from its anchor after rotation, so
                    // a dragged button returns to that spot.
                    transform.Find("homeBtn").GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -70);
                    break;
                }
            }
            else
            {
                if (Screen.width > Screen.height)
                {
                    Util.SetPortraitEnable();
                    canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
                    canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1440, 810);
                    Util.CallMethod("GameMainScene", "AdaptUI", orientation);
                    AdaptBackground(orientation);
                    transform.Find("homeBtn").GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -70);
                    break;
                }
            }
        }

        // Runs once the loop ends, reapplying the scaler and background in full through AdaptUI.
        AdaptUI(orientation);
    }

    /// <summary>
    /// 设置Logo显示
    /// </summary>
    public void SetLogoVisible(bool visible)
    {
        // As in GameLoadingScene, the second comparison matches, so the logo is shown whatever
        // value is passed.
        if ("live".Equals("dev") || "live".Equals("live"))
        {
            visible = true;
        }
        GameObject loadingLogo = loadingPanel.transform.Find("logo").gameObject;
        loadingLogo.SetActive(visible);
    }

    public void OnCick()
    {
        // The scaler's match value serves as the layout flag: 0 (portrait) switches to landscape,
        // anything else back to portrait.
        if (canvas.GetComponent<CanvasScaler>().matchWidthOrHeight == 0)
        {
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1440, 810);
            Util.CallMethod("GameMainScene", "AdaptUI", ScreenOrientation.LandscapeLeft);
            AdaptUI(ScreenOrientation.LandscapeLeft);
        }
        else
        {
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
            Util.CallMethod("GameMainScene", "AdaptUI", ScreenOrientation.Portrait);
            AdaptUI(ScreenOrientation.Portrait);
        }
    }

    private void AdaptBackground(ScreenOrientation orientation)
    {
        // LoadingPanel/loaderbar_bg must exist under this object's transform.
        Transform progress = transform.Find("LoadingPanel/loaderbar_bg");
        if (orientation == ScreenOrientation.Portrait)
        {
            progress.localScale = new Vector3(1f, 1f, 1f);
            progress.Find("loading_text").GetComponent<Text>().fontSize = 25;
            background.GetComponent<Image>().sprite = backgroundSprP;
        }
        else
        {
            progress.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            progress.Find("loading_text").GetComponent<Text>().fontSize = 20;
            background.GetComponent<Image>().sprite = backgroundSprH;
        }
        // The home button's DragableObj is given the new orientation as well.
        transform.Find("homeBtn").GetComponent<DragableObj>().updateCanvasVaule(orientation);
        background.GetComponent<Image>().SetNativeSize();
        Util.AdaptBackgroundByOrientation(background, orientation);
    }

    /// <summary>
    /// Like AdaptBackground plus the canvas scaler settings; called from Start, OnCick and the end
    /// of SetResolution.
    /// </summary>
    private void AdaptUI(ScreenOrientation orientation)
    {
        Transform progress = transform.Find("LoadingPanel/loaderbar_bg");
        if (orientation == ScreenOrientation.Portrait)
        {
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
            progress.localScale = new Vector3(1f, 1f, 1f);
            progress.Find("loading_text").GetComponent<Text>().fontSize = 25;
            background.GetComponent<Image>().sprite = backgroundSprP;
        }
        else
        {
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1440, 810);
            progress.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            progress.Find("loading_text").GetComponent<Text>().fontSize = 20;
            background.GetComponent<Image>().sprite = backgroundSprH;
        }
        transform.Find("homeBtn").GetComponent<DragableObj>().updateCanvasVaule(orientation);
        background.GetComponent<Image>().SetNativeSize();
        Util.AdaptBackgroundByOrientation(background, orientation);
    }

    void OnDestroy()
    {
        lastOrientation = ScreenOrientation.Unknown;
    }

}
}
