// Stand-in for the Unity engine's bridge to Android's Java side, with a stand-in device behind it:
// a proxy's methods are called by name, as Java calls them, and a MediaPlayer answers its session id.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}

		/// <summary>
		/// Calls this proxy's own method of that name, as the Java side does.
		/// </summary>
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				method.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			return null;
		}
	}

	public class AndroidJavaObject
	{
		private static int lastSessionId;
		private readonly string className;
		private readonly int sessionId;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (className == "android.media.MediaPlayer")
			{
				sessionId = ++lastSessionId;
			}
		}

		/// <summary>
		/// The device answers only a MediaPlayer's getAudioSessionId.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "android.media.MediaPlayer" && methodName == "getAudioSessionId")
			{
				return (T)(object)sessionId;
			}
			throw new InvalidOperationException("The device stand-in has no Java method " + className + "." + methodName);
		}

		internal static void Reset()
		{
			lastSessionId = 0;
		}
	}
}
