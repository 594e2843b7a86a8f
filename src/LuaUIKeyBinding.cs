/*
 * Binds a UIKeyBinding component to Lua, exposing its keyCode, modifier and action enum fields as
 * integer getter/setter pairs plus a liveness check. Every callback takes the component from stack
 * slot 1 and raises a Lua error with a traceback if it is absent. Register builds the method table
 * and the globals mtUIKeyBinding and mtpUIKeyBinding. SetMtLink, run afterwards, chains that table
 * to mtpMonoBehaviour and publishes the global UIKeyBinding table through createcstable.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using LuaInterface;

namespace LuaInterface
{
public class LuaUIKeyBinding
{
	public LuaUIKeyBinding()
	{
	}

    /// <summary>
    /// Shares the LuaStatic.objs reference, not a copy; entries are keyed by userdata address.
    /// </summary>
    public static readonly Dictionary<long, object> objs = LuaStatic.objs;
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_keyCode(IntPtr L)
    {
		UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Enums cross to Lua as their integer value, and these integers are those of
		// UnityEngine.KeyCode.
		LuaDLL.lua_pushinteger (L, (int)o.keyCode);
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_keyCode(IntPtr L)
    {
        UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
        if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// lua_tointeger yields 0 for a value it cannot convert, and the enum cast accepts any
		// integer without checking for a defined member, so an out-of-range number is stored as
		// is.
		o.keyCode=(KeyCode)LuaDLL.lua_tointeger( L, 2 );
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_modifier(IntPtr L)
    {
		UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Modifier is an enum nested in UIKeyBinding, and its numbering comes from that
		// declaration.
		LuaDLL.lua_pushinteger (L, (int)o.modifier);
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_modifier(IntPtr L)
    {
        UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
        if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Same unchecked conversion as set_keyCode: a Lua nil stores 0 cast to Modifier.
		o.modifier=(UIKeyBinding.Modifier)LuaDLL.lua_tointeger( L, 2 );
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_action(IntPtr L)
    {
		UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		LuaDLL.lua_pushinteger (L, (int)o.action);
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_action(IntPtr L)
    {
        UIKeyBinding o = Funcs.GetObj(L, 1) as UIKeyBinding;
        if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Action values are converted the same way, with no range check.
		o.action=(UIKeyBinding.Action)LuaDLL.lua_tointeger( L, 2 );
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_isnil(IntPtr L)
    {
        // Checks liveness without raising an error: a missing address gives true, and a found
        // entry is compared with null after the cast.
        IntPtr udata = LuaDLL.lua_touserdata(L, 1);
        object cached;
        if (objs.TryGetValue(udata.ToInt64(), out cached))
        {
            UIKeyBinding obj = (UIKeyBinding)cached;
            LuaDLL.lua_pushboolean(L, obj == null);
        }
        else
        {
            LuaDLL.lua_pushboolean(L, true);
        }
        return 1;
    }
    public static void Register(IntPtr L)
    {
        // Each function pair fills the method table at -2.
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.get_keyCode));
        LuaDLL.lua_setfield(L, -2, "get_keyCode");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.set_keyCode));
        LuaDLL.lua_setfield(L, -2, "set_keyCode");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.get_modifier));
        LuaDLL.lua_setfield(L, -2, "get_modifier");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.set_modifier));
        LuaDLL.lua_setfield(L, -2, "set_modifier");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.get_action));
        LuaDLL.lua_setfield(L, -2, "get_action");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.set_action));
        LuaDLL.lua_setfield(L, -2, "set_action");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIKeyBinding.get_isnil));
        LuaDLL.lua_setfield(L, -2, "get_isnil");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaStatic.removeGameObjectFrameCache));
        LuaDLL.lua_setfield(L, -2, "unbind");

        // Leaves mtUIKeyBinding and mtpUIKeyBinding, whose __index is the method table, as
        // globals, then pops the method table.
        LuaDLL.lua_pushvalue(L, -1);
        LuaDLL.lua_setglobal(L, "mtUIKeyBinding");
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushvalue(L, -2);
        LuaDLL.lua_setfield(L, -2, "__index");
        LuaDLL.lua_setglobal(L, "mtpUIKeyBinding");
        LuaDLL.lua_pop(L, 1);
    }

    public static void SetMtLink(IntPtr L)
    {
        // Register must have run first; a nil mtpMonoBehaviour would clear the metatable instead
        // of chaining lookups.
        LuaDLL.lua_getglobal(L, "mtUIKeyBinding");
        LuaDLL.lua_getglobal(L, "mtpMonoBehaviour");
        LuaDLL.lua_setmetatable(L, -2);
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushstring(L, "UIKeyBinding");
        LuaDLL.lua_setfield(L, -2, "name");
        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaStatic.GameObjectGC));
        LuaDLL.lua_setfield(L, -2, "__gc");
        // The stack is [mt, cls, empty]; the three pushvalue -4 calls copy those three as
        // createcstable's arguments before the pcall.
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_getglobal(L, "createcstable");
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pcall(L, 3, 0, 0);
        // The filled table becomes the metatable of cls, cls becomes global UIKeyBinding, and mt
        // is popped.
        LuaDLL.lua_setmetatable(L, -2);
        LuaDLL.lua_setglobal(L, "UIKeyBinding");
        LuaDLL.lua_pop(L, 1);
    }
}
}
