/*
 * Exposes Unity's AnimationBlendMode enum to Lua as read-only named values plus an IntToEnum
 * converter. It also installs type-check and push hooks that ToLua's generic marshalling uses for
 * this enum.
 */
using System;
using LuaInterface;
using UnityEngine;

public class UnityEngine_AnimationBlendModeWrap
{
	public static void Register(LuaState L)
	{
		L.BeginEnum(typeof(AnimationBlendMode));
		L.RegVar("Blend", get_Blend, null);
		L.RegVar("Additive", get_Additive, null);
		L.RegFunction("IntToEnum", IntToEnum);
		L.EndEnum();
		// These hooks are what TypeTraits and StackTraits callers invoke to check and push
		// AnimationBlendMode.
		TypeTraits<AnimationBlendMode>.Check = CheckType;
		StackTraits<AnimationBlendMode>.Push = Push;
	}

	private static void Push(IntPtr L, AnimationBlendMode arg)
	{
		ToLua.Push(L, arg);
	}

	private static bool CheckType(IntPtr L, int pos)
	{
		return TypeChecker.CheckEnumType(typeof(AnimationBlendMode), L, pos);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Blend(IntPtr L)
	{
		ToLua.Push(L, AnimationBlendMode.Blend);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Additive(IntPtr L)
	{
		ToLua.Push(L, AnimationBlendMode.Additive);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L)
	{
		// lua_tonumber yields 0 for non-numeric input and the int cast truncates, so 1.9 becomes
		// 1. There is no range check, so any integer becomes an enum value.
		int arg = (int)LuaDLL.lua_tonumber(L, 1);
		AnimationBlendMode o = (AnimationBlendMode)arg;
		ToLua.Push(L, o);
		return 1;
	}
}
