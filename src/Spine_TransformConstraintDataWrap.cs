/*
 * Exposes Spine's TransformConstraintData class to Lua scripts through ToLua. Register declares
 * the Lua class and maps each Lua-visible name to one of the static callbacks below. Each callback
 * reads its receiver from Lua stack slot 1 and any argument from slot 2. It then reads or writes
 * one property, pushes any result, and returns how many values it pushed. Any managed exception is
 * caught and passed to toluaL_exception, so failures reach Lua as errors instead of escaping into
 * native code.
 */
using System;
using LuaInterface;
using Spine;

/// <summary>
/// Holds only static callbacks and the Register entry point. Each TransformConstraintData instance
/// lives as a Lua userdata, and none of its state is kept here.
/// </summary>
public class Spine_TransformConstraintDataWrap
{
	/// <summary>
	/// Empty, because every member used by the binding is static.
	/// </summary>
	public Spine_TransformConstraintDataWrap()
	{
	}

	/// <summary>
	/// Must run against a LuaState before scripts touch Spine.TransformConstraintData, because
	/// every registration call has to sit between BeginClass and EndClass. Properties with a null
	/// setter (Name and Bones) are read-only from Lua; all others have both accessors.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Opens the class scope with object as its Lua-visible base type, so later RegFunction and
		// RegVar calls attach to this type.
		L.BeginClass(typeof(TransformConstraintData), typeof(object), null);
		// Registered as a callable method (obj:ToString()), separate from the __tostring
		// metamethod below.
		L.RegFunction("ToString", new LuaCSFunction(Spine_TransformConstraintDataWrap.ToString));
		// Lua scripts construct instances with Spine.TransformConstraintData.New(name), which
		// dispatches to the constructor callback.
		L.RegFunction("New", new LuaCSFunction(Spine_TransformConstraintDataWrap._CreateSpine_TransformConstraintData));
		// Uses ToLua's shared op_ToString so that Lua's tostring(obj) works on these userdata.
		L.RegFunction("__tostring", new LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Only a getter is registered, so Name cannot be assigned through this binding.
		L.RegVar("Name", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Name), null);
		L.RegVar("Order", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Order), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_Order));
		// Only a getter is registered, so the Bones property itself cannot be replaced from Lua.
		L.RegVar("Bones", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Bones), null);
		L.RegVar("Target", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Target), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_Target));
		L.RegVar("RotateMix", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_RotateMix), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_RotateMix));
		L.RegVar("TranslateMix", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_TranslateMix), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_TranslateMix));
		L.RegVar("ScaleMix", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_ScaleMix), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_ScaleMix));
		L.RegVar("ShearMix", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_ShearMix), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_ShearMix));
		L.RegVar("OffsetRotation", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetRotation), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetRotation));
		L.RegVar("OffsetX", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetX), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetX));
		L.RegVar("OffsetY", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetY), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetY));
		L.RegVar("OffsetScaleX", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetScaleX), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetScaleX));
		L.RegVar("OffsetScaleY", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetScaleY), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetScaleY));
		L.RegVar("OffsetShearY", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_OffsetShearY), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_OffsetShearY));
		L.RegVar("Relative", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Relative), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_Relative));
		L.RegVar("Local", new LuaCSFunction(Spine_TransformConstraintDataWrap.get_Local), new LuaCSFunction(Spine_TransformConstraintDataWrap.set_Local));
		// Closes the scope opened by BeginClass; registrations after this point would not belong
		// to this class.
		L.EndClass();
	}

	/// <summary>
	/// The attribute lets this static method be called back from native Lua code on ahead-of-time
	/// compiled runtimes.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateSpine_TransformConstraintData(IntPtr L)
	{
		int result;
		try
		{
			// Counts the arguments Lua passed. New("c") gives 1 and is accepted; New() or New("a",
			// "b") falls to the throw branch.
			int count = LuaDLL.lua_gettop(L);
			if (count == 1)
			{
				// Validates slot 1 as a string and raises a Lua error for other types.
				string name = ToLua.CheckString(L, 1);
				TransformConstraintData o = new TransformConstraintData(name);
				// Wraps the new object as userdata; returning 1 tells Lua that one value was left
				// on the stack.
				ToLua.PushObject(L, o);
				result = 1;
			}
			else
			{
				// The constructor has no other overload, so any other argument count is reported
				// as a Lua error.
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Spine.TransformConstraintData.New");
			}
		}
		catch (Exception e)
		{
			// Converts an exception thrown by the constructor or by the argument checks into a Lua
			// error, and returns what toluaL_exception yields.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ToString(IntPtr L)
	{
		int result;
		try
		{
			// Requires exactly the receiver. obj:ToString(extra) fails here before the object is
			// read.
			ToLua.CheckArgsCount(L, 1);
			// Unlike the property getters, this checks the type of slot 1 before casting.
			TransformConstraintData transformConstraintData = (TransformConstraintData)ToLua.CheckObject<TransformConstraintData>(L, 1);
			string s = transformConstraintData.ToString();
			LuaDLL.lua_pushstring(L, s);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// Every getter follows the same shape: fetch the receiver, read one property, push it, and
	/// return 1.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Name(IntPtr L)
	{
		// Declared outside the try block so the catch can hand the receiver, possibly still null,
		// to toluaL_exception for its error message.
		object obj = null;
		int result;
		try
		{
			// ToObject does no type check. A null receiver makes the property read on the next
			// lines throw, and the catch reports it as "attempt to index Name on a nil value". An
			// object of another type fails the cast and goes through the same catch.
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			string name = transformConstraintData.Name;
			LuaDLL.lua_pushstring(L, name);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Name on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Order(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Order is an int, so it is pushed as a Lua integer rather than a float.
			int order = transformConstraintData.Order;
			LuaDLL.lua_pushinteger(L, order);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Order on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Bones(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// The list is pushed as a userdata, so Lua indexes it through that type's own binding.
			ExposedList<BoneData> bones = transformConstraintData.Bones;
			ToLua.PushObject(L, bones);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Bones on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Target(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			BoneData target = transformConstraintData.Target;
			// The BoneData is pushed with PushObject like any other wrapped reference.
			ToLua.PushObject(L, target);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Target on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_RotateMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float rotateMix = transformConstraintData.RotateMix;
			// The float is widened to a double for Lua, so a stored 0.1f reads back in Lua as
			// 0.10000000149011612.
			LuaDLL.lua_pushnumber(L, rotateMix);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index RotateMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_TranslateMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float translateMix = transformConstraintData.TranslateMix;
			// Same widening as RotateMix: the Lua number is the exact double value of the stored
			// float.
			LuaDLL.lua_pushnumber(L, translateMix);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index TranslateMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_ScaleMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float scaleMix = transformConstraintData.ScaleMix;
			// Pushed as a Lua number after float-to-double widening.
			LuaDLL.lua_pushnumber(L, scaleMix);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ScaleMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_ShearMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float shearMix = transformConstraintData.ShearMix;
			// Pushed as a Lua number after float-to-double widening.
			LuaDLL.lua_pushnumber(L, shearMix);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ShearMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetRotation(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetRotation = transformConstraintData.OffsetRotation;
			// Pushed unchanged apart from float-to-double widening; no unit conversion happens in
			// this binding.
			LuaDLL.lua_pushnumber(L, offsetRotation);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetRotation on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetX(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetX = transformConstraintData.OffsetX;
			// Pushed as a Lua number, as are the other offset getters below.
			LuaDLL.lua_pushnumber(L, offsetX);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetX on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetY = transformConstraintData.OffsetY;
			LuaDLL.lua_pushnumber(L, offsetY);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetScaleX(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetScaleX = transformConstraintData.OffsetScaleX;
			LuaDLL.lua_pushnumber(L, offsetScaleX);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetScaleX on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetScaleY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetScaleY = transformConstraintData.OffsetScaleY;
			LuaDLL.lua_pushnumber(L, offsetScaleY);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetScaleY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_OffsetShearY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			float offsetShearY = transformConstraintData.OffsetShearY;
			LuaDLL.lua_pushnumber(L, offsetShearY);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetShearY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Relative(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			bool relative = transformConstraintData.Relative;
			// Relative maps directly to a Lua boolean.
			LuaDLL.lua_pushboolean(L, relative);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Relative on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_Local(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			bool local = transformConstraintData.Local;
			// Local maps directly to a Lua boolean, the same way as Relative.
			LuaDLL.lua_pushboolean(L, local);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Local on a nil value");
		}
		return result;
	}

	/// <summary>
	/// Every setter follows the same shape: receiver in slot 1, new value in slot 2, and it returns
	/// 0 because nothing is pushed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Order(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// luaL_checknumber yields a double, and the C# cast truncates toward zero, so
			// obj.Order = 2.9 stores 2 and -2.9 stores -2.
			int order = (int)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.Order = order;
			result = 0;
		}
		catch (Exception e)
		{
			// A null receiver triggers the same nil-index message as the getter, even though this
			// is an assignment.
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Order on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Target(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Validates slot 2 as a BoneData through CheckObject before it is assigned, so a wrong
			// type raises a Lua error and leaves Target unchanged.
			BoneData target = (BoneData)ToLua.CheckObject<BoneData>(L, 2);
			transformConstraintData.Target = target;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Target on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_RotateMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Narrows the Lua double to float. Assigning 0.1 stores 0.1f, which the getter returns
			// as 0.10000000149011612.
			float rotateMix = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.RotateMix = rotateMix;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index RotateMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_TranslateMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Same double-to-float narrowing as RotateMix. A non-number in slot 2 raises an error
			// before the property changes.
			float translateMix = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.TranslateMix = translateMix;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index TranslateMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_ScaleMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Narrowed to float; the property is set only after the argument check succeeds.
			float scaleMix = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.ScaleMix = scaleMix;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ScaleMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_ShearMix(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Narrowed to float; a failed check leaves ShearMix unchanged.
			float shearMix = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.ShearMix = shearMix;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index ShearMix on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetRotation(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing, with no range clamping in this binding.
			float offsetRotation = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetRotation = offsetRotation;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetRotation on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetX(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing, like every float setter here.
			float offsetX = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetX = offsetX;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetX on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing; a non-number in slot 2 raises an error
			// first.
			float offsetY = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetY = offsetY;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetScaleX(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing; the binding applies no range check of its
			// own.
			float offsetScaleX = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetScaleX = offsetScaleX;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetScaleX on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetScaleY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing; the value is assigned as given.
			float offsetScaleY = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetScaleY = offsetScaleY;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetScaleY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_OffsetShearY(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Stored after double-to-float narrowing; a failed argument check leaves the old
			// value.
			float offsetShearY = (float)LuaDLL.luaL_checknumber(L, 2);
			transformConstraintData.OffsetShearY = offsetShearY;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index OffsetShearY on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Relative(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Reads slot 2 through luaL_checkboolean before assigning, so the property changes
			// only if that read succeeds.
			bool relative = LuaDLL.luaL_checkboolean(L, 2);
			transformConstraintData.Relative = relative;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Relative on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_Local(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			TransformConstraintData transformConstraintData = (TransformConstraintData)obj;
			// Same boolean read as set_Relative. The flag is written only after the argument is
			// accepted.
			bool local = LuaDLL.luaL_checkboolean(L, 2);
			transformConstraintData.Local = local;
			result = 0;
		}
		catch (Exception e)
		{
			// The error text matches get_Local's, so messages do not show whether a read or a
			// write failed.
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index Local on a nil value");
		}
		return result;
	}
}
