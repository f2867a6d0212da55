/*
 * Exposes LuaFramework.LuaBehaviour to Lua through ToLua by registering static callbacks under
 * Lua-visible names. Register builds the class table, and each callback then reads its arguments
 * from the Lua stack, with the receiver at index 1. It checks their count and types, calls the
 * matching instance method, pushes any result and returns how many values it pushed. Every
 * callback wraps its body in a try/catch, so a C# exception is turned into a Lua error by
 * toluaL_exception instead of leaving the native callback.
 */
using System;
using LuaInterface;

public class LuaFramework_LuaBehaviourWrap
{
    /// <summary>
    /// Opens the class table for LuaBehaviour with View as its base, so Lua scripts also reach
    /// View's members. Each RegFunction call must sit between BeginClass and EndClass to land in
    /// this table. "__eq" and "__tostring" are Lua metamethods, so == and tostring() on these
    /// objects route to op_Equality and ToLua's shared formatter.
    /// </summary>
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(LuaFramework.LuaBehaviour), typeof(View), null);
        L.RegFunction("GetDeviceDirection", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetDeviceDirection));
        L.RegFunction("GetSafeArea", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetSafeArea));
        L.RegFunction("GetLeft", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetLeft));
        L.RegFunction("GetRight", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetRight));
        L.RegFunction("GetTop", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetTop));
        L.RegFunction("GetBottom", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetBottom));
        L.RegFunction("CallFunc", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.CallFunc));
        L.RegFunction("GetScreenShot", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.GetScreenShot));
        L.RegFunction("AddClick", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddClick));
        L.RegFunction("AddBeginDrag", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddBeginDrag));
        L.RegFunction("AddDrag", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddDrag));
        L.RegFunction("AddEndDrag", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.AddEndDrag));
        L.RegFunction("RemoveClick", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.RemoveClick));
        L.RegFunction("RemoveDragEvents", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.RemoveDragEvents));
        L.RegFunction("ClearClick", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.ClearClick));
        L.RegFunction("__eq", new LuaCSFunction(LuaFramework_LuaBehaviourWrap.op_Equality));
        L.RegFunction("__tostring", new LuaCSFunction(LuaInterface.ToLua.op_ToString));
        L.EndClass();
    }

    /// <summary>
    /// The attribute lets AOT-compiled Mono builds marshal this static method as a native Lua C
    /// function. Every callback below carries it for the same reason.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetDeviceDirection(IntPtr L)
    {
        int result;
        try
        {
            // Only the receiver is allowed, so obj:GetDeviceDirection() passes with count 1, and
            // any extra argument raises a Lua error.
            ToLua.CheckArgsCount(L, 1);
            // CheckObject raises an error when index 1 is not a LuaBehaviour, for example when the
            // method is called with a dot instead of a colon and no self is passed.
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            int deviceDirection = luaBehaviour.GetDeviceDirection();
            LuaDLL.lua_pushinteger(L, deviceDirection);
            // The return value is the number of values pushed, here the one integer left for the
            // Lua caller.
            result = 1;
        }
        catch (Exception e)
        {
            // The exception becomes a Lua error, and whatever toluaL_exception returns is handed
            // back as this callback's result.
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetSafeArea(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            UnityEngine.Rect safeArea = luaBehaviour.GetSafeArea();
            // PushValue is the ToLua overload for UnityEngine.Rect, so Lua receives a Rect value
            // rather than a plain number.
            ToLua.PushValue(L, safeArea);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetLeft(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            float left = luaBehaviour.GetLeft();
            // The float is widened to a Lua number, so Lua sees a double with the same value.
            LuaDLL.lua_pushnumber(L, left);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetRight(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            float right = luaBehaviour.GetRight();
            LuaDLL.lua_pushnumber(L, right);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetTop(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            float top = luaBehaviour.GetTop();
            LuaDLL.lua_pushnumber(L, top);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetBottom(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            float bottom = luaBehaviour.GetBottom();
            LuaDLL.lua_pushnumber(L, bottom);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int CallFunc(IntPtr L)
    {
        int result;
        try
        {
            // The count includes the receiver and the name string, so it is always at least 2 on a
            // well-formed call.
            int count = LuaDLL.lua_gettop(L);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            // The method name must be a string at index 2, or CheckString raises a Lua error
            // before anything is invoked.
            string name = ToLua.CheckString(L, 2);
            // Everything after the receiver and the name is passed on. For obj:CallFunc("Foo", 1,
            // 2), count is 4, so 2 values are read starting at index 3.
            object[] args = ToLua.ToParamsObject(L, 3, count - 2);
            luaBehaviour.CallFunc(name, args);
            // Nothing is pushed, so the Lua caller receives no return values from CallFunc.
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int GetScreenShot(IntPtr L)
    {
        int result;
        try
        {
            // Exactly two stack slots are required: the receiver and a Lua function.
            ToLua.CheckArgsCount(L, 2);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            // A non-function at index 2 raises an error here. The LuaFunction reference itself is
            // passed to GetScreenShot unchanged.
            LuaFunction onOver = ToLua.CheckLuaFunction(L, 2);
            luaBehaviour.GetScreenShot(onOver);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int AddClick(IntPtr L)
    {
        int result;
        try
        {
            // The argument count selects the overload: obj:AddClick(go, f) gives 3, and
            // obj:AddClick(go, f, "tag") gives 4.
            int count = LuaDLL.lua_gettop(L);
            if (count == 3)
            {
                LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
                // Index 2 must be a GameObject, or CheckObject raises an error before any handler
                // is registered.
                UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
                LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 3);
                luaBehaviour.AddClick(go, luaFunction);
                result = 0;
            }
            else if (count == 4)
            {
                LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
                UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
                LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 3);
                // The fourth argument must be a string. It is forwarded as the extra name
                // parameter of the three-argument AddClick overload.
                string name = ToLua.CheckString(L, 4);
                luaBehaviour.AddClick(go, luaFunction, name);
                result = 0;
            }
            else
            {
                // Any other count, such as 2 or 5, ends in a Lua error naming the method. Its
                // return value is passed back as the callback result.
                result = LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.LuaBehaviour.AddClick");
            }
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int AddBeginDrag(IntPtr L)
    {
        int result;
        try
        {
            // Each drag registration takes exactly three slots: receiver, GameObject and Lua
            // function. There is no named variant as there is for AddClick.
            ToLua.CheckArgsCount(L, 3);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
            LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 3);
            luaBehaviour.AddBeginDrag(go, luaFunction);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int AddDrag(IntPtr L)
    {
        int result;
        try
        {
            // Same shape as AddBeginDrag, but the function goes to AddDrag instead.
            ToLua.CheckArgsCount(L, 3);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
            LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 3);
            luaBehaviour.AddDrag(go, luaFunction);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int AddEndDrag(IntPtr L)
    {
        int result;
        try
        {
            // Same shape as AddBeginDrag, but the function goes to AddEndDrag instead.
            ToLua.CheckArgsCount(L, 3);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
            LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 3);
            luaBehaviour.AddEndDrag(go, luaFunction);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int RemoveClick(IntPtr L)
    {
        int result;
        try
        {
            // As with AddClick, the stack count picks the overload: 2 removes by GameObject only,
            // and 3 adds a name string.
            int count = LuaDLL.lua_gettop(L);
            if (count == 2)
            {
                LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
                UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
                luaBehaviour.RemoveClick(go);
                result = 0;
            }
            else if (count == 3)
            {
                LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
                UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
                // The name must be a string at index 3, or CheckString raises an error and no
                // removal happens.
                string name = ToLua.CheckString(L, 3);
                luaBehaviour.RemoveClick(go, name);
                result = 0;
            }
            else
            {
                // Counts other than 2 or 3, such as a bare obj:RemoveClick(), end here with a Lua
                // error.
                result = LuaDLL.luaL_throw(L, "invalid arguments to method: LuaFramework.LuaBehaviour.RemoveClick");
            }
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int RemoveDragEvents(IntPtr L)
    {
        int result;
        try
        {
            // Only the receiver and a GameObject are taken; there is no Lua function argument
            // here.
            ToLua.CheckArgsCount(L, 2);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            UnityEngine.GameObject go = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
            luaBehaviour.RemoveDragEvents(go);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int ClearClick(IntPtr L)
    {
        int result;
        try
        {
            // ClearClick takes no arguments beyond the receiver, so any extra value is rejected by
            // the count check.
            ToLua.CheckArgsCount(L, 1);
            LuaFramework.LuaBehaviour luaBehaviour = (LuaFramework.LuaBehaviour)ToLua.CheckObject<LuaFramework.LuaBehaviour>(L, 1);
            luaBehaviour.ClearClick();
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int op_Equality(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 2);
            // ToObject does no type check, so a value that is not a UnityEngine.Object makes this
            // cast throw, and the catch turns that into a Lua error. Both operands are statically
            // typed as UnityEngine.Object, so == binds to Unity's overloaded equality operator
            // rather than plain reference equality.
            UnityEngine.Object a = (UnityEngine.Object)ToLua.ToObject(L, 1);
            UnityEngine.Object b = (UnityEngine.Object)ToLua.ToObject(L, 2);
            bool value = a == b;
            // The comparison result is pushed as a Lua boolean, which Lua's == uses as its answer.
            LuaDLL.lua_pushboolean(L, value);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }
        return result;
    }
}
