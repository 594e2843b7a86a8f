using System;

namespace LuaInterface
{
/// <summary>
/// The start: opens a Lua state with the bindings registered and linked.
/// </summary>
public class LuaBinder
{
    /// <summary>
    /// createcstable(mt, cls, meta) makes cls the metatable of instances: obj.X reads through
    /// mt.get_X, obj.X = v writes through mt.set_X, and any other name is looked up in mt (and,
    /// through mt's metatable, in the base class). meta lets the class table itself reach mt.
    /// </summary>
    const string createcstable = @"
function createcstable(mt, cls, meta)
    cls.__index = function(obj, k)
        local get = mt['get_' .. k]
        if get then return get(obj) end
        return mt[k]
    end
    cls.__newindex = function(obj, k, v)
        mt['set_' .. k](obj, v)
    end
    meta.__index = mt
end";

    public static IntPtr Start()
    {
        IntPtr L = LuaDLL.luaL_newstate();
        LuaDLL.luaL_openlibs(L);
        LuaDLL.luaL_loadstring(L, createcstable);
        LuaDLL.lua_pcall(L, 0, 0, 0);
        LuaMonoBehaviour.Register(L);
        LuaUIJoystick.Register(L);
        LuaUIKeyBinding.Register(L);
        LuaUIJoystick.SetMtLink(L);
        LuaUIKeyBinding.SetMtLink(L);
        return L;
    }
}
}
