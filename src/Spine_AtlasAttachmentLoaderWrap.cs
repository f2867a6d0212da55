/*
 * Exposes Spine's AtlasAttachmentLoader to Lua through the ToLua binding layer. Register is given
 * a LuaState and defines a Lua class whose entries map to the static callbacks below. Each
 * callback reads its arguments from the Lua stack, checks their count and types, calls the
 * matching loader method, pushes the one result back and returns 1 as the number of Lua return
 * values. Exceptions thrown while checking or calling are caught and turned into Lua errors, so no
 * managed exception crosses into native Lua code.
 */
using System;
using LuaInterface;

public class Spine_AtlasAttachmentLoaderWrap
{
	public static void Register(LuaState L)
	{
		// Every RegFunction between BeginClass and EndClass attaches to this class, so new entries
		// must be added before EndClass.
		L.BeginClass(typeof(global::Spine.AtlasAttachmentLoader), typeof(System.Object), null);
		L.RegFunction("NewRegionAttachment", NewRegionAttachment);
		L.RegFunction("NewMeshAttachment", NewMeshAttachment);
		L.RegFunction("NewBoundingBoxAttachment", NewBoundingBoxAttachment);
		L.RegFunction("NewPathAttachment", NewPathAttachment);
		L.RegFunction("NewPointAttachment", NewPointAttachment);
		L.RegFunction("NewClippingAttachment", NewClippingAttachment);
		L.RegFunction("FindRegion", FindRegion);
		// Lua creates loaders by calling the class's New entry, which is routed to the constructor
		// wrapper rather than to a C# method named New.
		L.RegFunction("New", _CreateSpine_AtlasAttachmentLoader);
		// The __tostring metamethod lets Lua's tostring show the wrapped object's string form.
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a callback that native Lua code can invoke, which
	/// ahead-of-time compiled platforms require for delegates passed to native code.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int _CreateSpine_AtlasAttachmentLoader(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);

			// Every stack value from index 1 to the top must be an Atlas; they are gathered into
			// one array for the constructor's params argument, so New(a, b) passes two atlases.
			if (TypeChecker.CheckParamsType<global::Spine.Atlas>(L, 1, count))
			{
				global::Spine.Atlas[] arg0 = ToLua.ToParamsObject<global::Spine.Atlas>(L, 1, count);
				global::Spine.AtlasAttachmentLoader obj = new global::Spine.AtlasAttachmentLoader(arg0);
				ToLua.PushObject(L, obj);
				return 1;
			}
			// luaL_throw raises a Lua error that names the constructor; the returned int only
			// satisfies the callback signature.
			return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Spine.AtlasAttachmentLoader.New");
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewRegionAttachment(IntPtr L)
	{
		try
		{
			// Index 1 is the loader itself, as with loader:NewRegionAttachment(skin, name, path),
			// so four stack values means three real arguments.
			ToLua.CheckArgsCount(L, 4);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			string arg2 = ToLua.CheckString(L, 4);
			global::Spine.RegionAttachment o = obj.NewRegionAttachment(arg0, arg1, arg2);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			// toluaL_exception converts the caught exception into a Lua error, so the Lua caller
			// sees a script error instead of a crash.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewMeshAttachment(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 4);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			string arg2 = ToLua.CheckString(L, 4);
			global::Spine.MeshAttachment o = obj.NewMeshAttachment(arg0, arg1, arg2);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewBoundingBoxAttachment(IntPtr L)
	{
		try
		{
			// Bounding box, path, point and clipping attachments take only the skin and a name, so
			// these wrappers expect three stack values instead of four.
			ToLua.CheckArgsCount(L, 3);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			global::Spine.BoundingBoxAttachment o = obj.NewBoundingBoxAttachment(arg0, arg1);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewPathAttachment(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			global::Spine.PathAttachment o = obj.NewPathAttachment(arg0, arg1);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewPointAttachment(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			global::Spine.PointAttachment o = obj.NewPointAttachment(arg0, arg1);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int NewClippingAttachment(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			global::Spine.Skin arg0 = (global::Spine.Skin)ToLua.CheckObject<global::Spine.Skin>(L, 2);
			string arg1 = ToLua.CheckString(L, 3);
			global::Spine.ClippingAttachment o = obj.NewClippingAttachment(arg0, arg1);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int FindRegion(IntPtr L)
	{
		try
		{
			// FindRegion takes only the loader and a region name, as in loader:FindRegion(name).
			ToLua.CheckArgsCount(L, 2);
			global::Spine.AtlasAttachmentLoader obj = (global::Spine.AtlasAttachmentLoader)ToLua.CheckObject<global::Spine.AtlasAttachmentLoader>(L, 1);
			string arg0 = ToLua.CheckString(L, 2);
			global::Spine.AtlasRegion o = obj.FindRegion(arg0);
			ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
