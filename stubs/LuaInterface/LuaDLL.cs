// Stand-in for the Lua binding runtime (tolua-style), on Debian's Lua 5.1: the Lua C functions it
// uses, and the check helpers the generated wraps call. No Lua error is ever raised by longjmp out
// of managed code: luaL_throw and toluaL_exception leave an error value that the Lua side raises.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int LuaCSFunction(IntPtr luaState);

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}

	public static class LuaDLL
	{
		private const string LUA = "liblua5.1.so.0";
		internal const int LUA_REGISTRYINDEX = -10000;
		internal const int LUA_GLOBALSINDEX = -10002;
		internal const int LUA_TNIL = 0;
		internal const int LUA_TBOOLEAN = 1;
		internal const int LUA_TNUMBER = 3;
		internal const int LUA_TSTRING = 4;
		internal const int LUA_TTABLE = 5;
		internal const int LUA_TFUNCTION = 6;
		internal const int LUA_TUSERDATA = 7;
		private static readonly string[] typeNames = { "nil", "boolean", "userdata", "number", "string", "table", "function", "userdata", "thread" };

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr luaL_newstate();

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void luaL_openlibs(IntPtr L);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_close(IntPtr L);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_gettop(IntPtr L);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_settop(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushvalue(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_remove(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_type(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		public static extern double lua_tonumber(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_isnumber(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_toboolean(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr lua_tolstring(IntPtr L, int index, out UIntPtr len);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_touserdata(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_isuserdata(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_rawequal(IntPtr L, int index1, int index2);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushnil(IntPtr L);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushnumber(IntPtr L, double n);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushinteger")]
		private static extern void lua_pushinteger_native(IntPtr L, IntPtr n);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushboolean")]
		private static extern void lua_pushboolean_native(IntPtr L, int b);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		private static extern void lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern IntPtr lua_newuserdata(IntPtr L, UIntPtr size);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_createtable(IntPtr L, int narr, int nrec);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawget(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawset(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawgeti(IntPtr L, int index, int n);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void lua_rawseti(IntPtr L, int index, int n);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_getmetatable(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_setmetatable(IntPtr L, int index);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int luaL_loadbuffer(IntPtr L, byte[] buff, UIntPtr size, string name);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int luaL_ref(IntPtr L, int t);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern void luaL_unref(IntPtr L, int t, int r);

		[DllImport(LUA, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int lua_gc(IntPtr L, int what, int data);

		public static void lua_pushinteger(IntPtr L, long n)
		{
			lua_pushinteger_native(L, new IntPtr(n));
		}

		public static void lua_pushboolean(IntPtr L, bool b)
		{
			lua_pushboolean_native(L, b ? 1 : 0);
		}

		public static void lua_pushstring(IntPtr L, string s)
		{
			if (s == null)
			{
				lua_pushnil(L);
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			lua_pushlstring(L, bytes, (UIntPtr)bytes.Length);
		}

		internal static string lua_tostring(IntPtr L, int index)
		{
			UIntPtr len;
			IntPtr s = lua_tolstring(L, index, out len);
			if (s == IntPtr.Zero)
			{
				return null;
			}
			byte[] bytes = new byte[(int)len];
			Marshal.Copy(s, bytes, 0, bytes.Length);
			return Encoding.UTF8.GetString(bytes);
		}

		internal static string luaL_typename(IntPtr L, int index)
		{
			int t = lua_type(L, index);
			return t < 0 ? "no value" : typeNames[t];
		}

		public static double luaL_checknumber(IntPtr L, int stackPos)
		{
			// A value that is not a number throws LuaException here, while Lua's own
			// luaL_checknumber raises a Lua error whose message also names the function.
			if (lua_isnumber(L, stackPos) == 0)
			{
				throw new LuaException(string.Format("bad argument #{0} (number expected, got {1})", stackPos, luaL_typename(L, stackPos)));
			}
			return lua_tonumber(L, stackPos);
		}

		public static bool luaL_checkboolean(IntPtr L, int stackPos)
		{
			if (lua_type(L, stackPos) != LUA_TBOOLEAN)
			{
				throw new LuaException(string.Format("bad argument #{0} (boolean expected, got {1})", stackPos, luaL_typename(L, stackPos)));
			}
			return lua_toboolean(L, stackPos) != 0;
		}

		/// <summary>
		/// Leaves the error value and the message; the function's Lua side raises them as an error.
		/// </summary>
		public static int luaL_throw(IntPtr L, string message)
		{
			LuaState state = LuaState.Get(L);
			lua_rawgeti(L, LUA_REGISTRYINDEX, state.errorRef);
			lua_pushstring(L, message);
			return 2;
		}

		/// <summary>
		/// The exception's message, or msg when the object is null.
		/// </summary>
		public static int toluaL_exception(IntPtr L, Exception e, object o = null, string msg = null)
		{
			return luaL_throw(L, o == null && msg != null ? msg : e.Message);
		}
	}
}
