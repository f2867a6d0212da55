// Stand-in for the Unity engine: the screen, input, application settings, time, log, prefs and
// resources. What a device would report, the host sets (Host.cs resets it all).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Screen
	{
		private static ScreenOrientation requested;

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		/// <summary>
		/// Setting Portrait or a Landscape turns the screen when its shape does not match; unset or
		/// AutoRotation, it reads the present shape.
		/// </summary>
		public static ScreenOrientation orientation
		{
			get
			{
				if (requested == ScreenOrientation.Unknown || requested == ScreenOrientation.AutoRotation)
				{
					return height > width ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
				}
				return requested;
			}
			set
			{
				requested = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && width > height) || (landscape && height > width))
				{
					SetResolution(height, width, true);
				}
			}
		}

		public static Rect safeArea
		{
			get { return new Rect(0, 0, width, height); }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset()
		{
			SetResolution(1920, 1080, true);
			requested = ScreenOrientation.Unknown;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// The host sets what the device reports.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get; set; }

		/// <summary>
		/// True during the one frame after the host pressed the key.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// The host's part: a key press that the next frame sees.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void BeginFrame()
		{
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	public static class Application
	{
		private static string streamingAssets;

		public static RuntimePlatform platform { get; set; }
		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static string dataPath { get; set; }
		public static string persistentDataPath { get; set; }

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static string streamingAssetsPath
		{
			get { return streamingAssets ?? dataPath + "/StreamingAssets"; }
			set { streamingAssets = value; }
		}

		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			targetFrameRate = -1;
			systemLanguage = SystemLanguage.English;
			dataPath = Directory.GetCurrentDirectory();
			persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
			streamingAssets = null;
		}
	}

	public static class Time
	{
		public static float realtimeSinceStartup
		{
			get { return Host.time; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	/// <summary>
	/// Kept in memory; a missing key reads "".
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		internal static void Reset()
		{
			values.Clear();
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A text asset from dataPath/Resources/name.txt; null when missing.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Application.dataPath + "/Resources/" + path + ".txt";
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file))
			{
				return null;
			}
			return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
		}
	}
}
