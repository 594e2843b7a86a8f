using UnityEngine;

using System;
using System.Collections.Generic;

namespace LuaInterface
{
/// <summary>
/// Shared helpers of the bindings. objs maps the address of each userdata pushed to Lua to the C#
/// object it stands for; every binding reads the same table.
/// </summary>
public class LuaStatic
{
    public static readonly Dictionary<long, object> objs = new Dictionary<long, object>();

    /// <summary>
    /// Pushes msg followed by the Lua stack traceback, ready for the lua_error that follows.
    /// </summary>
    public static void traceback(IntPtr L, string msg)
    {
        LuaDLL.lua_getglobal(L, "debug");
        LuaDLL.lua_getfield(L, -1, "traceback");
        LuaDLL.lua_pushstring(L, msg);
        LuaDLL.lua_pcall(L, 1, 1, 0);
        LuaDLL.lua_remove(L, -2);
    }

    /// <summary>
    /// Pushes obj as a new full userdata recorded in objs, or nil for a null obj. The userdata's
    /// metatable is the class table published under typeName; a type without one gets none.
    /// </summary>
    public static void addGameObject2Lua(IntPtr L, object obj, string typeName)
    {
        if (obj == null)
        {
            LuaDLL.lua_pushnil(L);
            return;
        }
        IntPtr ud = LuaDLL.lua_newuserdata(L, (UIntPtr)1);
        objs[ud.ToInt64()] = obj;
        LuaDLL.lua_getglobal(L, typeName);
        if (LuaDLL.lua_type(L, -1) == LuaDLL.LUA_TTABLE)
        {
            LuaDLL.lua_setmetatable(L, -2);
        }
        else
        {
            LuaDLL.lua_pop(L, 1);
        }
    }

    /// <summary>
    /// The unbind entry: drops the object of the userdata at index 1 from objs, so that the
    /// userdata reads as nil from then on.
    /// </summary>
    public static int removeGameObjectFrameCache(IntPtr L)
    {
        objs.Remove(LuaDLL.lua_touserdata(L, 1).ToInt64());
        return 0;
    }

    /// <summary>
    /// The __gc of the class tables: a collected userdata's entry goes the same way as on unbind.
    /// </summary>
    public static int GameObjectGC(IntPtr L)
    {
        return removeGameObjectFrameCache(L);
    }

    /// <summary>
    /// A Vector3 crosses to Lua as a table {x=, y=, z=}.
    /// </summary>
    public static Vector3 ReadVector3FromLua(IntPtr L, int index)
    {
        Vector3 v = new Vector3();
        LuaDLL.lua_getfield(L, index, "x");
        LuaDLL.lua_getfield(L, index, "y");
        LuaDLL.lua_getfield(L, index, "z");
        v.x = (float)LuaDLL.lua_tonumber(L, -3);
        v.y = (float)LuaDLL.lua_tonumber(L, -2);
        v.z = (float)LuaDLL.lua_tonumber(L, -1);
        LuaDLL.lua_pop(L, 3);
        return v;
    }

    public static void WriteVector3ToLua(IntPtr L, Vector3 v)
    {
        LuaDLL.lua_createtable(L, 0, 3);
        LuaDLL.lua_pushnumber(L, v.x);
        LuaDLL.lua_setfield(L, -2, "x");
        LuaDLL.lua_pushnumber(L, v.y);
        LuaDLL.lua_setfield(L, -2, "y");
        LuaDLL.lua_pushnumber(L, v.z);
        LuaDLL.lua_setfield(L, -2, "z");
    }
}

/// <summary>
/// Lookups of the C# objects behind Lua values.
/// </summary>
public class Funcs
{
    /// <summary>
    /// The object in objs for the userdata at index, or null when there is none (nil included).
    /// </summary>
    public static object GetObj(IntPtr L, int index)
    {
        object obj;
        LuaStatic.objs.TryGetValue(LuaDLL.lua_touserdata(L, index).ToInt64(), out obj);
        return obj;
    }
}
}
