/*
 * Registers Base with Lua as a subclass of MonoBehaviour that adds only the == and tostring
 * metamethods. Its op_Equality compares two UnityEngine.Object values with Unity's == overload.
 */
using System;
using LuaInterface;
using UnityEngine;

public class BaseWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Base), typeof(MonoBehaviour), null);
		L.RegFunction("__eq", new LuaCSFunction(BaseWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// A value that is not a UnityEngine.Object fails this cast, and the catch reports it
			// as a Lua error.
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
