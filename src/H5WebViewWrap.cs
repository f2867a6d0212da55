/*
 * Exposes the H5WebView component to Lua through ToLua. Register builds a Lua class table, derived
 * from MonoBehaviour's, that maps methods, properties, metamethods and one delegate constructor to
 * the static functions below. Each bound function receives the raw Lua state, reads self from
 * stack slot 1 and its arguments from the slots after it, calls the matching H5WebView member, and
 * returns how many values it pushed. Exceptions become Lua errors instead of escaping into native
 * code. The OnPageFinished event is reached only through an EventObject passed from its getter to
 * its setter, and its handlers can be built with the PageFinishedDelegate constructor.
 */
using System;
using LuaInterface;

public class H5WebViewWrap
{
	/// <summary>
	/// Every registration must sit between BeginClass and EndClass so it lands on the H5WebView
	/// class table. The name strings are what Lua scripts index, so renaming one changes the
	/// script-facing API.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(H5WebView), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("SetLoadedCallBack", SetLoadedCallBack);
		L.RegFunction("SetErrorCallBack", SetErrorCallBack);
		L.RegFunction("SetJSCallBack", SetJSCallBack);
		L.RegFunction("SetStartCallBack", SetStartCallBack);
		L.RegFunction("SetOnPageFinished", SetOnPageFinished);
		L.RegFunction("CallFromJS", CallFromJS);
		L.RegFunction("CallOnError", CallOnError);
		L.RegFunction("CallOnStarted", CallOnStarted);
		L.RegFunction("CallOnLoaded", CallOnLoaded);
		L.RegFunction("SetBtnRect", SetBtnRect);
		L.RegFunction("OpenUrl", OpenUrl);
		// __eq and __tostring are metamethods: Lua runs them for == and tostring() instead of
		// scripts calling them by name.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("Url", get_Url, set_Url);
		L.RegVar("btnRect", get_btnRect, set_btnRect);
		L.RegVar("OnPageFinished", get_OnPageFinished, set_OnPageFinished);
		// Registered as a plain function that builds delegates, not as an instance method.
		L.RegFunction("PageFinishedDelegate", H5WebView_PageFinishedDelegate);
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the static method as a native callback target, which ahead-of-time
	/// compiled platforms need when the method is handed to the Lua runtime.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetLoadedCallBack(IntPtr L)
	{
		try
		{
			// The count includes self, so Lua must use the colon form view:SetLoadedCallBack(fn),
			// which fills two slots. A missing or extra argument, a non-H5WebView in slot 1 or a
			// non-function in slot 2 throws, and the catch turns that into a Lua error.
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			LuaFunction func = ToLua.CheckLuaFunction(L, 2);
			h5WebView.SetLoadedCallBack(func);
			// Returning 0 tells Lua that no results were pushed.
			return 0;
		}
		catch (Exception e)
		{
			// Converts the caught exception into a Lua error for the calling script.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetErrorCallBack(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			LuaFunction func = ToLua.CheckLuaFunction(L, 2);
			h5WebView.SetErrorCallBack(func);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetJSCallBack(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			LuaFunction func = ToLua.CheckLuaFunction(L, 2);
			h5WebView.SetJSCallBack(func);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetStartCallBack(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			LuaFunction func = ToLua.CheckLuaFunction(L, 2);
			h5WebView.SetStartCallBack(func);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetOnPageFinished(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			// CheckDelegate turns slot 2 into a PageFinishedDelegate, so SetOnPageFinished
			// receives a C# delegate rather than a LuaFunction like the other callback setters.
			H5WebView.PageFinishedDelegate del = (H5WebView.PageFinishedDelegate)ToLua.CheckDelegate<H5WebView.PageFinishedDelegate>(L, 2);
			h5WebView.SetOnPageFinished(del);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CallFromJS(IntPtr L)
	{
		try
		{
			// The same two-slot shape as the callback setters, except that slot 2 must be a
			// string. CallOnError, CallOnStarted and CallOnLoaded follow this pattern.
			ToLua.CheckArgsCount(L, 2);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			h5WebView.CallFromJS(msg);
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
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			h5WebView.CallOnError(msg);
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
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			h5WebView.CallOnStarted(msg);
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
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			string msg = ToLua.CheckString(L, 2);
			h5WebView.CallOnLoaded(msg);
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
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			UnityEngine.Rect rect = StackTraits<UnityEngine.Rect>.Check(L, 2);
			h5WebView.SetBtnRect(rect);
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
			// Three slots in order, self, gameCode and url, as in view:OpenUrl(code, url). Both
			// arguments must be strings.
			ToLua.CheckArgsCount(L, 3);
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject<H5WebView>(L, 1);
			string gameCode = ToLua.CheckString(L, 2);
			string url = ToLua.CheckString(L, 3);
			h5WebView.OpenUrl(gameCode, url);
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
			// ToObject does no type check, so a value that is not a UnityEngine.Object makes the
			// cast throw, and the catch reports it.
			UnityEngine.Object lhs = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, which treats destroyed objects as null. Two
			// destroyed or missing components therefore compare equal.
			bool value = lhs == rhs;
			LuaDLL.lua_pushboolean(L, value);
			// One boolean was pushed, so 1 is returned.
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
		// o is declared outside the try so the catch can pass it, together with the nil-index
		// message, to toluaL_exception.
		object o = null;
		try
		{
			// Property accessors read self with the unchecked ToObject and a plain cast, unlike
			// the methods' CheckObject. A nil self casts to null and throws on the member access
			// that follows.
			o = ToLua.ToObject(L, 1);
			H5WebView h5WebView = (H5WebView)o;
			string url = h5WebView.Url;
			LuaDLL.lua_pushstring(L, url);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Url on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_btnRect(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			H5WebView h5WebView = (H5WebView)o;
			// Rect is a struct, so Lua receives a copy. Changing its fields in Lua does not affect
			// the component until the value is written back through btnRect or SetBtnRect.
			UnityEngine.Rect btnRect = h5WebView.btnRect;
			ToLua.PushValue(L, btnRect);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index btnRect on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OnPageFinished(IntPtr L)
	{
		// Ignores the instance and pushes a fresh EventObject of the delegate type. It does not
		// expose the attached handlers. It only supplies the value that the += / -= form passes to
		// set_OnPageFinished.
		ToLua.Push(L, new EventObject(typeof(H5WebView.PageFinishedDelegate)));
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Url(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			H5WebView h5WebView = (H5WebView)o;
			string url = ToLua.CheckString(L, 2);
			h5WebView.Url = url;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Url on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_btnRect(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			H5WebView h5WebView = (H5WebView)o;
			UnityEngine.Rect btnRect = StackTraits<UnityEngine.Rect>.Check(L, 2);
			h5WebView.btnRect = btnRect;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index btnRect on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OnPageFinished(IntPtr L)
	{
		try
		{
			// Unlike the other setters, this one type-checks self.
			H5WebView h5WebView = (H5WebView)ToLua.CheckObject(L, 1, typeof(H5WebView));
			EventObject arg = null;
			// Only userdata passes this test. A plain assignment of a function or nil takes the
			// else branch and raises the error.
			if (LuaDLL.lua_isuserdata(L, 2) != 0)
			{
				arg = (EventObject)ToLua.ToObject(L, 2);
			}
			else
			{
				return LuaDLL.luaL_throw(L, "The event 'H5WebView.OnPageFinished' can only appear on the left hand side of += or -= when used outside of the type 'H5WebView'");
			}
			// Add subscribes arg.func and Sub unsubscribes it. An EventObject with any other op
			// changes nothing and still returns 0.
			if (arg.op == EventOp.Add)
			{
				H5WebView.PageFinishedDelegate value = (H5WebView.PageFinishedDelegate)arg.func;
				h5WebView.OnPageFinished += value;
			}
			else if (arg.op == EventOp.Sub)
			{
				H5WebView.PageFinishedDelegate value = (H5WebView.PageFinishedDelegate)arg.func;
				h5WebView.OnPageFinished -= value;
			}
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int H5WebView_PageFinishedDelegate(IntPtr L)
	{
		try
		{
			// The argument count picks the form: one slot means a bare function, and more than one
			// means a function plus a table that the delegate carries as its self.
			int count = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (count == 1)
			{
				Delegate d = DelegateTraits<H5WebView.PageFinishedDelegate>.Create(func);
				ToLua.Push(L, d);
			}
			else
			{
				// Any count above 1 takes this branch, so slot 2 must be a table or the check
				// throws.
				LuaTable objSelf = ToLua.CheckLuaTable(L, 2);
				Delegate d = DelegateTraits<H5WebView.PageFinishedDelegate>.Create(func, objSelf);
				ToLua.Push(L, d);
			}
			// Both branches push exactly one delegate.
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
