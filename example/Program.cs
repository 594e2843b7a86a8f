using UnityEngine;

using System;
using LuaInterface;

/// <summary>
/// Stands in for the host: makes a joystick and a key binding, hands them to Lua as the globals
/// joystick and keybinding, runs the Lua file named on the command line, then prints their state.
/// </summary>
public class Program
{
    public static int Main(string[] args)
    {
        UIJoystick joystick = new UIJoystick();
        joystick.handle = new GameObject().transform;
        joystick.dir = new GameObject().transform;
        UIKeyBinding keybinding = new UIKeyBinding();

        IntPtr L = LuaBinder.Start();
        LuaStatic.addGameObject2Lua(L, joystick, "UIJoystick");
        LuaDLL.lua_setglobal(L, "joystick");
        LuaStatic.addGameObject2Lua(L, keybinding, "UIKeyBinding");
        LuaDLL.lua_setglobal(L, "keybinding");

        if (LuaDLL.luaL_loadfile(L, args[0]) != 0 || LuaDLL.lua_pcall(L, 0, 0, 0) != 0)
        {
            Console.WriteLine("Lua error: " + LuaDLL.lua_tostring(L, -1));
            return 1;
        }

        Console.WriteLine("joystick: value " + Format(joystick.JoyStickValue) + ", last value "
            + Format(joystick.LastJoyStickValue) + ", enabled " + joystick.enabled);
        Console.WriteLine("  handle: " + Format(joystick.handle));
        Console.WriteLine("  dir: " + Format(joystick.dir));
        Console.WriteLine("keybinding: keyCode " + (int)keybinding.keyCode + ", modifier "
            + (int)keybinding.modifier + ", action " + (int)keybinding.action);
        return 0;
    }

    static string Format(Vector3 v)
    {
        return "(" + v.x + ", " + v.y + ", " + v.z + ")";
    }

    static string Format(Transform t)
    {
        if (t == null)
        {
            return "none";
        }
        return "position " + Format(t.localPosition) + ", shown " + t.gameObject.activeSelf;
    }
}
