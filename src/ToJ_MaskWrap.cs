/*
 * Exposes the ToJ Mask component to Lua through the ToLua binding. Register declares Mask as a Lua
 * class and binds method names, the == and tostring metamethods, and property names to the static
 * callbacks below. Each callback reads its arguments from the Lua stack, with the Mask itself at
 * index 1, and calls the matching Mask member. It then pushes any result and returns how many
 * values it pushed. C# exceptions are caught and turned into Lua errors rather than escaping into
 * native code.
 */
using System;
using LuaInterface;
using ToJ;
using UnityEngine;

public class ToJ_MaskWrap
{
	/// <summary>
	/// Must run on the LuaState before scripts touch Mask. BeginClass opens the class table and
	/// EndClass closes it, so every RegFunction and RegVar call has to stay between the two.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Passing MonoBehaviour as the base type lets Lua reach members registered for the base
		// class through a Mask.
		L.BeginClass(typeof(Mask), typeof(MonoBehaviour));
		L.RegFunction("SetMaskMappingAxisInMaterial", SetMaskMappingAxisInMaterial);
		L.RegFunction("SetMaskBoolValueInMaterial", SetMaskBoolValueInMaterial);
		L.RegFunction("SetMaskRendererActive", SetMaskRendererActive);
		L.RegFunction("ApplyMaskToChildren", ApplyMaskToChildren);
		L.RegFunction("DisableMaskToChildren", DisableMaskToChildren);
		// Makes Lua's == operator call op_Equality, which uses Unity's equality instead of
		// comparing the userdata directly.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Each RegVar pairs a getter and a setter for field-style access: for example,
		// mask.invertAxis = true in Lua calls set_invertAxis.
		L.RegVar("maskMappingWorldAxis", get_maskMappingWorldAxis, set_maskMappingWorldAxis);
		L.RegVar("invertAxis", get_invertAxis, set_invertAxis);
		L.RegVar("clampAlphaHorizontally", get_clampAlphaHorizontally, set_clampAlphaHorizontally);
		L.RegVar("clampAlphaVertically", get_clampAlphaVertically, set_clampAlphaVertically);
		L.RegVar("clampingBorder", get_clampingBorder, set_clampingBorder);
		L.RegVar("useMaskAlphaChannel", get_useMaskAlphaChannel, set_useMaskAlphaChannel);
		L.EndClass();
	}

	/// <summary>
	/// Called from Lua as mask:SetMaskMappingAxisInMaterial(axis, material). The colon call puts
	/// mask at index 1, so the expected count of 3 includes self, and the callback returns 0
	/// because nothing is pushed back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetMaskMappingAxisInMaterial(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			Mask mask = (Mask)ToLua.CheckObject<Mask>(L, 1);
			Mask.MappingAxis axis = (Mask.MappingAxis)ToLua.CheckObject(L, 2, typeof(Mask.MappingAxis));
			Material m = (Material)ToLua.CheckObject<Material>(L, 3);
			mask.SetMaskMappingAxisInMaterial(axis, m);
			return 0;
		}
		catch (Exception e)
		{
			// Converts the C# exception into a Lua error, so the calling script sees the failure
			// instead of getting a return value.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetMaskBoolValueInMaterial(IntPtr L)
	{
		try
		{
			// The four slots are self, the material property name, the bool value and the target
			// material. A non-boolean in slot 3 raises a Lua error through luaL_checkboolean.
			ToLua.CheckArgsCount(L, 4);
			Mask mask = (Mask)ToLua.CheckObject<Mask>(L, 1);
			string name = ToLua.CheckString(L, 2);
			bool value = LuaDLL.luaL_checkboolean(L, 3);
			Material m = (Material)ToLua.CheckObject<Material>(L, 4);
			mask.SetMaskBoolValueInMaterial(name, value, m);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetMaskRendererActive(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			Mask mask = (Mask)ToLua.CheckObject<Mask>(L, 1);
			bool isActive = LuaDLL.luaL_checkboolean(L, 2);
			mask.SetMaskRendererActive(isActive);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ApplyMaskToChildren(IntPtr L)
	{
		try
		{
			// Only self is accepted, so any extra argument fails the count check.
			ToLua.CheckArgsCount(L, 1);
			Mask mask = (Mask)ToLua.CheckObject<Mask>(L, 1);
			mask.ApplyMaskToChildren();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DisableMaskToChildren(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 1);
			Mask mask = (Mask)ToLua.CheckObject<Mask>(L, 1);
			mask.DisableMaskToChildren();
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
			// ToObject is used instead of CheckObject so either side may be nil. Unity's
			// overloaded == then reports a destroyed object as equal to nil, and a value that is
			// not a Unity object fails the cast and becomes a Lua error.
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object leftObj = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object rightObj = (UnityEngine.Object)ToLua.ToObject(L, 2);
			bool b = leftObj == rightObj;
			LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_maskMappingWorldAxis(IntPtr L)
	{
		// o is declared outside the try block so the catch can pass it to toluaL_exception along
		// with a message naming the field, for the case where the receiver is nil. A receiver that
		// is not a Mask fails the cast and also ends in the catch.
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			Mask.MappingAxis ret = obj.maskMappingWorldAxis;
			ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index maskMappingWorldAxis on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_invertAxis(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool ret = obj.invertAxis;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index invertAxis on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_clampAlphaHorizontally(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool ret = obj.clampAlphaHorizontally;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampAlphaHorizontally on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_clampAlphaVertically(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool ret = obj.clampAlphaVertically;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampAlphaVertically on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_clampingBorder(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			float ret = obj.clampingBorder;
			// The float is widened to a Lua number, so Lua sees the exact single-precision value:
			// for example, 0.1f reads back as roughly 0.100000001.
			LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampingBorder on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_useMaskAlphaChannel(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool ret = obj.useMaskAlphaChannel;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index useMaskAlphaChannel on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_maskMappingWorldAxis(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			// CheckObject validates the stack value against Mask.MappingAxis before the unboxing
			// cast assigns it.
			Mask.MappingAxis arg0 = (Mask.MappingAxis)ToLua.CheckObject(L, 2, typeof(Mask.MappingAxis));
			obj.maskMappingWorldAxis = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index maskMappingWorldAxis on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_invertAxis(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.invertAxis = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index invertAxis on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_clampAlphaHorizontally(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.clampAlphaHorizontally = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampAlphaHorizontally on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_clampAlphaVertically(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.clampAlphaVertically = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampAlphaVertically on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_clampingBorder(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			// luaL_checknumber returns a double, and the narrowing cast rounds it to the nearest
			// float: for example, 0.1 is stored as 0.1f.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			obj.clampingBorder = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index clampingBorder on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_useMaskAlphaChannel(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			Mask obj = (Mask)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.useMaskAlphaChannel = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index useMaskAlphaChannel on a nil value");
		}
	}
}
