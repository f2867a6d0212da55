/*
 * Exposes the HistoryWebView component to Lua through ToLua, in the same shape as H5WebViewWrap
 * but without callback setters, an event or a delegate constructor. Register fills the class table
 * between BeginClass and EndClass and maps each Lua name to a static function. Each function reads
 * self from stack slot 1, reads and type-checks its arguments, calls the component, and returns
 * the number of values pushed. The Url, status and btnRect properties have getter and setter pairs
 * that read self without a type check and report failures with a nil-index message. Each function
 * converts exceptions into Lua errors.
 */
using System;
using LuaInterface;

public class HistoryWebViewWrap
{
	/// <summary>
	/// Each name string is what Lua scripts index on a HistoryWebView, so changing one here changes
	/// the script-facing API.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(HistoryWebView), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("CallFromJS", CallFromJS);
		L.RegFunction("CallOnError", CallOnError);
		L.RegFunction("CallOnStarted", CallOnStarted);
		L.RegFunction("CallOnLoaded", CallOnLoaded);
		L.RegFunction("SetBtnRect", SetBtnRect);
		L.RegFunction("OpenUrl", OpenUrl);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("Url", get_Url, set_Url);
		L.RegVar("status", get_status, set_status);
		L.RegVar("btnRect", get_btnRect, set_btnRect);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CallFromJS(IntPtr L)
	{
		try
		{
			// Two slots counting self, so calls use the colon form view:CallFromJS(msg). The
			// message must be a string or CheckString throws. The three Call functions below
			// follow the same pattern.
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			historyWebView.CallFromJS(msg);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CallOnError(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			historyWebView.CallOnError(msg);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CallOnStarted(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			historyWebView.CallOnStarted(msg);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CallOnLoaded(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			historyWebView.CallOnLoaded(msg);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetBtnRect(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			// StackTraits<Rect>.Check converts slot 2 to a Rect, or throws when it cannot.
			UnityEngine.Rect rect = StackTraits<UnityEngine.Rect>.Check(L, 2);
			historyWebView.SetBtnRect(rect);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OpenUrl(IntPtr L)
	{
		try
		{
			// Unlike H5WebView's OpenUrl, this takes only self and url, so two slots.
			ToLua.CheckArgsCount(L, 2);
			HistoryWebView historyWebView = (HistoryWebView)ToLua.CheckObject<HistoryWebView>(L, 1);
			string url = ToLua.CheckString(L, 2);
			historyWebView.OpenUrl(url);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == treats destroyed objects as null, so two destroyed or missing
			// components compare equal.
			bool value = lhs == rhs;
			LuaDLL.lua_pushboolean(L, value);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Url(IntPtr L)
	{
		// o lives outside the try so the catch can hand it to toluaL_exception with the property's
		// nil-index message.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			string url = historyWebView.Url;
			LuaDLL.lua_pushstring(L, url);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Url on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_status(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			UnityEngine.GUIText status = historyWebView.status;
			// PushSealed is the ToLua push used for sealed types such as GUIText.
			ToLua.PushSealed(L, status);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index status on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_btnRect(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			// Rect is a value type, so Lua receives a copy. Edits made in Lua reach the component
			// only through set_btnRect or SetBtnRect.
			UnityEngine.Rect btnRect = historyWebView.btnRect;
			ToLua.PushValue(L, btnRect);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index btnRect on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Url(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			string url = ToLua.CheckString(L, 2);
			historyWebView.Url = url;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Url on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_status(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			// Unlike self, the new status value is checked against GUIText, so a wrong type throws
			// before the field is assigned.
			UnityEngine.GUIText status = (UnityEngine.GUIText)ToLua.CheckObject(L, 2, typeof(UnityEngine.GUIText));
			historyWebView.status = status;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index status on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_btnRect(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			HistoryWebView historyWebView = (HistoryWebView)o;
			UnityEngine.Rect btnRect = StackTraits<UnityEngine.Rect>.Check(L, 2);
			// The whole Rect is replaced at once, because there is no accessor for a single field.
			historyWebView.btnRect = btnRect;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index btnRect on a nil value");
		}
	}
}
