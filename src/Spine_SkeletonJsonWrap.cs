/*
 * Exposes Spine.SkeletonJson to Lua by registering a constructor, two reading methods, a string
 * conversion and a read/write Scale property under one class. Every callback reads its arguments
 * from the Lua stack, with the SkeletonJson instance in slot 1 for instance members. Each callback
 * returns how many results it pushed. Any .NET exception is caught and handed to toluaL_exception
 * rather than escaping into native Lua code.
 */
using System;
using LuaInterface;

public class Spine_SkeletonJsonWrap
{
	public static void Register(LuaState L)
	{
		// Register must run between BeginClass and EndClass so these entries attach to
		// SkeletonJson, with System.Object as its base.
		L.BeginClass(typeof(Spine.SkeletonJson), typeof(System.Object), null);
		L.RegFunction("ReadSkeletonData", new LuaCSFunction(ReadSkeletonData));
		L.RegFunction("ReadAnimation2", new LuaCSFunction(ReadAnimation2));
		L.RegFunction("New", new LuaCSFunction(_CreateSpine_SkeletonJson));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.RegVar("Scale", new LuaCSFunction(get_Scale), new LuaCSFunction(set_Scale));
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateSpine_SkeletonJson(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// A single AttachmentLoader is tested first. Otherwise every argument from slot 1
			// onward must be an Atlas, and they are collected into one params array, so three
			// atlases give an array of length 3.
			if (count == 1 && TypeChecker.CheckTypes<Spine.AttachmentLoader>(L, 1))
			{
				Spine.AttachmentLoader arg0 = (Spine.AttachmentLoader)ToLua.ToObject(L, 1);
				Spine.SkeletonJson obj = new Spine.SkeletonJson(arg0);
				ToLua.PushObject(L, obj);
				return 1;
			}
			else if (TypeChecker.CheckParamsType<Spine.Atlas>(L, 1, count - 0))
			{
				Spine.Atlas[] arg0 = ToLua.ToParamsObject<Spine.Atlas>(L, 1, count - 0);
				Spine.SkeletonJson obj = new Spine.SkeletonJson(arg0);
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Spine.SkeletonJson.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadSkeletonData(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Slot 1 is self, so exactly two slots means one argument. A TextReader is tried
			// before a string, and anything else raises the invalid-arguments error.
			if (count == 2 && TypeChecker.CheckTypes<System.IO.TextReader>(L, 2))
			{
				Spine.SkeletonJson obj = (Spine.SkeletonJson)ToLua.CheckObject<Spine.SkeletonJson>(L, 1);
				System.IO.TextReader arg0 = (System.IO.TextReader)ToLua.ToObject(L, 2);
				Spine.SkeletonData o = obj.ReadSkeletonData(arg0);
				ToLua.PushObject(L, o);
				return 1;
			}
			else if (count == 2 && TypeChecker.CheckTypes<string>(L, 2))
			{
				Spine.SkeletonJson obj = (Spine.SkeletonJson)ToLua.CheckObject<Spine.SkeletonJson>(L, 1);
				string arg0 = ToLua.ToString(L, 2);
				Spine.SkeletonData o = obj.ReadSkeletonData(arg0);
				ToLua.PushObject(L, o);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to method: Spine.SkeletonJson.ReadSkeletonData");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int ReadAnimation2(IntPtr L)
	{
		try
		{
			// The stack must hold exactly four values: self, the dictionary, the string and the
			// SkeletonData. The call returns no Lua results.
			ToLua.CheckArgsCount(L, 4);
			Spine.SkeletonJson obj = (Spine.SkeletonJson)ToLua.CheckObject<Spine.SkeletonJson>(L, 1);
			System.Collections.Generic.Dictionary<string, System.Object> arg0 = (System.Collections.Generic.Dictionary<string, System.Object>)ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.Dictionary<string, System.Object>));
			string arg1 = ToLua.CheckString(L, 3);
			Spine.SkeletonData arg2 = (Spine.SkeletonData)ToLua.CheckObject<Spine.SkeletonData>(L, 4);
			obj.ReadAnimation2(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_Scale(IntPtr L)
	{
		// o is declared outside the try so the catch can pass whatever slot 1 held to the error
		// report.
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Spine.SkeletonJson obj = (Spine.SkeletonJson)o;
			float ret = obj.Scale;
			LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Scale on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_Scale(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Spine.SkeletonJson obj = (Spine.SkeletonJson)o;
			// luaL_checknumber raises a Lua error for a non-number. The double it returns is
			// narrowed to float.
			float arg0 = (float)LuaDLL.luaL_checknumber(L, 2);
			obj.Scale = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o, "attempt to index Scale on a nil value");
		}
	}

}
