/*
 * Exposes a UIJoystick component's vectors, transforms and methods to Lua as static callbacks.
 * Each callback reads the component from stack slot 1 and raises a Lua error with a traceback when
 * it is missing. Getters push one value and return 1, while setters and method wrappers read slot
 * 2 where needed and return 0 results. Register collects every callback in a method table, saved
 * as global mtUIJoystick and made the __index of global mtpUIJoystick. SetMtLink must run after
 * Register, and after mtpMonoBehaviour exists, to chain that table to MonoBehaviour lookups and
 * publish the global UIJoystick table.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using LuaInterface;

namespace LuaInterface
{
public class LuaUIJoystick
{
	public LuaUIJoystick()
	{
	}

    /// <summary>
    /// Holds the reference LuaStatic.objs had when this class was initialized, not a copy; entries
    /// are keyed by a Lua userdata address as a long, and get_isnil reads them.
    /// </summary>
    public static readonly Dictionary<long, object> objs = LuaStatic.objs;
    /// <summary>
    /// The MonoPInvokeCallback attribute marks the static method as a native callback, which lets
    /// the Lua runtime call it on ahead-of-time compiled platforms.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_LastJoyStickValue(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		// The as cast yields null both for nil and for an object of another type, so both cases
		// take this error path; the return 1 after lua_error only matters if lua_error returns.
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Pushes the vector in whatever form LuaStatic uses for Vector3 and reports one result to
		// Lua.
		LuaStatic.WriteVector3ToLua (L, o.LastJoyStickValue);
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_LastJoyStickValue(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Slot 2 must hold a vector readable by ReadVector3FromLua; nothing is pushed back, so the
		// setter returns 0.
		Vector3 v = LuaStatic.ReadVector3FromLua(L, 2);
		o.LastJoyStickValue=v;
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_JoyStickValue(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		LuaStatic.WriteVector3ToLua (L, o.JoyStickValue);
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_JoyStickValue(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		Vector3 v = LuaStatic.ReadVector3FromLua(L, 2);
		o.JoyStickValue=v;
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_handle(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// A null handle still pushes one value, built from a null object and an empty type name,
		// so the return count of 1 holds in both branches.
		if (o.handle == null) {
			LuaStatic.addGameObject2Lua(L, null, string.Empty);
		} else {			
			// A non-null handle is pushed tagged with the type name "Transform".
			LuaStatic.addGameObject2Lua (L, o.handle, "Transform");
		}
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_handle(IntPtr L)
    {
        UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
        if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
        // Lua nil clears the field; any other value is fetched from slot 2 and cast to Transform,
        // which throws InvalidCastException if the bound object is of another type.
        if (!LuaDLL.lua_isnil(L, 2)) {
			o.handle=(Transform)Funcs.GetObj(L, 2);
		} else {
			o.handle=null;
		}
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_dir(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Same null handling as get_handle, applied to dir.
		if (o.dir == null) {
			LuaStatic.addGameObject2Lua(L, null, string.Empty);
		} else {			
			LuaStatic.addGameObject2Lua (L, o.dir, "Transform");
		}
		return 1;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_dir(IntPtr L)
    {
        UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
        if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
        if (!LuaDLL.lua_isnil(L, 2)) {
			o.dir=(Transform)Funcs.GetObj(L, 2);
		} else {
			o.dir=null;
		}
		return 0;
	} 

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int SwitchJoyStickMode(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// lua_toboolean follows Lua truthiness: only nil and false give false, so a Lua 0 passes
		// true.
		bool result = LuaDLL.lua_toboolean(L, 2);
		o.SwitchJoyStickMode(result);
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int HideJoystickImmediately(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		o.HideJoystickImmediately();
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int OnPress(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Same truthiness rule as SwitchJoyStickMode: calling OnPress with no second argument
		// reads nil and passes false.
		bool result = LuaDLL.lua_toboolean(L, 2);
		o.OnPress(result);
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int OnClick(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		o.OnClick();
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int Disable(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		// Disable and OnDisable are registered as separate entries, and each forwards to the
		// component method of the same name.
		o.Disable();
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int OnDisable(IntPtr L)
    {
		UIJoystick o = Funcs.GetObj(L, 1) as UIJoystick;
		if (o == null) { LuaStatic.traceback(L, "nullobj call"); LuaDLL.lua_error( L ); return 1;}
		o.OnDisable();
		return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_isnil(IntPtr L)
    {
        // Looks up the raw userdata address in objs instead of going through Funcs.GetObj, so this
        // check never raises a Lua error.
        IntPtr udata = LuaDLL.lua_touserdata(L, 1);
        object cached;
        if (objs.TryGetValue(udata.ToInt64(), out cached))
        {
            UIJoystick obj = (UIJoystick)cached;
            // If UIJoystick derives from UnityEngine.Object, == null uses Unity's overloaded
            // comparison, which is also true for a destroyed component still cached here; a cached
            // entry of another type makes the cast throw.
            LuaDLL.lua_pushboolean(L, obj == null);
        }
        else
        {
            // An address missing from objs counts as nil, so Lua sees true.
            LuaDLL.lua_pushboolean(L, true);
        }
        return 1;
    }
    public static void Register(IntPtr L)
    {
        // The new method table sits at -1, and each lua_pushstdcallcfunction/lua_setfield pair
        // pops the function into it at -2.
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.get_LastJoyStickValue));
        LuaDLL.lua_setfield(L, -2, "get_LastJoyStickValue");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.set_LastJoyStickValue));
        LuaDLL.lua_setfield(L, -2, "set_LastJoyStickValue");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.get_JoyStickValue));
        LuaDLL.lua_setfield(L, -2, "get_JoyStickValue");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.set_JoyStickValue));
        LuaDLL.lua_setfield(L, -2, "set_JoyStickValue");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.get_handle));
        LuaDLL.lua_setfield(L, -2, "get_handle");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.set_handle));
        LuaDLL.lua_setfield(L, -2, "set_handle");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.get_dir));
        LuaDLL.lua_setfield(L, -2, "get_dir");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.set_dir));
        LuaDLL.lua_setfield(L, -2, "set_dir");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.SwitchJoyStickMode));
        LuaDLL.lua_setfield(L, -2, "SwitchJoyStickMode");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.HideJoystickImmediately));
        LuaDLL.lua_setfield(L, -2, "HideJoystickImmediately");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.OnPress));
        LuaDLL.lua_setfield(L, -2, "OnPress");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.OnClick));
        LuaDLL.lua_setfield(L, -2, "OnClick");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.Disable));
        LuaDLL.lua_setfield(L, -2, "Disable");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.OnDisable));
        LuaDLL.lua_setfield(L, -2, "OnDisable");

        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaUIJoystick.get_isnil));
        LuaDLL.lua_setfield(L, -2, "get_isnil");

        // unbind is served by a shared LuaStatic callback rather than one in this class.
        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaStatic.removeGameObjectFrameCache));
        LuaDLL.lua_setfield(L, -2, "unbind");

        // The copy is popped into global mtUIJoystick, leaving the original on the stack. The new
        // table gets it as __index and becomes global mtpUIJoystick, and the final pop restores
        // the stack height.
        LuaDLL.lua_pushvalue(L, -1);
        LuaDLL.lua_setglobal(L, "mtUIJoystick");
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushvalue(L, -2);
        LuaDLL.lua_setfield(L, -2, "__index");
        LuaDLL.lua_setglobal(L, "mtpUIJoystick");
        LuaDLL.lua_pop(L, 1);
    }

    public static void SetMtLink(IntPtr L)
    {
        // If mtpMonoBehaviour is not yet set, nil is pushed and lua_setmetatable clears the
        // metatable instead of chaining lookups to MonoBehaviour members.
        LuaDLL.lua_getglobal(L, "mtUIJoystick");
        LuaDLL.lua_getglobal(L, "mtpMonoBehaviour");
        LuaDLL.lua_setmetatable(L, -2);
        // Builds the class table, so the stack becomes [mt, cls], and gives it a name and a __gc
        // handler.
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushstring(L, "UIJoystick");
        LuaDLL.lua_setfield(L, -2, "name");
        LuaDLL.lua_pushstdcallcfunction(L, new LuaCSFunction(LuaStatic.GameObjectGC));
        LuaDLL.lua_setfield(L, -2, "__gc");
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_getglobal(L, "createcstable");
        // Each pushvalue -4 is relative to the growing stack, so the three pushes copy mt, cls and
        // the new empty table, in that order, as createcstable's arguments; pcall pops the
        // function and arguments and keeps no results.
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pushvalue(L, -4);
        LuaDLL.lua_pcall(L, 3, 0, 0);
        // The filled table becomes the metatable of cls, cls is stored as global UIJoystick, and
        // the last pop removes mt, returning the stack to its starting height.
        LuaDLL.lua_setmetatable(L, -2);
        LuaDLL.lua_setglobal(L, "UIJoystick");
        LuaDLL.lua_pop(L, 1);
    }
}
}
