// Stand-in for the Lua binding runtime (tolua-style), on Debian's Lua 5.1: values across the
// boundary. A C# object goes to Lua as a userdata holding its index in the state's object list,
// with the class table of its type (or nearest registered base) as metatable.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LuaInterface
{
	/// <summary>
	/// The C# objects Lua holds; an object already held keeps its index.
	/// </summary>
	internal class Translator : IEqualityComparer<object>
	{
		private readonly List<object> objects = new List<object>();
		private readonly Stack<int> free = new Stack<int>();
		private readonly Dictionary<object, int> indices;

		public Translator()
		{
			indices = new Dictionary<object, int>(this);
		}

		public bool TryGet(object o, out int index)
		{
			return indices.TryGetValue(o, out index);
		}

		public int Add(object o)
		{
			int index = free.Count > 0 ? free.Pop() : objects.Count;
			if (index == objects.Count)
			{
				objects.Add(o);
			}
			objects[index] = o;
			indices[o] = index;
			return index;
		}

		public object Get(int index)
		{
			return objects[index];
		}

		public void Remove(int index)
		{
			indices.Remove(objects[index]);
			objects[index] = null;
			free.Push(index);
		}

		bool IEqualityComparer<object>.Equals(object a, object b)
		{
			return a.GetType().IsValueType ? a.Equals(b) : ReferenceEquals(a, b);
		}

		int IEqualityComparer<object>.GetHashCode(object o)
		{
			return o.GetType().IsValueType ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
		}
	}

	public enum EventOp
	{
		None,
		Add,
		Sub
	}

	/// <summary>
	/// An event read from Lua; e + f and e - f give one that adds or removes the delegate made from f.
	/// </summary>
	public class EventObject
	{
		public EventOp op = EventOp.None;
		public Delegate func;
		public readonly Type type;

		public EventObject(Type type)
		{
			this.type = type;
		}
	}

	public static class ToLua
	{
		internal static readonly Dictionary<Type, Func<LuaFunction, LuaTable, Delegate>> creators = new Dictionary<Type, Func<LuaFunction, LuaTable, Delegate>>();

		public static void Push(IntPtr L, object o)
		{
			if (o == null)
			{
				LuaDLL.lua_pushnil(L);
			}
			else if (o is string)
			{
				LuaDLL.lua_pushstring(L, (string)o);
			}
			else if (o is bool)
			{
				LuaDLL.lua_pushboolean(L, (bool)o);
			}
			else if (o is LuaBaseRef)
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, ((LuaBaseRef)o).reference);
			}
			else if (o.GetType().IsPrimitive && !(o is char) && !(o is IntPtr))
			{
				LuaDLL.lua_pushnumber(L, Convert.ToDouble(o));
			}
			else
			{
				PushUserdata(L, o);
			}
		}

		private static void PushUserdata(IntPtr L, object o)
		{
			LuaState state = LuaState.Get(L);
			int index;
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, state.uboxRef);
			if (state.translator.TryGet(o, out index))
			{
				LuaDLL.lua_rawgeti(L, -1, index);
				if (LuaDLL.lua_type(L, -1) != LuaDLL.LUA_TNIL)
				{
					LuaDLL.lua_remove(L, -2);
					return;
				}
				LuaDLL.lua_settop(L, -2);
			}
			else
			{
				index = state.translator.Add(o);
			}
			Marshal.WriteInt32(LuaDLL.lua_newuserdata(L, (UIntPtr)4), index);
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, MetatableOf(state, o.GetType()));
			LuaDLL.lua_setmetatable(L, -2);
			LuaDLL.lua_pushvalue(L, -1);
			LuaDLL.lua_rawseti(L, -3, index);
			LuaDLL.lua_remove(L, -2);
		}

		private static int MetatableOf(LuaState state, Type type)
		{
			if (type == typeof(EventObject))
			{
				return state.eventMetaRef;
			}
			for (Type t = type; t != null; t = t.BaseType)
			{
				int reference;
				if (state.classes.TryGetValue(t, out reference))
				{
					return reference;
				}
			}
			return state.objectMetaRef;
		}

		public static void PushObject(IntPtr L, object o)
		{
			Push(L, o);
		}

		public static void PushValue(IntPtr L, object o)
		{
			Push(L, o);
		}

		public static void PushSealed<T>(IntPtr L, T o)
		{
			Push(L, o);
		}

		/// <summary>
		/// The userdata's __gc: lets the object go, unless a newer userdata holds it already.
		/// </summary>
		internal static int Collect(IntPtr L)
		{
			LuaState state = LuaState.Get(L);
			int index = Marshal.ReadInt32(LuaDLL.lua_touserdata(L, 1));
			LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, state.uboxRef);
			LuaDLL.lua_rawgeti(L, -1, index);
			if (LuaDLL.lua_type(L, -1) == LuaDLL.LUA_TNIL || LuaDLL.lua_rawequal(L, -1, 1) != 0)
			{
				state.translator.Remove(index);
			}
			LuaDLL.lua_settop(L, 1);
			return 0;
		}

		public static object ToObject(IntPtr L, int stackPos)
		{
			switch (LuaDLL.lua_type(L, stackPos))
			{
				case LuaDLL.LUA_TBOOLEAN:
					return LuaDLL.lua_toboolean(L, stackPos) != 0;
				case LuaDLL.LUA_TNUMBER:
					return LuaDLL.lua_tonumber(L, stackPos);
				case LuaDLL.LUA_TSTRING:
					return LuaDLL.lua_tostring(L, stackPos);
				case LuaDLL.LUA_TTABLE:
					return new LuaTable(L, LuaState.Get(L), stackPos);
				case LuaDLL.LUA_TFUNCTION:
					return new LuaFunction(L, LuaState.Get(L), stackPos);
				case LuaDLL.LUA_TUSERDATA:
					if (LuaDLL.lua_getmetatable(L, stackPos) == 0)
					{
						return null;
					}
					LuaDLL.lua_pushstring(L, "__cs");
					LuaDLL.lua_rawget(L, -2);
					bool ours = LuaDLL.lua_toboolean(L, -1) != 0;
					LuaDLL.lua_settop(L, -3);
					return ours ? LuaState.Get(L).translator.Get(Marshal.ReadInt32(LuaDLL.lua_touserdata(L, stackPos))) : null;
				default:
					return null;
			}
		}

		public static string ToString(IntPtr L, int stackPos)
		{
			return LuaDLL.lua_tostring(L, stackPos);
		}

		public static object[] ToParamsObject(IntPtr L, int stackPos, int count)
		{
			object[] list = new object[Math.Max(count, 0)];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = ToObject(L, stackPos + i);
			}
			return list;
		}

		public static T[] ToParamsObject<T>(IntPtr L, int stackPos, int count)
		{
			T[] list = new T[Math.Max(count, 0)];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = (T)ToObject(L, stackPos + i);
			}
			return list;
		}

		private static LuaException BadArgument(IntPtr L, int stackPos, string expected)
		{
			object o = LuaDLL.lua_type(L, stackPos) == LuaDLL.LUA_TUSERDATA ? ToObject(L, stackPos) : null;
			string got = o != null ? o.GetType().FullName : LuaDLL.luaL_typename(L, stackPos);
			return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, got));
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int n = LuaDLL.lua_gettop(L);
			if (n != count)
			{
				throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
			}
		}

		public static string CheckString(IntPtr L, int stackPos)
		{
			int t = LuaDLL.lua_type(L, stackPos);
			if (t == LuaDLL.LUA_TNIL || t == LuaDLL.LUA_TSTRING || t == LuaDLL.LUA_TNUMBER)
			{
				return LuaDLL.lua_tostring(L, stackPos);
			}
			throw BadArgument(L, stackPos, "string");
		}

		public static object CheckObject(IntPtr L, int stackPos, Type type)
		{
			if (LuaDLL.lua_type(L, stackPos) == LuaDLL.LUA_TNIL && !type.IsValueType)
			{
				return null;
			}
			object o = LuaDLL.lua_type(L, stackPos) == LuaDLL.LUA_TUSERDATA ? ToObject(L, stackPos) : null;
			if (type.IsInstanceOfType(o))
			{
				return o;
			}
			throw BadArgument(L, stackPos, type.FullName);
		}

		public static object CheckObject<T>(IntPtr L, int stackPos)
		{
			return CheckObject(L, stackPos, typeof(T));
		}

		public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
		{
			if (LuaDLL.lua_type(L, stackPos) != LuaDLL.LUA_TFUNCTION)
			{
				throw BadArgument(L, stackPos, "function");
			}
			return (LuaFunction)ToObject(L, stackPos);
		}

		public static LuaTable CheckLuaTable(IntPtr L, int stackPos)
		{
			if (LuaDLL.lua_type(L, stackPos) != LuaDLL.LUA_TTABLE)
			{
				throw BadArgument(L, stackPos, "table");
			}
			return (LuaTable)ToObject(L, stackPos);
		}

		public static Delegate CheckDelegate<T>(IntPtr L, int stackPos)
		{
			return ToDelegate(L, stackPos, typeof(T));
		}

		/// <summary>
		/// Nil gives null, a delegate itself, and a Lua function the delegate made from it (the same
		/// one each time, so it can be removed again).
		/// </summary>
		internal static Delegate ToDelegate(IntPtr L, int stackPos, Type type)
		{
			int t = LuaDLL.lua_type(L, stackPos);
			if (t == LuaDLL.LUA_TNIL)
			{
				return null;
			}
			if (t != LuaDLL.LUA_TFUNCTION)
			{
				return (Delegate)CheckObject(L, stackPos, type);
			}
			LuaState state = LuaState.Get(L);
			foreach (KeyValuePair<LuaFunction, Delegate> made in state.delegates)
			{
				LuaDLL.lua_rawgeti(L, LuaDLL.LUA_REGISTRYINDEX, made.Key.reference);
				bool same = made.Value.GetType() == type && LuaDLL.lua_rawequal(L, -1, stackPos < 0 ? stackPos - 1 : stackPos) != 0;
				LuaDLL.lua_settop(L, -2);
				if (same)
				{
					return made.Value;
				}
			}
			Func<LuaFunction, LuaTable, Delegate> create;
			if (!creators.TryGetValue(type, out create))
			{
				throw new LuaException("no delegate of type " + type.FullName + " can be made from a Lua function");
			}
			LuaFunction func = (LuaFunction)ToObject(L, stackPos);
			Delegate d = create(func, null);
			state.delegates.Add(new KeyValuePair<LuaFunction, Delegate>(func, d));
			return d;
		}

		internal static int EventAdd(IntPtr L)
		{
			return EventOperation(L, EventOp.Add);
		}

		internal static int EventSub(IntPtr L)
		{
			return EventOperation(L, EventOp.Sub);
		}

		private static int EventOperation(IntPtr L, EventOp op)
		{
			EventObject e = (EventObject)CheckObject<EventObject>(L, 1);
			Push(L, new EventObject(e.type) { op = op, func = ToDelegate(L, 2, e.type) });
			return 1;
		}

		public static int op_ToString(IntPtr L)
		{
			object o = ToObject(L, 1);
			LuaDLL.lua_pushstring(L, o == null ? "null" : o.ToString());
			return 1;
		}
	}

	public static class TypeChecker
	{
		/// <summary>
		/// Nil passes for a reference type.
		/// </summary>
		public static bool CheckTypes<T>(IntPtr L, int stackPos)
		{
			int t = LuaDLL.lua_type(L, stackPos);
			if (t == LuaDLL.LUA_TNIL)
			{
				return !typeof(T).IsValueType;
			}
			if (typeof(T) == typeof(string))
			{
				return t == LuaDLL.LUA_TSTRING;
			}
			return t == LuaDLL.LUA_TUSERDATA && ToLua.ToObject(L, stackPos) is T;
		}

		public static bool CheckParamsType<T>(IntPtr L, int stackPos, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (!CheckTypes<T>(L, stackPos + i))
				{
					return false;
				}
			}
			return true;
		}

		public static bool CheckEnumType(Type type, IntPtr L, int stackPos)
		{
			object o = LuaDLL.lua_type(L, stackPos) == LuaDLL.LUA_TUSERDATA ? ToLua.ToObject(L, stackPos) : null;
			return o != null && o.GetType() == type;
		}
	}

	public static class TypeTraits<T>
	{
		public static Func<IntPtr, int, bool> Check = TypeChecker.CheckTypes<T>;
	}

	public static class StackTraits<T>
	{
		public static Action<IntPtr, T> Push = (L, value) => ToLua.Push(L, value);
		public static Func<IntPtr, int, T> Check = (L, stackPos) => (T)ToLua.CheckObject(L, stackPos, typeof(T));
	}

	/// <summary>
	/// How a T is made from a Lua function, with or without a self table.
	/// </summary>
	public static class DelegateTraits<T>
	{
		private static Func<LuaFunction, LuaTable, bool, T> create;

		public static void Init(Func<LuaFunction, LuaTable, bool, T> creator)
		{
			create = creator;
			ToLua.creators[typeof(T)] = (func, self) => (Delegate)(object)creator(func, self, self != null);
		}

		public static Delegate Create(LuaFunction func)
		{
			return (Delegate)(object)create(func, null, false);
		}

		public static Delegate Create(LuaFunction func, LuaTable self)
		{
			return (Delegate)(object)create(func, self, true);
		}
	}
}
