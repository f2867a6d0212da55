/*
 * Drives the scene components through frames, screen sizes and device orientations, checking the
 * canvas scaler, layout values and the Lua calls each makes. Script stubs the Lua tables the
 * scenes call, logging the function name and the orientation passed to AdaptUI. The helpers build
 * a root-tagged canvas with a scaler, add a component whose fields are set before Awake, and read
 * the scaler back as text. GameLoading lays out the game S-LK01's bundles on disk and a loading
 * panel inside the chosen scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
	private const string Script = @"
mm = { BackToLobby = function() add('BackToLobby') end }
LoginPanel = { AdaptUI = function(o) add('LoginPanel', o) end }
LobbyView = { AdaptUI = function(o) add('LobbyView', o) end }
GameMainScene = { Awake = function() add('Awake') end, AdaptUI = function(o) add('AdaptUI', o) end }
Network = { OnSocket = function(p, m) add('OnSocket', p, m) end }
";

	private static Sprite Sprite(int width, int height)
	{
		return UnityEngine.Sprite.Create(new Texture2D(width, height, TextureFormat.RGB24, false), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	private static T Find<T>(GameObject root, string path)
	{
		return root.transform.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Reads as "match reference", so "0 (810, 1440)" is width-matching against a portrait 810x1440
	/// reference and "1 (1440, 810)" is height-matching against a landscape one.
	/// </summary>
	private static string Scaler(GameObject canvas)
	{
		CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
		return scaler.matchWidthOrHeight + " " + scaler.referenceResolution;
	}

	/// <summary>
	/// A canvas named Canvas, tagged as the root, with a scaler, as each scene has.
	/// </summary>
	private static GameObject Canvas()
	{
		// Starting Lua here and reading the log means each canvas begins with an empty log.
		World.Start(Script);
		World.Log();
		GameObject canvas = new GameObject("Canvas");
		canvas.tag = "CanvasRoot";
		canvas.AddComponent<CanvasScaler>();
		return canvas;
	}

	/// <summary>
	/// A component whose serialized fields are set before its Awake, as a scene's are.
	/// </summary>
	private static T Add<T>(GameObject go, System.Action<T> fields) where T : Component
	{
		// On an inactive object Awake waits until SetActive(true), so it runs after fields has set
		// the serialized values.
		go.SetActive(false);
		T component = go.AddComponent<T>();
		fields(component);
		go.SetActive(true);
		return component;
	}

	[Fact]
	public void LoadingSceneFollowsTheTurnsAndItsButton()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		World.Start(Script);
		GameObject canvas = World.LoadingScene();
		World.Log();
		// The background is given a fixed 100x100 size before the scene lays it out.
		Find<RectTransform>(canvas, "background").sizeDelta = new Vector2(100, 100);
		Sprite portrait = Sprite(1080, 1920);
		LoadingScene scene = Add<LoadingScene>(canvas, s => { s.backgroundSprP = portrait; s.backgroundSprH = Sprite(1920, 1080); s.maintenanceBgSprP = Sprite(1, 1); s.maintenanceBgSprH = Sprite(2, 2); });
		Input.deviceOrientation = DeviceOrientation.Portrait;
		World.Frames(1);
		Assert.Equal("0 (810, 1440)", Scaler(canvas));
		// In portrait at 1080x1920 the first frame matches width and passes 'Portrait' to
		// LoginPanel.AdaptUI.
		Assert.Equal("LoginPanel Portrait", World.Log());
		Assert.Equal(25, Find<Text>(canvas, "LoadingView/loaderbar_bg/tips").fontSize);
		Assert.Same(portrait, Find<Image>(canvas, "background").sprite);
		Assert.Equal(0.75f, canvas.transform.Find("background").localScale.x);
		Assert.Equal(new Vector2(96, 63).ToString(), Find<RectTransform>(canvas, "MaintenanceView/Image/startTime").anchoredPosition.ToString());

		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		World.Frames(2);
		// Turning only the device, with the screen still portrait, causes no relayout over two
		// frames; the layout follows the screen size.
		Assert.Equal("", World.Log());
		Screen.SetResolution(1920, 1080, true);
		World.Frames(1);
		// A landscape screen is reported as LandscapeLeft even though the device says
		// LandscapeRight.
		Assert.Equal("LoginPanel LandscapeLeft", World.Log());
		Assert.Equal("1 (1440, 810)", Scaler(canvas));
		Assert.Equal(20, Find<Text>(canvas, "LoadingView/loaderbar_bg/loading_text").fontSize);
		Assert.Equal(1.3f, canvas.transform.Find("LoadingView/loaderbar_bg").localScale.x);
		Assert.Equal(new Vector2(107, -46).ToString(), Find<RectTransform>(canvas, "MaintenanceView/Image/endTime").anchoredPosition.ToString());
		// The background keeps its 0.75 scale in both layouts.
		Assert.Equal(0.75f, canvas.transform.Find("background").localScale.x);

		// OnCick switches the layout with no screen change: landscape to portrait, and a second
		// call back to landscape.
		scene.OnCick();
		Assert.Equal("0 (810, 1440)", Scaler(canvas));
		Assert.Equal("LoginPanel Portrait", World.Log());
		Assert.Equal(25, Find<Text>(canvas, "LoadingView/loaderbar_bg/loading_text").fontSize);
		scene.OnCick();
		Assert.Equal("1 (1440, 810)", Scaler(canvas));
	}

	[Fact]
	public void LoadingSceneOnAndroidPinsTheTurn()
	{
		World.Reset();
		Application.platform = RuntimePlatform.Android;
		Screen.SetResolution(1920, 1080, true);
		World.Start(Script);
		GameObject canvas = World.LoadingScene();
		Find<RectTransform>(canvas, "background").sizeDelta = new Vector2(100, 100);
		Add<LoadingScene>(canvas, s => { s.backgroundSprP = Sprite(1080, 1920); s.backgroundSprH = Sprite(1920, 1080); });
		Input.deviceOrientation = DeviceOrientation.Portrait;
		World.Frames(1);
		// On Android a landscape screen with a portrait device is turned to portrait, so the width
		// becomes 1080 and autorotation allows portrait but not upside down.
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		Assert.Equal(1080, Screen.width);
		Assert.Equal("0 (810, 1440)", Scaler(canvas));
		Assert.True(Screen.autorotateToPortrait);
		Assert.False(Screen.autorotateToPortraitUpsideDown);
	}

	[Fact]
	public void LobbySceneCountsFramesAndLaysOutTheLobby()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		GameObject canvas = Canvas();
		Text fps = World.Child(canvas, "fps").AddComponent<Text>();
		LobbyMainScene scene = Add<LobbyMainScene>(canvas, s => s.textFps = fps);
		World.Frames(3);
		// After three frames the private m_FPS reads 60 to one decimal place, while the fps text
		// stays hidden.
		Assert.Equal(60f, (float)typeof(LobbyMainScene).GetField("m_FPS", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene), 1);
		Assert.False(fps.gameObject.activeInHierarchy);
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		Screen.SetResolution(1920, 1080, true);
		World.Frames(1);
		Assert.Equal("LobbyView LandscapeLeft", World.Log());
		Assert.Equal("1 (1440, 810)", Scaler(canvas));
		// OnCick moves the lobby from landscape to portrait and tells LobbyView.
		scene.OnCick();
		Assert.Equal("LobbyView Portrait", World.Log());
		Assert.Equal("0 (810, 1440)", Scaler(canvas));
	}

	/// <summary>
	/// The game loading scene in the named scene, with the game's bundles on disk.
	/// </summary>
	private static GameLoadingScene GameLoading(string sceneName, out GameObject canvas)
	{
		World.Reset();
		Host.SetScene(sceneName);
		AppConst.UpdateMode = false;
		AppConst.Language = "en_us";
		AppConst.GameName = "S-LK01";
		// The lobby manifest is empty; the S-LK01 manifest lists game.unity3d and
		// th_th_ui.unity3d.
		Data.Write(Util.DataPath + "lobby_elribex", Data.Bundle("AssetBundleManifest", ""));
		Data.Write(Util.GameDataPath + "S-LK01", Data.Bundle("AssetBundleManifest", "game.unity3d\nth_th_ui.unity3d\n"));
		Data.Write(Util.GameDataPath + "game.unity3d", Data.Bundle("Reel.prefab", ""));
		Data.Write(Util.GameDataPath + "th_th_ui.unity3d", Data.Bundle("title.txt", "t"));
		canvas = Canvas();
		GameObject panel = World.Child(canvas, "LoadingPanel");
		World.Child(panel, "background").AddComponent<Image>();
		World.Child(panel, "logo");
		World.Child(panel, "Button").AddComponent<Button>();
		GameObject bar = World.Child(panel, "loaderbar_bg");
		World.Child(bar, "loading_text").AddComponent<Text>();
		World.Child(bar, "loaderbar").AddComponent<Image>();
		Find<RectTransform>(panel, "background").sizeDelta = new Vector2(100, 100);
		return Add<GameLoadingScene>(canvas, s => s.nextSceneName = "game");
	}

	[Fact]
	public void GameLoadingShowsTheBarThenOpensTheGame()
	{
		GameObject canvas;
		GameLoadingScene scene = GameLoading("gameloading", out canvas);
		List<string> loaded = new List<string>();
		SceneManager.sceneLoaded += (s, mode) => loaded.Add(s.name);
		// Progress shows 1% after one frame, 2% with a 0.015 fill after two, and still 2% after
		// two more.
		World.Frames(1);
		Assert.Equal("1%", scene.loadingText.text);
		World.Frames(1);
		Assert.Equal("2%", scene.loadingText.text);
		Assert.Equal(0.015f, scene.progressBar.fillAmount, 4);
		World.Frames(2);
		Assert.Equal("2%", scene.loadingText.text);
		World.Frames(100);
		// With language en_us only game.unity3d is in gameBundles, and th_th_ui.unity3d is left
		// out.
		Assert.Equal(new[] { "game.unity3d" }, LoaderManager.gameBundles.Keys);
		Assert.Empty(loaded);
		// 198 frames in nothing has loaded; within two more frames the game scene loads.
		World.Frames(94);
		Assert.Empty(loaded);
		World.Frames(2);
		Assert.Equal(new[] { "game" }, loaded);
		// A destroyed Unity object converts to false, so the scene component is gone, and a
		// GameManager object now exists.
		Assert.False(scene);
		Assert.NotNull(GameObject.Find("GameManager"));
	}

	[Fact]
	public void GameLoadingCloseAndEscapeGoBackToTheLobby()
	{
		GameObject canvas;
		GameLoadingScene scene = GameLoading("gameloading", out canvas);
		World.Frames(1);
		// OnClose disables the button and freezes the text at once, but BackToLobby reaches Lua
		// only after later frames.
		scene.OnClose();
		Assert.Equal("", World.Log());
		Assert.False(Find<Button>(canvas, "LoadingPanel/Button").enabled);
		string shown = scene.loadingText.text;
		World.Frames(3);
		Assert.Equal(shown, scene.loadingText.text);
		Assert.Equal("BackToLobby", World.Log());

		scene = GameLoading("gameloading", out canvas);
		World.Frames(1);
		Input.PressKey(KeyCode.Escape);
		World.Frames(3);
		Assert.Equal("BackToLobby", World.Log());
		Assert.False(Find<Button>(canvas, "LoadingPanel/Button").enabled);
		// A second Escape after the button is disabled does nothing.
		Input.PressKey(KeyCode.Escape);
		World.Frames(3);
		Assert.Equal("", World.Log());

		scene = GameLoading("lobby", out canvas);
		// In the scene named lobby the loader stays at 0% and gameBundles stays null.
		World.Frames(5);
		Assert.Equal("0%", scene.loadingText.text);
		Assert.Null(LoaderManager.gameBundles);
	}

	[Fact]
	public void GameMainSceneConnectsAndGoesHomeOnAClick()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		AppConst.UpdateMode = false;
		Data.Write(Util.DataPath + "lobby_elribex", Data.Bundle("AssetBundleManifest", ""));
		GameObject canvas = Canvas();
		GameObject panel = World.Child(canvas, "LoadingPanel");
		World.Child(panel, "logo");
		World.Child(World.Child(panel, "loaderbar_bg"), "loading_text").AddComponent<Text>();
		World.Child(canvas, "background").AddComponent<Image>();
		Find<RectTransform>(canvas, "background").sizeDelta = new Vector2(100, 100);
		GameObject home = World.Child(canvas, "homeBtn");
		home.AddComponent<DragableObj>().mParent = canvas;
		Text fps = World.Child(canvas, "fps").AddComponent<Text>();
		LoaderManager.gameBundles = new Dictionary<string, AssetBundle>();
		WebSocketSharp.Server.WebSocketServer server = new WebSocketSharp.Server.WebSocketServer("ws://127.0.0.1:" + World.FreePort());
		{
			server.AddWebSocketService<NetworkTests.GameServer>("/game");
			server.Start();
			AppConst.SocketAddress = "ws://127.0.0.1:" + server.Port + "/game";
			Add<GameMainScene>(canvas, s => { s.textFps = fps; s.backgroundSprP = Sprite(1080, 1920); s.backgroundSprH = Sprite(1920, 1080); });
			// Awake reaches Lua as soon as the object is activated.
			Assert.Equal("Awake", World.Log());
			Assert.Contains("OnSocket " + Protocal.Connect + " onOpen", World.WaitFor("OnSocket 101 onOpen"));
			// Waiting for Disconnect after stopping the server keeps socket events out of the
			// later log checks.
			server.Stop();
			World.WaitFor("OnSocket 103");
		}
		Assert.True(panel.activeInHierarchy);
		Assert.False(fps.gameObject.activeInHierarchy);

		EventTriggerListener listener = home.GetComponent<EventTriggerListener>();
		// A press that moved 3 by 4 pixels, 5 in all, is ignored; one that moved 2 by 2, about
		// 2.8, goes back to the lobby.
		listener.OnPointerClick(new PointerEventData { pressPosition = new Vector2(100, 100), position = new Vector2(103, 104) });
		Assert.Equal("", World.Log());
		listener.OnPointerClick(new PointerEventData { pressPosition = new Vector2(100, 100), position = new Vector2(102, 102) });
		Assert.Equal("BackToLobby", World.Log());
		Input.PressKey(KeyCode.Escape);
		World.Frames(1);
		Assert.Equal("BackToLobby", World.Log());

		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		Screen.SetResolution(1920, 1080, true);
		World.Frames(1);
		Assert.Equal("AdaptUI LandscapeLeft", World.Log());
		Assert.Equal("1 (1440, 810)", Scaler(canvas));
		// In landscape the home button sits at (70, -70), and its canvas width is the 1440
		// reference width.
		Assert.Equal(new Vector2(70, -70).ToString(), ((RectTransform)home.transform).anchoredPosition.ToString());
		Assert.Equal(1440f, home.GetComponent<DragableObj>().CanvasWidth);
		Assert.Equal(20, Find<Text>(panel, "loaderbar_bg/loading_text").fontSize);
	}


	[Fact]
	public void SubGameSceneSetsItsGameAndFollowsResizes()
	{
		World.Reset();
		Screen.SetResolution(1080, 1920, true);
		GameObject canvas = Canvas();
		Add<GameScene>(canvas, s => s.language = "th_th");
		Assert.Equal("Awake", World.Log());
		// Awake sets the constants for running the sub-game on its own: SubGameMode and DebugMode
		// on, UpdateMode off, the scene's language, game S-LK01 and 60 frames a second.
		Assert.Equal(new object[] { true, true, false, "th_th", "S-LK01", 60 },
			new object[] { AppConst.SubGameMode, AppConst.DebugMode, AppConst.UpdateMode, AppConst.Language, AppConst.GameName, Application.targetFrameRate });
		World.Frames(2);
		Assert.Equal("", World.Log());
		Screen.SetResolution(1920, 1080, true);
		World.Frames(1);
		Assert.Equal("AdaptUI LandscapeLeft", World.Log());
		Assert.Equal("1 (1440, 810)", Scaler(canvas));
		// A square 1000x1000 screen counts as portrait.
		Screen.SetResolution(1000, 1000, true);
		World.Frames(1);
		Assert.Equal("AdaptUI Portrait", World.Log());
		Input.PressKey(KeyCode.Escape);
		World.Frames(1);
		Assert.Equal("BackToLobby", World.Log());
	}
}
