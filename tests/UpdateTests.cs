/*
 * Drives UpdateManager's per-game updates against a local ResourceServer, with Lua's
 * AppView.OnMessage bound to add so each update event becomes a log entry. The constructor resets
 * the world and starts the server, then starts Lua with UpdateMode off and the language en_us.
 * PublishGame publishes S-LK01 with bundles for two languages, a file already up to date, a
 * changed file and a list entry pointing outside the game folder. The tests check what gets
 * downloaded, how failures reach Lua, and that a language change stops an update.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LuaFramework;
using UnityEngine;
using Xunit;

public class UpdateTests : System.IDisposable
{
	private const string Script = @"
AppView = { OnMessage = add }
";
	private readonly string site;
	private readonly ResourceServer server;

	public UpdateTests()
	{
		site = World.Reset() + "-site";
		Directory.CreateDirectory(site);
		server = new ResourceServer(site);
		AppConst.WebUrl = server.Url;
		AppConst.UpdateMode = false;
		AppConst.Language = "en_us";
		World.Start(Script);
	}

	public void Dispose()
	{
		server.Dispose();
	}

	private static UpdateManager Updater
	{
		get { return AppFacade.Instance.GetManager<UpdateManager>("UpdateManager"); }
	}

	private static byte[] Text(string s)
	{
		return Encoding.UTF8.GetBytes(s);
	}

	/// <summary>
	/// Keeps what Lua logs by the end of each frame: a failing update destroys the GameManager
	/// object, and Lua with it, at the end of the frame.
	/// </summary>
	private class Listener : MonoBehaviour
	{
		public string heard = "";

		/// <summary>
		/// The loop ends once GameManager can no longer be found, so heard gets nothing after that
		/// frame.
		/// </summary>
		private IEnumerator Start()
		{
			while (GameObject.Find("GameManager") != null)
			{
				yield return new WaitForEndOfFrame();
				heard += World.Log();
			}
		}
	}

	private void PublishGame()
	{
		Data.Publish(Path.Combine(site, "S-LK01"), new Dictionary<string, byte[]>
		{
			{ "game.unity3d", Text("game") }, { "en_us_ui.unity3d", Text("en") }, { "zh_cn_ui.unity3d", Text("zh") },
			{ "same.txt", Text("same") }, { "changed.txt", Text("new") }
		});
		// This entry's path climbs out of the game folder, and the test checks that no evil.txt is
		// written.
		File.AppendAllText(Path.Combine(site, "S-LK01", "files.txt"), "../evil.txt|0\n");
		// One local copy matches the site and one differs, so only the changed file must be
		// fetched.
		Data.Write(Util.DataPath + "S-LK01/same.txt", Text("same"));
		Data.Write(Util.DataPath + "S-LK01/changed.txt", Text("old"));
	}

	[Fact]
	public void GameUpdateDownloadsOnlyWhatItsLanguageLacks()
	{
		PublishGame();
		Updater.StartUpdate("S-LK01");
		World.Frames(8);
		// Three downloads give steps of 33, 66 and 100; same.txt matches and zh_cn_ui.unity3d
		// belongs to another language.
		Assert.Equal("UPDATE_ALL_COUNT S-LK01;UPDATE_FINISH_ONE S-LK01 33;UPDATE_FINISH_ONE S-LK01 66;UPDATE_FINISH_ONE S-LK01 100", World.Log());
		Assert.Equal("en", File.ReadAllText(Util.DataPath + "S-LK01/en_us_ui.unity3d"));
		Assert.Equal("new", File.ReadAllText(Util.DataPath + "S-LK01/changed.txt"));
		Assert.False(File.Exists(Util.DataPath + "S-LK01/zh_cn_ui.unity3d"));
		Assert.False(File.Exists(Util.DataPath + "evil.txt"));
		// The saved total and count are cleared after a finished update.
		Assert.Equal("", PlayerPrefs.GetString("S-LK01_Total"));
		Assert.Equal("", PlayerPrefs.GetString("S-LK01_DownLoadCount"));

		Updater.StartUpdate("S-LK01");
		World.Frames(4);
		// With everything current, a second run reports only UPDATE_COMPLETE.
		Assert.Equal("UPDATE_COMPLETE S-LK01", World.Log());
	}

	/// <summary>
	/// Lua hears of each failure at once: the failing update takes the GameManager object with it.
	/// A missing file fails a game's update after the lobby's own update in the same session.
	/// </summary>
	[Fact]
	public void MissingListOrFileFailsTheUpdate()
	{
		Listener listener = new GameObject("Listener").AddComponent<Listener>();
		Updater.StartUpdate("S-NONE");
		World.Frames(2);
		// A game with nothing published fails within two frames.
		Assert.Equal("UPDATE_FAILED S-NONE", listener.heard);

		World.Reset();
		AppConst.WebUrl = server.Url;
		Data.Publish(Path.Combine(site, "Lobby"), new Dictionary<string, byte[]> { { "lobby.txt", Text("lobby") }, { "hall.txt", Text("hall") } });
		World.Start(Script);
		// Twenty frames let the lobby's own update finish, shown by lobby.txt arriving.
		World.Frames(20);
		Assert.Equal("lobby", File.ReadAllText(Util.DataPath + "lobby.txt"));
		PublishGame();
		// Removing game.unity3d from the site leaves a listed file missing.
		File.Delete(Path.Combine(site, "S-LK01", "game.unity3d"));
		listener = new GameObject("Listener").AddComponent<Listener>();
		Updater.StartUpdate("S-LK01");
		World.Frames(6);
		Assert.EndsWith("UPDATE_FAILED S-LK01", listener.heard);
	}

	[Fact]
	public void LanguageChangeStopsTheUpdateAndClearsTheQueue()
	{
		PublishGame();
		Updater.StartUpdate("S-LK01");
		World.Frames(1);
		// The language changes one frame in; nothing reaches Lua afterwards, game.unity3d is never
		// written, and GetLanChanged stays true.
		Updater.DoLanChanged();
		World.Frames(5);
		Assert.Equal("", World.Log());
		Assert.False(File.Exists(Util.DataPath + "S-LK01/game.unity3d"));
		Assert.True(Updater.GetLanChanged());
	}
}
