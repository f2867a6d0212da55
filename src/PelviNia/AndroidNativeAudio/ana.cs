/*
 * Implements Android media listener interfaces as AndroidJavaProxy objects so Java callbacks reach
 * C#. The MediaPlayer completion and prepared listeners pass the player's audio session id to
 * Callback. The SoundPool load listener passes the sample id.
 */
using UnityEngine;
using System;

namespace PelviNia.AndroidNativeAudio
{
	public class OnCompletionListener : AndroidJavaProxy
	{
		public Action<int> Callback;
		public OnCompletionListener(Action<int> callback) : base("android.media.MediaPlayer$OnCompletionListener")
		{
			Callback = callback;
		}

		/// <summary>
		/// The method name must match the Java interface method exactly, since the proxy dispatches
		/// calls by name.
		/// </summary>
		void onCompletion(AndroidJavaObject mediaPlayer)
		{
			Callback(mediaPlayer.Call<int>("getAudioSessionId"));
		}
	}

	public class OnLoadCompleteListener : AndroidJavaProxy
	{
		public Action<int> Callback;
		public OnLoadCompleteListener(Action<int> callback) : base("android.media.SoundPool$OnLoadCompleteListener")
		{
			Callback = callback;
		}

		void onLoadComplete(AndroidJavaObject soundPool, int sampleId, int status)
		{
			// The status argument is dropped, so a failed load reports its sample id the same way
			// a successful one does.
			Callback(sampleId);
		}
	}

	public class OnPreparedListener : AndroidJavaProxy
	{
		public Action<int> Callback;
		public OnPreparedListener(Action<int> callback) : base("android.media.MediaPlayer$OnPreparedListener")
		{
			Callback = callback;
		}

		void onPrepared(AndroidJavaObject mediaPlayer)
		{
			Callback(mediaPlayer.Call<int>("getAudioSessionId"));
		}
	}
}
