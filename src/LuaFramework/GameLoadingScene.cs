/*
 * Drives the loading screen: a bar animates from 0 to 100 percent while the game's language and
 * resources load, and the next scene loads only when both are done. Start finds the panel widgets
 * and, in the scene named gameloading, starts DisplayAni and LoadScene. LoadScene calls Init,
 * whose callback LoadCallBack sets loadingEnd and starts LoadSceneReady, which waits for the bar
 * to reach 100 before running AsyncLoading. OnClose, from the close button or Escape, stops the
 * bar and the loader and lets BackToLobby wait on loadingEnd. Update watches device rotation, and
 * SetResolution, AdaptUI and AdaptBackground switch canvas scale, bar size and background sprite
 * between portrait and landscape.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using LuaFramework;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LuaFramework
{
    public class GameLoadingScene : MonoBehaviour
    {
        public GameObject loadingPanel;
        public Text loadingText;
        public Image progressBar;
        private int curProgressValue = 0;
        /// <summary>
        /// Target of DisplayAni; set to 100 when that coroutine starts.
        /// </summary>
        private int toProgress = 0;
        /// <summary>
        /// Percent currently drawn on the bar; only DisplayAni advances it, and LoadSceneReady
        /// reads it to decide when the next scene may load.
        /// </summary>
        private float displayProgress = 0;
        private AsyncOperation operation = null;
        public string nextSceneName;
        /// <summary>
        /// True in the initializer, but Start sets it to false and only LoadCallBack sets it back
        /// to true, so BackToLobby holds off until resources finish loading.
        /// </summary>
        private bool loadingEnd = true;
        /// <summary>
        /// Kept so OnClose can stop the bar animation.
        /// </summary>
        private Coroutine displayCoroutine;
        private IEnumerator initCoroutine;
        private GameObject canvas;
        private Transform background;
        /// <summary>
        /// Last device orientation handled by Update; Unknown means none yet, so the first
        /// recognised reading triggers a layout pass.
        /// </summary>
        private ScreenOrientation lastOrientation = ScreenOrientation.Unknown;

        /// <summary>
        /// Portrait and landscape background sprites, chosen by AdaptUI and AdaptBackground.
        /// </summary>
        public Sprite backgroundSprP;
        public Sprite backgroundSprH;

        void Awake()
        {
            // The loading screen runs at 30 frames per second; GameMainScene raises this to 60.
            Application.targetFrameRate = 30;
            Util.CallMethod("GameLoadingScene", "Awake");
            Util.SetPortraitEnable();
        }

        void Start()
        {
            // Widgets are looked up by scene name and child path here, replacing any Inspector
            // values of loadingPanel, loadingText and progressBar; every later method relies on
            // these lookups having succeeded.
            canvas = GameObject.FindWithTag("CanvasRoot");
            loadingPanel = GameObject.Find("LoadingPanel");
            loadingText = loadingPanel.transform.Find("loaderbar_bg/loading_text").GetComponent<Text>();
            progressBar = loadingPanel.transform.Find("loaderbar_bg/loaderbar").GetComponent<Image>();
            // Resources have not loaded yet, so BackToLobby must keep waiting.
            loadingEnd = false;
            background = loadingPanel.transform.Find("background");
            Util.AdaptBackground(background);
            // The bar is drawn at 0% before any coroutine runs.
            SetProgress(0);
            // The bar and the resource load start only in the scene named gameloading; elsewhere
            // the panel shows 0% and nothing advances it.
            if (SceneManager.GetActiveScene().name == "gameloading")
            {
                displayCoroutine = StartCoroutine(DisplayAni());
                StartCoroutine(LoadScene());
            }
            SetLogoVisible(AppConst.ShowLogo);
            Util.CallMethod("GameLoadingScene", "Start");
            // On mobile the layout is matched once to the current orientation; later changes go
            // through Update.
            if (Application.isMobilePlatform)
            {
                AdaptUI(Screen.orientation);
            }
        }

        void OnDestroy()
        {
            lastOrientation = ScreenOrientation.Unknown;
        }

        /// <summary>
        /// 设置Logo显示
        /// </summary>
        public void SetLogoVisible(bool visible)
        {
            // Both sides are fixed strings and the second comparison matches, so the logo is shown
            // whatever value is passed.
            if ("live".Equals("dev") || "live".Equals("live"))
            {
                visible = true;
            }
            GameObject loadingLogo = loadingPanel.transform.Find("logo").gameObject;
            loadingLogo.SetActive(visible);
        }

        IEnumerator DisplayAni()
        {
            toProgress = 100;
            while (displayProgress < toProgress)
            {
                // Adds 0.5 per frame, so 0 to 100 takes 200 frames, about 6.7 seconds at the 30
                // fps set in Awake, regardless of how far the real load has got.
                displayProgress += 0.5f;
                SetProgress(displayProgress);
                yield return new WaitForEndOfFrame();
            }
        }

        IEnumerator AsyncLoading()
        {
            //异步加载场景
            yield return new WaitForEndOfFrame();
            // Loads the scene named in nextSceneName; reached only from LoadSceneReady once the
            // bar is full and resources are loaded.
            operation = SceneManager.LoadSceneAsync(nextSceneName);
            operation.allowSceneActivation = true;         //当异步加载场景完成时，立即转换场景(场景文件中有两个active的摄像机，会引起报错)
            yield return operation;
        }

        public void Init()
        {
            Debug.LogWarning("AsyncLoaderScene Init!!!!!!!!!" + System.DateTime.Now);
            // The resource load runs as a coroutine on this object with LoadCallBack as its
            // completion callback, so LoadCallBack is the only place loadingEnd becomes true.
            StartCoroutine(AppFacade.Instance.GetManager<GameManager>("GameManager").InitGameLanAndRes(LoadCallBack));
        }

        public void OnClose()
        {
            GameObject panel = GameObject.Find("LoadingPanel");
            // Disabled so neither the close button nor Escape can start the return to the lobby
            // again while it waits for the loading to end.
            Button button = panel.transform.Find("Button").GetComponent<Button>();
            if (!button.enabled) return;
            button.enabled = false;
            // Stops the bar and the loader's coroutine, then hands over to BackToLobby; the lobby
            // switch itself happens only after loadingEnd turns true.
            StopCoroutine(displayCoroutine);
            AppFacade.Instance.GetManager<LoaderManager>("LoaderManager").StopLoadCoroutine();
            StartCoroutine(BackToLobby());
        }

        IEnumerator BackToLobby()
        {
            // Polls at each frame end until LoadCallBack has set loadingEnd, then stops the loader
            // and game manager coroutines so no further loading work runs before the mm
            // BackToLobby call.
            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (loadingEnd)
                {
                    AppFacade.Instance.GetManager<LoaderManager>("LoaderManager").StopLoadCoroutine();
                    AppFacade.Instance.GetManager<LoaderManager>("LoaderManager").StopAllCoroutines();
                    AppFacade.Instance.GetManager<GameManager>("GameManager").StopAllCoroutines();
                    Util.CallMethod("mm", "BackToLobby");
                    break;
                }
            }
        }

        IEnumerator LoadScene()
        {
            Debug.LogWarning("AsycnLoadScene is Loading!!!!!!!!!!!!");
            yield return new WaitForEndOfFrame();
            Init();  //资源加载必须在此协程启动之后进行  否则进度条可能会掉下来
        }

        public void LoadCallBack()
        {
            // Marks resources as loaded; both BackToLobby and LoadSceneReady wait for this.
            loadingEnd = true;
            Debug.LogWarning("LoadCallBack :" + System.DateTime.Now);
            StartCoroutine(LoadSceneReady());
        }

        IEnumerator LoadSceneReady()
        {
            // Waits for DisplayAni to bring the bar to 100 so it is seen full before the scene
            // switch; if resources finish first, this loop simply runs each frame until then.
            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (displayProgress >= 100)
                {
                    StartCoroutine(AsyncLoading());
                    break;
                }
            }
        }

        public void SetProgress(float percent)
        {
            // Example: 42.5 gives Mathf.Round 42 (halves round to the even integer), so the text
            // reads 42% and fillAmount is 0.425, since fill runs from 0 to 1.
            loadingText.text = Mathf.Round(percent).ToString() + "%";
            progressBar.fillAmount = percent / 100;
        }

        public void OnCick()
        {
            // The scaler's match value doubles as the layout flag: 0 means portrait (match width,
            // 810x1440), so the click switches to landscape (match height, 1440x810), and the
            // other way round; both put 810 units on the short side.
            if (canvas.GetComponent<CanvasScaler>().matchWidthOrHeight == 0)
            {
                canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
                canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1440, 810);
                // The GameLoadingScene AdaptUI hook is called through Util.CallMethod with the
                // same orientation before the C# layout is applied.
                Util.CallMethod("GameLoadingScene", "AdaptUI", ScreenOrientation.LandscapeLeft);
                AdaptUI(ScreenOrientation.LandscapeLeft);
            }
            else
            {
                canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
                canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
                Util.CallMethod("GameLoadingScene", "AdaptUI", ScreenOrientation.Portrait);
                AdaptUI(ScreenOrientation.Portrait);
            }
        }

        void Update()
        {
            // Runs only while autorotateToPortrait is on; on Android each handled change turns it
            // off, so later frames skip this whole block while it stays off.
            if (Screen.autorotateToPortrait)
            {
                if (Input.deviceOrientation == DeviceOrientation.Portrait)
                {
                    // Acts only when the orientation differs from the last one handled, so a
                    // device held still causes one layout pass, not one per frame.
                    if (lastOrientation == ScreenOrientation.Unknown || lastOrientation != ScreenOrientation.Portrait)
                    {
                        Debug.Log("################### Input deviceOrientataion = " + Input.deviceOrientation);
                        Debug.Log("####################################### Sceneorientation = " + Screen.orientation);
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            Screen.autorotateToPortrait = false;
                            // On Android the screen orientation is forced to match the device
                            // before the layout waits for the new screen size.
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
                        // Any orientation other than Portrait takes the landscape branch in
                        // SetResolution and AdaptBackground, so LandscapeLeft covers the
                        // right-hand landscape as well.
                        StartCoroutine(SetResolution(ScreenOrientation.LandscapeLeft));
                    }
                    lastOrientation = ScreenOrientation.LandscapeRight;
                }
            }

            // Escape acts like the close button, including its guard against repeat presses.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClose();

            }
        }

        IEnumerator SetResolution(ScreenOrientation orientation)
        {
            // Polls at each frame end until the screen size matches the requested orientation,
            // since the rotation may not have applied yet; for Portrait a 1920x1080 screen keeps
            // waiting and 1080x1920 passes. The loop has no limit, so it runs until the size
            // matches.
            while (true)
            {
                yield return new WaitForEndOfFrame();
                if (orientation == ScreenOrientation.Portrait)
                {
                    if (Screen.width < Screen.height)
                    {
                        Util.SetPortraitEnable();
                        // With match 0 a 1080-pixel-wide screen scales the canvas by 1080/810,
                        // about 1.33.
                        canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
                        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
                        AdaptBackground(orientation);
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
                        AdaptBackground(orientation);
                        break;
                    }
                }
            }
        }

        private void AdaptBackground(ScreenOrientation orientation)
        {
            // Looked up under this object's own transform, so LoadingPanel must be a child of it.
            Transform progress = transform.Find("LoadingPanel/loaderbar_bg");
            if (orientation == ScreenOrientation.Portrait)
            {
                progress.localScale = new Vector3(1f, 1f, 1f);
                progress.Find("loading_text").GetComponent<Text>().fontSize = 25;
                background.GetComponent<Image>().sprite = backgroundSprP;
            }
            else
            {
                // Landscape enlarges the bar 1.3 times and uses a 20 point font; portrait uses
                // scale 1 and 25.
                progress.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                progress.Find("loading_text").GetComponent<Text>().fontSize = 20;
                background.GetComponent<Image>().sprite = backgroundSprH;
            }

            // The image is reset to the new sprite's pixel size first, so
            // Util.AdaptBackgroundByOrientation fits it starting from that size.
            background.GetComponent<Image>().SetNativeSize();
            Util.AdaptBackgroundByOrientation(background, orientation);

        }

        /// <summary>
        /// Same as AdaptBackground but also sets the canvas scaler, so it suits calls where the
        /// scaler has not been switched yet, as in Start and OnCick.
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

            background.GetComponent<Image>().SetNativeSize();
            Util.AdaptBackgroundByOrientation(background, orientation);

        }

    }

}
