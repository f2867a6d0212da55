/*
 * Binds the AppView class to Lua as a subclass of View, so scripts holding an AppView can call its
 * list-clearing, message and update methods and compare two instances with ==. Each method
 * callback expects the AppView itself in stack slot 1, which Lua supplies when a method is called
 * with colon syntax. It forwards the remaining argument unchanged. Only the equality callback
 * pushes a result, so the method callbacks return 0.
 */
using System;
using LuaInterface;
using UnityEngine;

public class AppViewWrap
{
	public static void Register(LuaState L)
	{
		// Passing View as the base type links this class to View's binding in Lua, so members
		// registered for View are reachable from an AppView.
		L.BeginClass(typeof(AppView), typeof(View), null);
		L.RegFunction("ClearList", new LuaCSFunction(AppViewWrap.ClearList));
		L.RegFunction("ClearH5List", new LuaCSFunction(AppViewWrap.ClearH5List));
		L.RegFunction("OnMessage", new LuaCSFunction(AppViewWrap.OnMessage));
		L.RegFunction("UpdateMessage", new LuaCSFunction(AppViewWrap.UpdateMessage));
		L.RegFunction("UpdateExtract", new LuaCSFunction(AppViewWrap.UpdateExtract));
		L.RegFunction("UpdateDownload", new LuaCSFunction(AppViewWrap.UpdateDownload));
		L.RegFunction("UpdateProgress", new LuaCSFunction(AppViewWrap.UpdateProgress));
		// __eq and __tostring are Lua metamethods: == between two AppView values runs op_Equality,
		// and tostring uses the shared ToLua.op_ToString.
		L.RegFunction("__eq", new LuaCSFunction(AppViewWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ClearList(IntPtr L)
	{
		int result;
		try
		{
			// The count of 1 includes the AppView itself, so ClearList takes no further arguments.
			// If slot 1 is not an AppView, CheckObject fails and the catch turns that into a Lua
			// error.
			ToLua.CheckArgsCount(L, 1);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			appView.ClearList();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ClearH5List(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			string code = ToLua.CheckString(L, 2);
			appView.ClearH5List(code);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OnMessage(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			// The second argument is checked as an IMessage object, unlike the Update methods,
			// which take a plain string.
			IMessage message = (IMessage)ToLua.CheckObject<IMessage>(L, 2);
			appView.OnMessage(message);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateMessage(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			// The string is handed to AppView as it is, with no parsing in this callback.
			string json = ToLua.CheckString(L, 2);
			appView.UpdateMessage(json);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateExtract(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			// UpdateExtract, UpdateDownload and UpdateProgress follow this same two-argument
			// pattern: the AppView, then one string.
			string json = ToLua.CheckString(L, 2);
			appView.UpdateExtract(json);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateDownload(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			string json = ToLua.CheckString(L, 2);
			appView.UpdateDownload(json);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateProgress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AppView appView = (AppView)ToLua.CheckObject<AppView>(L, 1);
			string json = ToLua.CheckString(L, 2);
			appView.UpdateProgress(json);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// ToObject plus a cast, rather than CheckObject, means a value that is not a
			// UnityEngine.Object fails with an InvalidCastException caught below. The comparison
			// uses UnityEngine.Object's == overload rather than plain reference equality.
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			bool b = lhs == rhs;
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
