using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
		return temp;
	}

	/// <summary>
	/// Starts the program as the first scene does, with the test's script run after Localize.
	/// </summary>
	public static GameObject Start(string script)
	{
		Directory.CreateDirectory(Application.persistentDataPath + "/lua");
		File.WriteAllText(Application.persistentDataPath + "/lua/Main.lua", "require 'Localize'\n" + script);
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
