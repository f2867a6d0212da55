// Stand-in for the device's sound pool (the Android Native Audio plug-in; a plain stand-in, no
// sound is played): it keeps the pool's sounds, numbers its streams and reports loads as the device does.
using System;
using System.Collections.Generic;
using PelviNia.AndroidNativeAudio;
using UnityEngine;

public static class AndroidNativeAudio
{
	private static readonly HashSet<int> sounds = new HashSet<int>();
	private static int lastSound;
	private static int lastStream;

	/// <summary>
	/// A new pool: ids start again at 1.
	/// </summary>
	public static void makePool(int maxStreams)
	{
		releasePool();
		lastSound = 0;
		lastStream = 0;
	}

	public static void releasePool()
	{
		sounds.Clear();
	}

	/// <summary>
	/// The sound's id; with onLoad, the load is reported through the listener as Java reports it.
	/// </summary>
	public static int load(string audioFile, bool usePersistentDataPath, Action<int> onLoad)
	{
		int soundId = ++lastSound;
		sounds.Add(soundId);
		if (onLoad != null)
		{
			new OnLoadCompleteListener(onLoad).Invoke("onLoadComplete", new object[] { new AndroidJavaObject("android.media.SoundPool"), soundId, 0 });
		}
		return soundId;
	}

	/// <summary>
	/// The stream's id, or 0 for a sound the pool does not hold, as SoundPool answers.
	/// </summary>
	public static int play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
	{
		if (!sounds.Contains(soundID))
		{
			return 0;
		}
		return ++lastStream;
	}

	public static void pause(int streamID)
	{
	}

	public static void resume(int streamID)
	{
	}

	public static void stop(int streamID)
	{
	}

	public static void setLoop(int streamID, int loop)
	{
	}

	public static void setPriority(int streamID, int priority)
	{
	}

	public static void setRate(int streamID, float rate)
	{
	}

	public static void setVolume(int streamID, float leftVolume, float rightVolume)
	{
	}

	public static void pauseAll()
	{
	}

	public static void resumeAll()
	{
	}

	public static bool unload(int soundID)
	{
		return sounds.Remove(soundID);
	}
}
