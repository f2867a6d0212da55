using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using LuaFramework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world for each test: the repository's src as the data folder and an empty
/// temporary persistent folder.
/// </summary>
public static class World
{
	public static readonly string Root = FindRoot();

	private static string FindRoot()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	public static string Reset()
	{
		Host.Reset();
		Application.dataPath = Path.Combine(Root, "src");
		string temp = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(temp);
		Application.persistentDataPath = temp;
		typeof(AppFacade).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(LocalizationManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		AppConst.Language = string.Empty;
		AppConst.GameName = string.Empty;
		AppConst.UpdateMode = true;
		AppConst.DebugMode = false;
		AppConst.updateAllCountList.Clear();
		LoaderManager.bundles = LoaderManager.gameBundles = null;
		Queue<KeyValuePair<int, string>> socketEvents = (Queue<KeyValuePair<int, string>>)typeof(NetworkManager).GetField("sEvents", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		lock (socketEvents)
		{
			socketEvents.Clear();
		}
		return temp;
	}

	/// <summary>
	/// Lua helpers for the tests' scripts: add(...) logs its arguments, Log() takes the log, and
	/// Fail(code, self) gives the error the code raises. The log outlives a second run of Main.lua.
	/// </summary>
	public const string Helpers = @"
require 'Localize'
log = log or {}
function add(...)
	local t = {}
	for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end
	log[#log + 1] = table.concat(t, ' ')
end
function Log() local s = table.concat(log, ';') log = {} return s end
function Fail(code, ...) local ok, err = pcall(loadstring('local self = ... ' .. code), ...) return err end
";

	/// <summary>
	/// Starts the program as the first scene does, with the test's script run after the helpers.
	/// </summary>
	public static GameObject Start(string script)
	{
		Directory.CreateDirectory(Application.persistentDataPath + "/lua");
		File.WriteAllText(Application.persistentDataPath + "/lua/Main.lua", Helpers + script);
		return Start();
	}

	/// <summary>
	/// Starts the program as the first scene does, on the data folder as it is.
	/// </summary>
	public static GameObject Start()
	{
		GameObject main = new GameObject("Main");
		main.AddComponent<LuaFramework.Main>();
		return main;
	}

	/// <summary>
	/// The first scene's objects: the canvas and the loading view's parts.
	/// </summary>
	public static GameObject LoadingScene()
	{
		GameObject canvas = new GameObject("Canvas");
		canvas.tag = "CanvasRoot";
		canvas.AddComponent<UnityEngine.UI.CanvasScaler>();
		Child(canvas, "background").AddComponent<UnityEngine.UI.Image>();
		GameObject view = Child(canvas, "LoadingView");
		Child(view, "logo").AddComponent<UnityEngine.UI.Image>();
		Child(view, "textVer").AddComponent<UnityEngine.UI.Text>();
		Child(view, "loaderbar").AddComponent<UnityEngine.UI.Image>();
		GameObject bar = Child(view, "loaderbar_bg");
		Child(bar, "loading_text").AddComponent<UnityEngine.UI.Text>();
		Child(bar, "tips").AddComponent<UnityEngine.UI.Text>();
		GameObject image = Child(Child(canvas, "MaintenanceView"), "Image");
		image.AddComponent<UnityEngine.UI.Image>();
		Child(image, "startTime");
		Child(image, "endTime");
		return canvas;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			Host.Frame();
		}
	}

	/// <summary>
	/// Runs frames, waiting for the socket's thread between them, until Lua's log holds the
	/// expected text or 10 s have gone; the log read meanwhile.
	/// </summary>
	public static string WaitFor(string expected)
	{
		string events = string.Empty;
		for (int i = 0; i < 500 && !events.Contains(expected); i++)
		{
			Thread.Sleep(20);
			Host.Frame();
			events += Log();
		}
		return events;
	}

	/// <summary>
	/// A port on 127.0.0.1 that nothing listens on.
	/// </summary>
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public static string Log()
	{
		return (string)Call("_G.Log")[0];
	}

	/// <summary>
	/// The error the code raises in the program's Lua, given self.
	/// </summary>
	public static string Error(string code, object self)
	{
		return (string)Call("_G.Fail", code, self)[0];
	}

	public static object[] Call(string function, params object[] args)
	{
		string[] parts = function.Split('.');
		return Util.CallMethod(parts[0], parts[1], args);
	}
}

/// <summary>
/// A view that keeps the messages it is sent.
/// </summary>
public class Recorder : IView
{
	public readonly List<IMessage> messages = new List<IMessage>();

	public Recorder(params string[] names)
	{
		AppFacade.Instance.RegisterMessage(this, new List<string>(names));
	}

	public void OnMessage(IMessage message)
	{
		messages.Add(message);
	}
}
