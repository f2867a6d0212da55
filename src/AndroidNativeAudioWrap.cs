/*
 * Exposes the static AndroidNativeAudio API to Lua as a library table named AndroidNativeAudio, so
 * scripts can load sounds, manage a playback pool and control individual streams. Register must
 * run against a LuaState before any script calls these functions, and it binds each Lua name to a
 * static callback here. Each callback reads its arguments from the Lua stack and forwards them to
 * AndroidNativeAudio. Some callbacks choose an overload by the argument count. Each returns how
 * many values it pushed back. Sound IDs from load feed play and unload, while the stream IDs that
 * play returns feed pause, resume, stop and the set functions.
 */
using System;
using LuaInterface;

public class AndroidNativeAudioWrap
{
	/// <summary>
	/// Each RegFunction call adds a Lua-visible name to the table opened by BeginStaticLibs, so all
	/// of them sit before EndStaticLibs. Each Lua name matches its C# callback name.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginStaticLibs("AndroidNativeAudio");
		L.RegFunction("load", new LuaCSFunction(AndroidNativeAudioWrap.load));
		L.RegFunction("makePool", new LuaCSFunction(AndroidNativeAudioWrap.makePool));
		L.RegFunction("pause", new LuaCSFunction(AndroidNativeAudioWrap.pause));
		L.RegFunction("pauseAll", new LuaCSFunction(AndroidNativeAudioWrap.pauseAll));
		L.RegFunction("play", new LuaCSFunction(AndroidNativeAudioWrap.play));
		L.RegFunction("releasePool", new LuaCSFunction(AndroidNativeAudioWrap.releasePool));
		L.RegFunction("resume", new LuaCSFunction(AndroidNativeAudioWrap.resume));
		L.RegFunction("resumeAll", new LuaCSFunction(AndroidNativeAudioWrap.resumeAll));
		L.RegFunction("setLoop", new LuaCSFunction(AndroidNativeAudioWrap.setLoop));
		L.RegFunction("setPriority", new LuaCSFunction(AndroidNativeAudioWrap.setPriority));
		L.RegFunction("setRate", new LuaCSFunction(AndroidNativeAudioWrap.setRate));
		L.RegFunction("setVolume", new LuaCSFunction(AndroidNativeAudioWrap.setVolume));
		L.RegFunction("stop", new LuaCSFunction(AndroidNativeAudioWrap.stop));
		L.RegFunction("unload", new LuaCSFunction(AndroidNativeAudioWrap.unload));
		L.EndStaticLibs();
	}

	/// <summary>
	/// The MonoPInvokeCallback attribute lets an ahead-of-time compiled runtime hand this static
	/// method to native Lua as a function pointer, and every callback here carries it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int load(IntPtr L)
	{
		int result;
		try
		{
			// With one argument, path is loaded with usePersistentDataPath false and no callback.
			// Two arguments add the flag, and three add an onLoad callback. In each case the sound
			// ID is pushed and 1 is returned as the count of Lua results.
			int count = LuaDLL.lua_gettop(L);
			if (count == 1)
			{
				string path = ToLua.CheckString(L, 1);
				int soundID = AndroidNativeAudio.load(path, false, null);
				LuaDLL.lua_pushinteger(L, soundID);
				result = 1;
			}
			else if (count == 2)
			{
				string path = ToLua.CheckString(L, 1);
				bool usePersistentDataPath = LuaDLL.luaL_checkboolean(L, 2);
				int soundID = AndroidNativeAudio.load(path, usePersistentDataPath, null);
				LuaDLL.lua_pushinteger(L, soundID);
				result = 1;
			}
			else if (count == 3)
			{
				string path = ToLua.CheckString(L, 1);
				bool usePersistentDataPath = LuaDLL.luaL_checkboolean(L, 2);
				// Converts the Lua function in stack slot 3 into an Action<int>, so
				// AndroidNativeAudio.load receives it like any C# callback.
				Action<int> onLoad = (Action<int>)ToLua.CheckDelegate<Action<int>>(L, 3);
				int soundID = AndroidNativeAudio.load(path, usePersistentDataPath, onLoad);
				LuaDLL.lua_pushinteger(L, soundID);
				result = 1;
			}
			else
			{
				// Any count other than 1, 2 or 3, including zero, ends here with a Lua error
				// carrying this message.
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: AndroidNativeAudio.load");
			}
		}
		catch (Exception e)
		{
			// Exceptions from the argument checks or from AndroidNativeAudio itself become a Lua
			// error here instead of unwinding through the native Lua stack.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int makePool(IntPtr L)
	{
		int result;
		try
		{
			// With no arguments the pool is made with 16. With one argument the Lua number is
			// truncated toward zero, so makePool(8.9) passes 8.
			int count = LuaDLL.lua_gettop(L);
			if (count == 0)
			{
				AndroidNativeAudio.makePool(16);
				result = 0;
			}
			else if (count == 1)
			{
				int maxConcurrentCount = (int)LuaDLL.luaL_checknumber(L, 1);
				AndroidNativeAudio.makePool(maxConcurrentCount);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: AndroidNativeAudio.makePool");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int pause(IntPtr L)
	{
		int result;
		try
		{
			// Exactly one argument is accepted, and it is named as a stream ID, the kind of value
			// play returns, not a sound ID from load.
			ToLua.CheckArgsCount(L, 1);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			AndroidNativeAudio.pause(streamId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int pauseAll(IntPtr L)
	{
		int result;
		try
		{
			// No arguments are accepted; an extra argument is an error rather than being ignored.
			ToLua.CheckArgsCount(L, 0);
			AndroidNativeAudio.pauseAll();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int play(IntPtr L)
	{
		int result;
		try
		{
			// Arguments are positional. Each count from 1 to 6 supplies one more of soundID,
			// leftVolume, rightVolume, priority, loopCount and rate, and omitted trailing ones
			// take the fixed values 1, -1, 1, 0 and 1 in that order. For example, play(3, 0.5)
			// calls AndroidNativeAudio.play(3, 0.5, -1, 1, 0, 1).
			int count = LuaDLL.lua_gettop(L);
			if (count == 1)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				int streamID = AndroidNativeAudio.play(soundID, 1f, -1f, 1, 0, 1f);
				// The stream ID pushed here is the value that pause, resume, stop and the set
				// functions take.
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else if (count == 2)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				int streamID = AndroidNativeAudio.play(soundID, leftVolume, -1f, 1, 0, 1f);
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else if (count == 3)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				float rightVolume = (float)LuaDLL.luaL_checknumber(L, 3);
				int streamID = AndroidNativeAudio.play(soundID, leftVolume, rightVolume, 1, 0, 1f);
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else if (count == 4)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				float rightVolume = (float)LuaDLL.luaL_checknumber(L, 3);
				int priority = (int)LuaDLL.luaL_checknumber(L, 4);
				int streamID = AndroidNativeAudio.play(soundID, leftVolume, rightVolume, priority, 0, 1f);
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else if (count == 5)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				float rightVolume = (float)LuaDLL.luaL_checknumber(L, 3);
				int priority = (int)LuaDLL.luaL_checknumber(L, 4);
				int loopCount = (int)LuaDLL.luaL_checknumber(L, 5);
				int streamID = AndroidNativeAudio.play(soundID, leftVolume, rightVolume, priority, loopCount, 1f);
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else if (count == 6)
			{
				int soundID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				float rightVolume = (float)LuaDLL.luaL_checknumber(L, 3);
				int priority = (int)LuaDLL.luaL_checknumber(L, 4);
				int loopCount = (int)LuaDLL.luaL_checknumber(L, 5);
				float rate = (float)LuaDLL.luaL_checknumber(L, 6);
				int streamID = AndroidNativeAudio.play(soundID, leftVolume, rightVolume, priority, loopCount, rate);
				LuaDLL.lua_pushinteger(L, streamID);
				result = 1;
			}
			else
			{
				// A call with zero arguments or more than six lands here and raises a Lua error.
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: AndroidNativeAudio.play");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int releasePool(IntPtr L)
	{
		int result;
		try
		{
			// Takes no arguments, unlike unload, which works on a single sound ID.
			ToLua.CheckArgsCount(L, 0);
			AndroidNativeAudio.releasePool();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int resume(IntPtr L)
	{
		int result;
		try
		{
			// Mirrors pause: one stream ID, truncated toward zero when cast to int.
			ToLua.CheckArgsCount(L, 1);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			AndroidNativeAudio.resume(streamId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int resumeAll(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 0);
			AndroidNativeAudio.resumeAll();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setLoop(IntPtr L)
	{
		int result;
		try
		{
			// Both arguments are truncated toward zero by the int casts, so setLoop(id, 2.9)
			// passes 2 as loopCount.
			ToLua.CheckArgsCount(L, 2);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			int loopCount = (int)LuaDLL.luaL_checknumber(L, 2);
			AndroidNativeAudio.setLoop(streamId, loopCount);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setPriority(IntPtr L)
	{
		int result;
		try
		{
			// Same shape as setLoop: exactly two numbers, both cast to int.
			ToLua.CheckArgsCount(L, 2);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			int priority = (int)LuaDLL.luaL_checknumber(L, 2);
			AndroidNativeAudio.setPriority(streamId, priority);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setRate(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			// The rate is narrowed from the Lua double to float rather than to int, so a
			// fractional value such as 1.5 passes through.
			float rate = (float)LuaDLL.luaL_checknumber(L, 2);
			AndroidNativeAudio.setRate(streamId, rate);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int setVolume(IntPtr L)
	{
		int result;
		try
		{
			// Two arguments send -1 as rightVolume, the same value play uses when rightVolume is
			// omitted. Three arguments pass both volumes, and any other count is an error.
			int count = LuaDLL.lua_gettop(L);
			if (count == 2)
			{
				int streamID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				AndroidNativeAudio.setVolume(streamID, leftVolume, -1f);
				result = 0;
			}
			else if (count == 3)
			{
				int streamID = (int)LuaDLL.luaL_checknumber(L, 1);
				float leftVolume = (float)LuaDLL.luaL_checknumber(L, 2);
				float rightVolume = (float)LuaDLL.luaL_checknumber(L, 3);
				AndroidNativeAudio.setVolume(streamID, leftVolume, rightVolume);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: AndroidNativeAudio.setVolume");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int stop(IntPtr L)
	{
		int result;
		try
		{
			// One stream ID, checked and cast the same way as in pause and resume.
			ToLua.CheckArgsCount(L, 1);
			int streamId = (int)LuaDLL.luaL_checknumber(L, 1);
			AndroidNativeAudio.stop(streamId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int unload(IntPtr L)
	{
		int result;
		try
		{
			// Unlike the per-stream calls, this one takes a sound ID from load. It pushes the
			// boolean returned by AndroidNativeAudio.unload, so it reports one result.
			ToLua.CheckArgsCount(L, 1);
			int soundId = (int)LuaDLL.luaL_checknumber(L, 1);
			bool b = AndroidNativeAudio.unload(soundId);
			LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
