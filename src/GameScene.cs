/*
 * Boots a sub-game scene. Awake writes fixed settings into AppConst and then hands control to the
 * Lua GameMainScene Awake. Start caches the object tagged CanvasRoot. Update polls the screen size
 * every frame. When the size changes, it swaps the CanvasScaler between landscape and portrait
 * reference sizes and asks Lua to adapt the UI. Escape calls BackToLobby on the Lua side named mm.
 */
using LuaFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : MonoBehaviour
{
    private GameObject canvas;
    private ScreenOrientation lastOrientation;
    private Vector2 lastScreenSize;
    [SerializeField]
    public string language;
    void Awake()
    {
        // Seeding with the current size means the first Update sees no change, so OnCick runs only
        // after a real resize or rotation, by which time Start has filled canvas.
        lastScreenSize = new Vector2(Screen.width, Screen.height);
        AppConst.SubGameMode = true;
        AppConst.DebugMode = true;
        AppConst.UpdateMode = false;
        AppConst.Language = language;
        AppConst.GameName = "S-LK01";
        AppConst.SocketAddress = "ws://ws-game.example:80";
        Application.targetFrameRate = 60;
        // All AppConst values are written before control passes to Lua, so the Lua Awake sees
        // them.
        Util.CallMethod("GameMainScene", "Awake");
    }

    void Start()
    {
        canvas = GameObject.FindWithTag("CanvasRoot");
    }

    void Update()
    {
        float w = Screen.width;
        float h = Screen.height;
        if (w != lastScreenSize.x || h != lastScreenSize.y)
        {
            lastScreenSize = new Vector2(w, h);
            // w > h selects landscape, so a square screen (w == h) is treated as portrait.
            OnCick(w > h);
        }
        lastOrientation = Screen.orientation;    
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Util.CallMethod("mm", "BackToLobby");
        }
    }

    /// <summary>
    /// Polls once per frame, after rendering, until the screen's width and height agree with the
    /// requested orientation, then calls AdaptUI once and ends. If they never agree, it keeps
    /// polling.
    /// </summary>
    IEnumerator SetResolution(ScreenOrientation orientation)
    {
        transform.Find("homeBtn").GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -70);
        while(true)
        {
            yield return new WaitForEndOfFrame();
            Debug.Log("#######################width,height = " + Screen.width + "," + Screen.height);
            if (orientation == ScreenOrientation.Portrait)
            {
                if (Screen.width < Screen.height)
                {
                    Util.CallMethod("GameMainScene", "AdaptUI", orientation);
                    break;
                }
            }
            else
            {
                if (Screen.width > Screen.height)
                {
                    Util.CallMethod("GameMainScene", "AdaptUI", orientation);
                    break;
                }
            }
        }
    }

    public void OnCick(bool isLandscape)
    {
        if (isLandscape)
        {
            // Landscape matches on height (1) against 1440x810, and portrait matches on width (0)
            // against 810x1440, so the shorter side drives scaling in both cases.
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1440, 810);
            Util.CallMethod("GameMainScene", "AdaptUI", ScreenOrientation.LandscapeLeft);
        }
        else
        {
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(810, 1440);
            Util.CallMethod("GameMainScene", "AdaptUI", ScreenOrientation.Portrait);
        }
    }

    void OnDestroy()
    {
        
    }
}
