/*
 * Runs the first start against a local ResourceServer. The server publishes a Lobby folder holding
 * a manifest, one bundle and a Main.lua whose Game.OnInitOK sets the global that Inited reads. Run
 * builds the loading scene, attaches a LoadingView and steps frames until Lua reports init,
 * keeping each distinct loading text in order. The tests cover a full download, an up-to-date data
 * folder and a missing file list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartUpTests : System.IDisposable
{
	private const string Script = "Game = {} function Game.OnInitOK() inited = true end function Inited() return inited end";
	private readonly string site;
	private readonly ResourceServer server;

	public StartUpTests()
	{
		site = World.Reset() + "-site";
		Data.Publish(Path.Combine(site, "Lobby"), new Dictionary<string, byte[]>
		{
			{ "lobby_elribex", Data.Bundle("AssetBundleManifest", "main.unity3d\n") },
			{ "main.unity3d", Data.Bundle("Hall.prefab", "") },
			{ "lua/Main.lua", Encoding.UTF8.GetBytes(World.Helpers + Script) }
		});
		server = new ResourceServer(site);
		// WebUrl points the start-up update at the local server.
		AppConst.WebUrl = server.Url;
	}

	public void Dispose()
	{
		server.Dispose();
	}

	/// <summary>
	/// Starts the first scene on the data folder as it is and runs frames until Lua is entered,
	/// keeping each loading text shown.
	/// </summary>
	private static List<string> Run(out GameObject canvas)
	{
		World.Start();
		canvas = World.LoadingScene();
		canvas.transform.Find("LoadingView").gameObject.AddComponent<LoadingView>();
		Text text = canvas.transform.Find("LoadingView/loaderbar_bg/loading_text").GetComponent<Text>();
		List<string> shown = new List<string> { text.text };
		// Stops at 60 frames or as soon as Lua has inited, so the list ends at the text shown on
		// entering Lua.
		for (int i = 0; i < 60 && !Inited(); i++)
		{
			Host.Frame();
			// Only changes are kept, so a text held over several frames appears once.
			if (shown[shown.Count - 1] != text.text)
			{
				shown.Add(text.text);
			}
		}
		return shown;
	}

	/// <summary>
	/// Whether Lua's Game.OnInitOK has run; false too when a failure has taken the managers.
	/// </summary>
	private static bool Inited()
	{
		object[] r = World.Call("_G.Inited");
		// r is null when no call can be made, and r[0] is null while the Lua global is nil.
		return r != null && r[0] != null;
	}

	[Fact]
	public void FirstStartUpdatesTheLobbyAndEntersLua()
	{
		GameObject canvas;
		List<string> shown = Run(out canvas);
		Assert.True(Inited());
		// Three published files give steps of 33%, 66% and 100%.
		Assert.Equal(new[] { "Checking for updates...", "Loading resources: 33%", "Loading resources: 66%", "Loading resources: 100%" }, shown);
		Assert.Equal("Version 1.0.0 RELEASE", canvas.transform.Find("LoadingView/textVer").GetComponent<Text>().text);
		Assert.Equal(1f, canvas.transform.Find("LoadingView/loaderbar").GetComponent<Image>().fillAmount);
		// Localize.lua is copied from StreamingAssets to the data path, and files.txt from the
		// site.
		Assert.Equal(File.ReadAllText(World.Root + "/src/StreamingAssets/lua/Localize.lua"), File.ReadAllText(Util.DataPath + "lua/Localize.lua"));
		Assert.Equal(File.ReadAllText(Path.Combine(site, "Lobby", "files.txt")), File.ReadAllText(Util.DataPath + "files.txt"));
		Assert.Equal(new[] { "main.unity3d" }, LoaderManager.bundles.Keys);
		// The download total saved in PlayerPrefs is cleared once the update succeeds.
		Assert.Equal("", PlayerPrefs.GetString("Lobby_Total"));
	}

	[Fact]
	public void NothingToDownloadStillEntersLua()
	{
		foreach (string file in new[] { "files.txt", "lobby_elribex", "main.unity3d", "lua/Main.lua" })
		{
			// Copying the site's files into the data folder leaves nothing to download.
			Data.Write(Util.DataPath + file, File.ReadAllBytes(Path.Combine(site, "Lobby", file)));
		}
		GameObject canvas;
		List<string> shown = Run(out canvas);
		Assert.True(Inited());
		Assert.Equal(new[] { "Checking for updates..." }, shown);
	}

	[Fact]
	public void FailedUpdateShowsTheFailure()
	{
		// Without the site's files.txt the update fails, and Lua is never entered.
		File.Delete(Path.Combine(site, "Lobby", "files.txt"));
		GameObject canvas;
		List<string> shown = Run(out canvas);
		Assert.Equal("Download failed, please check your network and try again", shown[shown.Count - 1]);
		Assert.False(Inited());
	}
}
