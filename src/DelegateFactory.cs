/*
 * Registers factories that turn a Lua function into a typed C# delegate, so Lua callbacks can be
 * passed to C# code. Init only calls Register, and each factory returns a lambda that forwards its
 * argument to the Lua function.
 */
using System;
using LuaInterface;
using Spine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LuaFramework;

public partial class DelegateFactory
{
	public static void Init()
	{
		Register();
	}

	/// <summary>
	/// Tells the runtime how to make each delegate type scripts may pass from a Lua function.
	/// </summary>
	public static void Register()
	{
		DelegateTraits<Action<int>>.Init(System_Action_int);
		DelegateTraits<H5WebView.PageFinishedDelegate>.Init(H5WebView_PageFinishedDelegate);
	}

	public static Action<int> System_Action_int(LuaFunction func, LuaTable self, bool flag)
	{
		// A missing Lua function gives a null delegate, not a wrapper that does nothing.
		if (func == null)
		{
			return null;
		}
		// When flag is set, self goes in as the first argument, as in a Lua method call.
		if (!flag)
		{
			return param0 => func.Call(param0);
		}
		return param0 => func.Call(self, param0);
	}

	/// <summary>
	/// Follows the same null and self rules as System_Action_int.
	/// </summary>
	public static H5WebView.PageFinishedDelegate H5WebView_PageFinishedDelegate(LuaFunction func, LuaTable self, bool flag)
	{
		if (func == null)
		{
			return null;
		}
		if (!flag)
		{
			return param0 => func.Call(param0);
		}
		return param0 => func.Call(self, param0);
	}
}
