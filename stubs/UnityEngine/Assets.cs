// Stand-in for the Unity engine: assets, asset bundles (a zip archive stands for a bundle), WWW
// and scene loading. Loads finish at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// ReadPixels has an empty body in this stub, so the texture takes no pixels; in Unity it
		/// copies pixels from the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		/// <summary>
		/// Apply does nothing in this stub; in Unity it uploads the texture's pixel changes to the
		/// GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { rect = rect, name = texture.name };
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			values[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			values.TryGetValue(name, out value);
			return value;
		}
	}

	public sealed class GUIText : Behaviour
	{
		public string text;
	}

	public class AssetBundleManifest : Object
	{
		private readonly string[] bundles;

		internal AssetBundleManifest(string[] bundles)
		{
			this.bundles = bundles;
		}

		public string[] GetAllAssetBundles()
		{
			return bundles;
		}
	}

	/// <summary>
	/// Entries are found by name with or without extension, ignoring case: a .prefab is an inactive
	/// prefab, a .png a texture, "AssetBundleManifest" the manifest, and any entry a text asset.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
		private readonly List<Object> loaded = new List<Object>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			// The binary is read as a zip archive, not Unity's bundle format, so data that is not
			// a zip throws here, where Unity's LoadFromMemory returns null.
			using (ZipArchive zip = new ZipArchive(new MemoryStream(binary)))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					MemoryStream data = new MemoryStream();
					using (Stream s = entry.Open())
					{
						s.CopyTo(data);
					}
					bundle.entries[entry.FullName] = data.ToArray();
				}
			}
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) };
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			foreach (string key in entries.Keys)
			{
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(Path.ChangeExtension(key, null), name, StringComparison.OrdinalIgnoreCase))
				{
					Object asset = Make(key, typeof(T));
					if (asset != null)
					{
						return (T)asset;
					}
				}
			}
			return null;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return new AssetBundleRequest { asset = LoadAsset<T>(name) };
		}

		public AssetBundleRequest LoadAllAssetsAsync(Type type)
		{
			List<Object> assets = new List<Object>();
			foreach (string key in entries.Keys)
			{
				Object asset = Make(key, type);
				if (asset != null)
				{
					assets.Add(asset);
				}
			}
			return new AssetBundleRequest { allAssets = assets.ToArray() };
		}

		private Object Make(string key, Type type)
		{
			byte[] data = entries[key];
			string ext = Path.GetExtension(key).ToLowerInvariant();
			Object asset = null;
			if (key == "AssetBundleManifest" && type.IsAssignableFrom(typeof(AssetBundleManifest)))
			{
				asset = new AssetBundleManifest(Encoding.UTF8.GetString(data).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
			}
			else if (ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject)))
			{
				asset = new GameObject(Path.GetFileNameWithoutExtension(key), false);
			}
			else if (ext == ".png" && type.IsAssignableFrom(typeof(Texture2D)))
			{
				// Only the size is taken, from the PNG header's big-endian width and height at
				// bytes 16 and 20; no pixel data is read.
				asset = new Texture2D(BigEndian(data, 16), BigEndian(data, 20), TextureFormat.RGB24, false);
			}
			else if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				asset = new TextAsset(Encoding.UTF8.GetString(data));
			}
			if (asset != null)
			{
				asset.name = Path.GetFileNameWithoutExtension(key);
				loaded.Add(asset);
			}
			return asset;
		}

		private static int BigEndian(byte[] data, int at)
		{
			return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				loaded.ForEach(asset => asset.destroyed = true);
			}
			loaded.Clear();
			entries.Clear();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// This flag is stored but has no effect in the stub; in Unity false holds a scene load
		/// before activation.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;

		public bool isDone
		{
			// Every operation is done at once here, while Unity's asynchronous operations finish
			// over later frames.
			get { return true; }
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; }
	}

	/// <summary>
	/// Fetches http:// and file:// at once.
	/// </summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			try
			{
				bytes = Fetch(url);
			}
			catch (Exception e)
			{
				bytes = new byte[0];
				error = e.Message;
			}
		}

		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public bool isDone
		{
			get { return true; }
		}

		public void Dispose()
		{
		}

		internal static byte[] Fetch(string url)
		{
			if (url.StartsWith("file://"))
			{
				return File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
			}
			using (WebClient client = new WebClient())
			{
				return client.DownloadData(url);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		internal static string activeScene = string.Empty;

		/// <summary>
		/// Raised once a scene is loaded, so the host can build it.
		/// </summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene { name = activeScene };
		}

		/// <summary>
		/// The active scene's root objects go, but for those kept on load; then the named scene is
		/// active.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			// Objects go and sceneLoaded is raised within this call, and no scene content is
			// loaded; Unity does this over later frames.
			foreach (GameObject go in Host.objects.FindAll(o => o.transform.parent == null && !o.keepOnLoad))
			{
				Host.DestroyNow(go);
			}
			activeScene = sceneName;
			if (sceneLoaded != null)
			{
				sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
			}
			return new AsyncOperation();
		}

		internal static void Reset()
		{
			activeScene = string.Empty;
			sceneLoaded = null;
		}
	}
}
