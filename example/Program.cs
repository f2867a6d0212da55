// The start: does the host's part. It serves the lobby's files from a temporary folder, builds the
// first scene's objects and runs frames until the lobby's bundles are loaded.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main()
	{
		// Climbs from the executable's folder through its parents to the one holding Game.csproj;
		// its src subfolder becomes the data path in Run.
		string root = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.csproj")))
		{
			root = Path.GetDirectoryName(root);
		}
		// A new GUID in N format, 32 hex digits without dashes, gives each run its own folder.
		string temp = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
		string lobby = Path.Combine(temp, "site", "Lobby");
		Directory.CreateDirectory(lobby);
		// Each bundle is a one-entry zip made by Bundle; the manifest's entry lists hall.unity3d
		// as the only bundle name.
		File.WriteAllBytes(Path.Combine(lobby, "lobby_elribex"), Bundle("AssetBundleManifest", "hall.unity3d\n"));
		File.WriteAllBytes(Path.Combine(lobby, "hall.unity3d"), Bundle("Hall.prefab", ""));
		// One name|md5 line per file, hashed from the bytes just written, so the listed hashes
		// match the files in the folder.
		File.WriteAllText(Path.Combine(lobby, "files.txt"), "lobby_elribex|" + Util.md5file(Path.Combine(lobby, "lobby_elribex")) +
			"\nhall.unity3d|" + Util.md5file(Path.Combine(lobby, "hall.unity3d")) + "\n");

		// The finally removes the whole temporary tree, recursively, whether Run returns or
		// throws.
		try
		{
			return Run(root, temp);
		}
		finally
		{
			Directory.Delete(temp, true);
		}
	}

	private static int Run(string root, string temp)
	{
		// The server is disposed when this block ends, before the folder it serves is deleted.
		using (ResourceServer server = new ResourceServer(Path.Combine(temp, "site")))
		{
			Host.Reset();
			// Set before any component is added below, since the managers Main starts read these
			// paths through Util.
			Application.dataPath = Path.Combine(root, "src");
			Application.persistentDataPath = Path.Combine(temp, "data");
			AppConst.WebUrl = server.Url;
			// Width below height makes Util.AdaptBackground treat the screen as portrait.
			Screen.SetResolution(1080, 1920, true);

			GameObject canvas = new GameObject("Canvas");
			canvas.tag = "CanvasRoot";
			canvas.AddComponent<CanvasScaler>();
			GameObject background = Child(canvas, "background");
			background.AddComponent<Image>();
			((RectTransform)background.transform).sizeDelta = new Vector2(1080, 1920);
			GameObject view = Child(canvas, "LoadingView");
			Child(view, "logo").AddComponent<Image>();
			Child(view, "textVer").AddComponent<Text>();
			Child(view, "loaderbar").AddComponent<Image>();
			GameObject bar = Child(view, "loaderbar_bg");
			Text text = Child(bar, "loading_text").AddComponent<Text>();
			Child(bar, "tips").AddComponent<Text>();
			GameObject image = Child(Child(canvas, "MaintenanceView"), "Image");
			image.AddComponent<Image>();
			Child(image, "startTime");
			Child(image, "endTime");

			// Main goes first: its Awake makes the GameManager object and the managers before the
			// loading components exist.
			canvas.AddComponent<Main>();
			canvas.AddComponent<LoadingScene>();
			view.AddComponent<LoadingView>();

			string shown = null;
			// At most 600 frames; the loading text is polled after each and printed only when it
			// changes.
			for (int frame = 0; frame < 600; frame++)
			{
				Host.Frame();
				if (text.text != shown)
				{
					shown = text.text;
					Console.WriteLine("loading text: " + shown);
				}
				// Null is checked first; a count of one matches the single bundle name the
				// manifest lists.
				if (LoaderManager.bundles != null && LoaderManager.bundles.Count == 1)
				{
					Console.WriteLine("lobby bundles loaded: " + string.Join(", ", LoaderManager.bundles.Keys));
					return 0;
				}
			}
		}
		// Reached only when 600 frames pass without the bundle count reaching one.
		Console.WriteLine("the lobby bundles were not loaded");
		return 1;
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	private static byte[] Bundle(string entry, string content)
	{
		// The archive closes this stream when disposed; ToArray still works on a closed
		// MemoryStream, and the archive must be disposed first so its central directory is
		// written.
		MemoryStream zip = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create))
		using (Stream s = archive.CreateEntry(entry).Open())
		{
			byte[] data = Encoding.UTF8.GetBytes(content);
			s.Write(data, 0, data.Length);
		}
		return zip.ToArray();
	}
}
