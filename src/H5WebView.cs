/*
 * Hosts an embedded web view for one game code and forwards its events to Lua callbacks and to the
 * app facade's message commands. Lua registers functions through the setters, and the lambdas
 * given to the web view read those fields only when an event fires, so later registrations still
 * take effect. OpenUrl records the game code used in UPDATE_PROGRESS and UPDATE_FAILED messages,
 * creates the web view once as a hidden child, and loads the URL. CallFromJS relays progress
 * messages and destroys the web view component once progress reaches 100.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using LuaInterface;
using UnityEngine;


public class H5WebView : MonoBehaviour
{

    private GameObject btnClose;


    private WebViewObject webViewObject;
    public string Url = string.Empty;

    [SerializeField]
    private Texture btnTexture;

    public Rect btnRect;

    private LuaFunction LoadedCallback;

    private LuaFunction ErrorCallback;

    private LuaFunction JSCallBack;

    private LuaFunction StartCallBack;

    public delegate void PageFinishedDelegate(string msg);

    public event PageFinishedDelegate OnPageFinished;

    protected AppFacade facade
    {
        get
        {
            return AppFacade.Instance;
        }
    }

    public void SetLoadedCallBack(LuaFunction func)
    {
        LoadedCallback = func;
    }

    public void SetErrorCallBack(LuaFunction func)
    {
        ErrorCallback = func;
    }

    public void SetJSCallBack(LuaFunction func)
    {
        JSCallBack = func;
    }

    public void SetStartCallBack(LuaFunction func)
    {
        StartCallBack = func;
    }

    /// <summary>
    /// Plain assignment replaces any handlers already subscribed instead of adding to them.
    /// </summary>
    public void SetOnPageFinished(PageFinishedDelegate callback)
    {
        OnPageFinished = callback;
    }


    public void CallFromJS(string msg)
    {
        if (msg.Contains("progress:"))
        {
            // The game code is prefixed to the raw message, so game "abc" with "progress:42" sends
            // "abc:progress:42".
            string updateProgress = downloadGameName + ":" + msg;
            facade.SendMessageCommand("UPDATE_PROGRESS", updateProgress);
            // Takes the text after the first colon, so "progress:99.6" yields "99.6", which
            // Math.Round turns into 100 and so triggers destruction.
            string progress = msg.Split(':')[1];
            double back;
            Util.isNumberic(progress, out back);
            if (msg.Contains("progress:100") || Math.Round(back) == 100)
            {
                // Only the WebViewObject component is destroyed; its GameObject stays, and Unity's
                // null check then treats the field as null, so the next OpenUrl builds a fresh web
                // view.
                UnityEngine.Object.Destroy(webViewObject);
            }


        }
    }

    public void CallOnError(string msg)
    {
        facade.SendMessageCommand("UPDATE_FAILED", downloadGameName);
    }

    public void CallOnStarted(string msg)
    {
    }

    public void CallOnLoaded(string msg)
    {
        Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
        // Runs script in the page that passes the browser's user agent back through Unity.call,
        // which reaches the JS message handler.
        webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
    }

    private string gameVersion = string.Empty;
    private string downloadGameName = string.Empty;

    void Awake()
    {
        // Places a 50 by 50 button 20 pixels from the top and 70 from the right edge; on a
        // 1080-wide screen x is 1010.
        btnRect = new Rect(Screen.width - 70, 20, 50, 50);
    }

    // Use this for initialization
    void Start()
    {
    }




    // Update is called once per frame
    void Update()
    {
    }

    public void SetBtnRect(Rect rect)
    {
        btnRect = rect;
    }

    IEnumerator updateGameIEnume;

    List<string> fileList;

    int willDownloadCount;

    int downloadedCount;

    static Action<string> ct;

    public void OpenUrl(string gameCode, string url)
    {


        downloadGameName = gameCode;
        // The child web view is given this same name.
        this.name = "H5" + gameCode;
        // A web view that has already been created is reused, and only the URL is reloaded.
        if (webViewObject == null)
        {
            webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
            webViewObject.transform.SetParent(gameObject.transform);
            webViewObject.name = this.name;
            // Error events send UPDATE_FAILED, then call the Lua error function without arguments;
            // JS messages pass the message text to the Lua JS function.
            webViewObject.Init(
                        ((msg) =>
                        {
                            Debug.Log(string.Format("OPENURL CallFromJS [{0}]", msg));
                            if (JSCallBack != null)
                            {
                                JSCallBack.Call(msg);
                            }
                        }),
                        true,
                        string.Empty,
                        ((msg) =>
                        {
                            Debug.Log(string.Format("CallOnError[{0}]", msg));
                            facade.SendMessageCommand("UPDATE_FAILED", downloadGameName);
                            if (ErrorCallback != null)
                            {
                                ErrorCallback.Call();
                            }
                        }),
                        null,
                        ((msg) =>
                        {
                            Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                            webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
                        }),
                        true,
                        false,
                        ((msg) =>
                        {
                            Debug.Log(string.Format("CallOnProgress[{0}]", msg));
                        }),
                        ((msg) =>
                        {
                            Debug.Log(string.Format("CallOnStarted[{0}]", msg));
                            if (StartCallBack != null)
                            {
                                StartCallBack.Call();
                            }
                        }));
            webViewObject.SetMargins(0, 0, 0, 0);
            // Starts hidden; the LoadURL coroutine is what makes it visible.
            webViewObject.SetVisibility(false);
        }
        // Spaces are percent-encoded before loading, since a raw space is not valid in a URL.
        webViewObject.LoadURL(url.Replace(" ", "%20"));
    }

    IEnumerator LoadURL(string url)
    {
        // Polls once per frame, at the end of the frame, until the web view exists, then shows it
        // and loads the URL once.
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (webViewObject)
            {
                webViewObject.SetVisibility(true);
                webViewObject.LoadURL(url.Replace(" ", "%20"));
                break;
            }
        }
    }
    void Destroy()
    {
    }
}
