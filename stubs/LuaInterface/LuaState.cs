// Stand-in for the Lua binding runtime (tolua-style), on Debian's Lua 5.1: a Lua state with the
// standard libraries, class registration with inheritance, and references to Lua functions and
// tables. The class machinery and the raising of the wraps' errors are Lua code (Boot below).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LuaInterface
{
	public class LuaState : IDisposable
	{
		private static readonly List<LuaState> states = new List<LuaState>();

		private const string Boot = @"
local ERR, GC, TOSTRING = ...
local rawget, rawset, error, tostring = rawget, rawset, error, tostring

local function pass(first, ...)
	if first == ERR then error((...), 2) end
	return first, ...
end

local function wrap(f)
	return function(...) return pass(f(...)) end
end

local function lookup(cls, key, obj)
	while cls do
		local v = rawget(cls, key)
		if v ~= nil then return v end
		local get = rawget(cls, '.get')[key]
		if get then return get(obj) end
		cls = rawget(cls, '.base')
	end
end

local function assign(cls, obj, key, value)
	while cls do
		local set = rawget(cls, '.set')[key]
		if set then return set(obj, value) end
		if rawget(cls, '.get')[key] then error('property ' .. tostring(key) .. ' is read-only', 2) end
		cls = rawget(cls, '.base')
	end
	error('field or property ' .. tostring(key) .. ' does not exist', 2)
end

local function class(T)
	if rawget(T, '.get') then return T end
	rawset(T, '.get', {})
	rawset(T, '.set', {})
	rawset(T, '__cs', true)
	rawset(T, '__gc', GC)
	rawset(T, '__tostring', TOSTRING)
	rawset(T, '__index', function(obj, key) return lookup(T, key, obj) end)
	rawset(T, '__newindex', function(obj, key, value) return assign(T, obj, key, value) end)
	return setmetatable(T, {
		__index = function(t, key) return lookup(T, key, t) end,
		__newindex = function(t, key, value) return assign(T, t, key, value) end })
end

return wrap, class
";

		internal readonly IntPtr L;
		internal bool closed;
		internal readonly int errorRef;
		private readonly int wrapRef;
		private readonly int classRef;
		internal readonly int objectMetaRef;
		internal readonly int eventMetaRef;
		internal readonly int uboxRef;
		internal readonly Translator translator = new Translator();
		internal readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
		internal readonly List<KeyValuePair<LuaFunction, Delegate>> delegates = new List<KeyValuePair<LuaFunction, Delegate>>();
		private readonly List<Delegate> keepAlive = new List<Delegate>();
		private readonly List<string> searchPaths = new List<string>();

		public LuaState()
		{
			L = LuaDLL.luaL_newstate();
			LuaDLL.luaL_openlibs(L);
			states.Add(this);
			LuaDLL.lua_pushstring(L, "__state");
			LuaDLL.lua_pushnumber(L, states.Count - 1);
			LuaDLL.lua_rawset(L, LuaDLL.LUA_REGISTRYINDEX);

			byte[] boot = Encoding.UTF8.GetBytes(Boot);
			LuaDLL.luaL_loadbuffer(L, boot, (UIntPtr)boot.Length, "=boot");
			LuaDLL.lua_createtable(L, 0, 0);
			LuaDLL.lua_pushvalue(L, -1);
			errorRef = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
			PushFunction(ToLua.Collect);
			PushFunction(ToLua.op_ToString);
			Check(LuaDLL.lua_pcall(L, 3, 2, 0));
			classRef = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
			wrapRef = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);

			LuaDLL.lua_createtable(L, 0, 0);
			LuaDLL.lua_createtable(L, 0, 0);
			SetField("__mode", () => LuaDLL.lua_pushstring(L, "v"));
			LuaDLL.lua_setmetatable(L, -2);
			uboxRef = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
			objectMetaRef = NewMetatable();
			eventMetaRef = NewMetatable();
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, eventMetaRef);
			SetField("__add", Wrapped(ToLua.EventAdd));
			SetField("__sub", Wrapped(ToLua.EventSub));
			LuaDLL.lua_settop(L, 0);
		}

		internal static LuaState Get(IntPtr L)
		{
			foreach (LuaState state in states)
			{
				if (state != null && state.L == L)
				{
					return state;
				}
			}
			LuaDLL.lua_pushstring(L, "__state");
			LuaDLL.lua_rawget(L, LuaDLL.LUA_REGISTRYINDEX);
			int id = (int)LuaDLL.lua_tonumber(L, -1);
			LuaDLL.lua_settop(L, -2);
			return states[id];
		}

		private int NewMetatable()
		{
			LuaDLL.lua_createtable(L, 0, 0);
			SetField("__cs", () => LuaDLL.lua_pushboolean(L, true));
			SetField("__gc", () => PushFunction(ToLua.Collect));
			SetField("__tostring", () => PushFunction(ToLua.op_ToString));
			return LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		/// <summary>
		/// Sets a field of the table on the top of the stack to the value the action pushes.
		/// </summary>
		private void SetField(string name, Action pushValue)
		{
			LuaDLL.lua_pushstring(L, name);
			pushValue();
			LuaDLL.lua_rawset(L, -3);
		}

		private void PushFunction(LuaCSFunction f)
		{
			LuaCSFunction guarded = L =>
			{
				try
				{
					return f(L);
				}
				catch (Exception e)
				{
					return LuaDLL.toluaL_exception(L, e);
				}
			};
			keepAlive.Add(guarded);
			LuaDLL.lua_pushcclosure(L, System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(guarded), 0);
		}

		/// <summary>
		/// The function as Lua sees it: the error value it leaves is raised as a Lua error.
		/// </summary>
		private Action Wrapped(LuaCSFunction f)
		{
			return () =>
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, wrapRef);
				PushFunction(f);
				LuaDLL.lua_pcall(L, 1, 1, 0);
			};
		}

		private void Check(int status)
		{
			if (status != 0)
			{
				string message = LuaDLL.lua_tostring(L, -1);
				LuaDLL.lua_settop(L, -2);
				throw new LuaException(message);
			}
		}

		/// <summary>
		/// Pushes the table at the dotted global path, making the missing ones.
		/// </summary>
		private void PushPath(string path)
		{
			LuaDLL.lua_pushvalue(L, LuaDLL.LUA_GLOBALSINDEX);
			foreach (string part in path.Split('.'))
			{
				LuaDLL.lua_pushstring(L, part);
				LuaDLL.lua_rawget(L, -2);
				if (LuaDLL.lua_type(L, -1) != LuaDLL.LUA_TTABLE)
				{
					LuaDLL.lua_settop(L, -2);
					LuaDLL.lua_createtable(L, 0, 0);
					LuaDLL.lua_pushstring(L, part);
					LuaDLL.lua_pushvalue(L, -2);
					LuaDLL.lua_rawset(L, -4);
				}
				LuaDLL.lua_remove(L, -2);
			}
		}

		/// <summary>
		/// Pushes the class table of the type, made at the global path of its full name.
		/// </summary>
		private void PushClass(Type type)
		{
			int reference;
			if (classes.TryGetValue(type, out reference))
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, reference);
				return;
			}
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, classRef);
			PushPath(type.FullName.Replace('+', '.'));
			LuaDLL.lua_pcall(L, 1, 1, 0);
			LuaDLL.lua_pushvalue(L, -1);
			classes[type] = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		/// <summary>
		/// The name argument is ignored in this stub: the class table always sits at the global
		/// path of the type's full name, with '+' turned to '.', where tolua registers the class
		/// under the given name when one is passed.
		/// </summary>
		public void BeginClass(Type type, Type baseType, string name = null)
		{
			PushClass(type);
			if (baseType != null && baseType != typeof(object))
			{
				SetField(".base", () => PushClass(baseType));
			}
		}

		public void EndClass()
		{
			LuaDLL.lua_settop(L, -2);
		}

		public void BeginEnum(Type type)
		{
			BeginClass(type, null);
		}

		public void EndEnum()
		{
			EndClass();
		}

		public void BeginStaticLibs(string name)
		{
			PushPath(name);
		}

		public void EndStaticLibs()
		{
			EndClass();
		}

		public void RegFunction(string name, LuaCSFunction func)
		{
			SetField(name, Wrapped(func));
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			SetAccessor(".get", name, get);
			SetAccessor(".set", name, set);
		}

		private void SetAccessor(string table, string name, LuaCSFunction func)
		{
			if (func != null)
			{
				LuaDLL.lua_pushstring(L, table);
				LuaDLL.lua_rawget(L, -2);
				SetField(name, Wrapped(func));
				LuaDLL.lua_settop(L, -2);
			}
		}

		/// <summary>
		/// A folder that require and DoFile look in, after the ones added before it.
		/// </summary>
		public void AddSearchPath(string path)
		{
			searchPaths.Add(path.TrimEnd('/') + "/");
			StringBuilder packagePath = new StringBuilder();
			foreach (string dir in searchPaths)
			{
				packagePath.Append(dir).Append("?.lua;");
			}
			LuaDLL.lua_pushvalue(L, LuaDLL.LUA_GLOBALSINDEX);
			LuaDLL.lua_pushstring(L, "package");
			LuaDLL.lua_rawget(L, -2);
			SetField("path", () => LuaDLL.lua_pushstring(L, packagePath.ToString()));
			LuaDLL.lua_settop(L, -3);
		}

		public void DoFile(string fileName)
		{
			string name = fileName.EndsWith(".lua") ? fileName : fileName + ".lua";
			string path = searchPaths.Find(dir => File.Exists(dir + name));
			if (path == null)
			{
				throw new LuaException("cannot open " + name);
			}
			byte[] code = File.ReadAllBytes(path + name);
			int top = LuaDLL.lua_gettop(L);
			Check(LuaDLL.luaL_loadbuffer(L, code, (UIntPtr)code.Length, "@" + path + name));
			Check(LuaDLL.lua_pcall(L, 0, 0, 0));
			LuaDLL.lua_settop(L, top);
		}

		/// <summary>
		/// The function at the dotted global path; null when there is none.
		/// </summary>
		public LuaFunction GetFunction(string name)
		{
			int top = LuaDLL.lua_gettop(L);
			LuaDLL.lua_pushvalue(L, LuaDLL.LUA_GLOBALSINDEX);
			foreach (string part in name.Split('.'))
			{
				if (LuaDLL.lua_type(L, -1) != LuaDLL.LUA_TTABLE)
				{
					LuaDLL.lua_settop(L, top);
					return null;
				}
				LuaDLL.lua_pushstring(L, part);
				LuaDLL.lua_rawget(L, -2);
			}
			LuaFunction func = LuaDLL.lua_type(L, -1) == LuaDLL.LUA_TFUNCTION ? new LuaFunction(L, this, -1) : null;
			LuaDLL.lua_settop(L, top);
			return func;
		}

		/// <summary>
		/// Takes no options in this stub and always runs a full collection (option 2 is
		/// LUA_GCCOLLECT in Lua 5.1), where tolua's LuaGC takes the option and its data and returns
		/// the call's result.
		/// </summary>
		public void LuaGC()
		{
			LuaDLL.lua_gc(L, 2, 0);
		}

		public void Dispose()
		{
			int id = states.IndexOf(this);
			if (id >= 0)
			{
				LuaDLL.lua_close(L);
				states[id] = null;
				closed = true;
			}
		}

		/// <summary>
		/// Calls the function on the top of the stack under pcall, with its arguments, and gives
		/// back its results.
		/// </summary>
		internal object[] PCall(int reference, object[] args)
		{
			int top = LuaDLL.lua_gettop(L);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, reference);
			foreach (object arg in args)
			{
				ToLua.Push(L, arg);
			}
			try
			{
				Check(LuaDLL.lua_pcall(L, args.Length, -1, 0));
				object[] results = new object[LuaDLL.lua_gettop(L) - top];
				for (int i = 0; i < results.Length; i++)
				{
					results[i] = ToLua.ToObject(L, top + 1 + i);
				}
				return results;
			}
			finally
			{
				LuaDLL.lua_settop(L, top);
			}
		}
	}

	/// <summary>
	/// A reference to a Lua value, kept in the registry.
	/// </summary>
	public class LuaBaseRef : IDisposable
	{
		internal readonly LuaState state;
		internal int reference;

		internal LuaBaseRef(IntPtr L, LuaState state, int index)
		{
			this.state = state;
			LuaDLL.lua_pushvalue(L, index);
			reference = LuaDLL.luaL_ref(L, LuaDLL.LUA_REGISTRYINDEX);
		}

		public void Dispose()
		{
			if (reference > 0 && !state.closed)
			{
				LuaDLL.luaL_unref(state.L, LuaDLL.LUA_REGISTRYINDEX, reference);
				reference = 0;
			}
		}
	}

	public class LuaFunction : LuaBaseRef
	{
		internal LuaFunction(IntPtr L, LuaState state, int index) : base(L, state, index)
		{
		}

		/// <summary>
		/// Runs under pcall; a Lua error becomes a LuaException with its message.
		/// </summary>
		public object[] Call(params object[] args)
		{
			if (reference <= 0 || state.closed)
			{
				throw new LuaException("LuaFunction has been disposed");
			}
			return state.PCall(reference, args ?? new object[] { null });
		}

		/// <summary>
		/// An empty body in this stub, since Call already runs the function and restores the stack;
		/// in tolua, EndPCall ends a call begun with BeginPCall and drops its results from the
		/// stack.
		/// </summary>
		public void EndPCall()
		{
		}
	}

	public class LuaTable : LuaBaseRef
	{
		internal LuaTable(IntPtr L, LuaState state, int index) : base(L, state, index)
		{
		}
	}
}
