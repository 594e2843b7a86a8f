/*
 * Declares the native Lua 5.1 entry points that the bindings call, plus C# versions of the API
 * macros built on them. Every call goes to one shared library loaded by file name, and each call
 * takes as its first argument the state pointer that luaL_newstate returns. C functions reach Lua
 * only through lua_pushstdcallcfunction, which keeps each delegate referenced by adding it to a
 * static list that nothing in this class ever removes from.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LuaInterface
{
/// <summary>
/// A C function that Lua can call. It reads its arguments from the Lua stack and returns how many
/// values it left there.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate int LuaCSFunction(IntPtr L);

/// <summary>
/// Marks a static method that native code calls back through a LuaCSFunction.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// The type argument is accepted and not stored, so the attribute marks a method and carries no
    /// data.
    /// </summary>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

/// <summary>
/// P/Invoke over Debian's Lua 5.1. The API macros (lua_newtable, lua_setglobal, lua_getglobal,
/// lua_pop, lua_isnil, lua_tostring) are written here on the functions they expand to.
/// </summary>
public class LuaDLL
{
    /// <summary>
    /// The loader resolves this soname, so the pseudo-indices and type tags below follow the Lua
    /// 5.1 API.
    /// </summary>
    const string LUADLL = "liblua5.1.so.0";
    /// <summary>
    /// This is the 5.1 pseudo-index of the globals table, which lua_setglobal and lua_getglobal
    /// pass to lua_setfield and lua_getfield.
    /// </summary>
    public const int LUA_GLOBALSINDEX = -10002;
    /// <summary>
    /// These are the tags that lua_type returns: nil is 0 and table is 5.
    /// </summary>
    public const int LUA_TNIL = 0;
    public const int LUA_TTABLE = 5;

    // Every delegate handed to Lua stays referenced here: a collected delegate frees its thunk.
    static readonly List<LuaCSFunction> pushedFunctions = new List<LuaCSFunction>();

    /// <summary>
    /// All other calls take the returned pointer, which is IntPtr.Zero if the state can't be
    /// allocated.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr luaL_newstate();
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void luaL_openlibs(IntPtr L);
    /// <summary>
    /// On success it returns 0 and pushes the compiled chunk, and on failure it pushes the error
    /// message instead, so the lua_pcall that follows always has one value to work on.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int luaL_loadstring(IntPtr L, string chunk);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int luaL_loadfile(IntPtr L, string filename);
    /// <summary>
    /// On error, lua_pcall returns nonzero and leaves one message on the stack in place of nresults
    /// results, and errfunc 0 means that no handler runs.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int lua_error(IntPtr L);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_settop(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushvalue(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_remove(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int lua_type(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_createtable(IntPtr L, int narr, int nrec);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_getfield(IntPtr L, int index, string k);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_setfield(IntPtr L, int index, string k);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern int lua_setmetatable(IntPtr L, int index);
    /// <summary>
    /// The returned block address stays fixed while the userdata lives, and LuaStatic.objs uses it
    /// as the key.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr lua_newuserdata(IntPtr L, UIntPtr size);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr lua_touserdata(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushnil(IntPtr L);
    /// <summary>
    /// By default a bool is marshalled as a 4-byte integer, which matches the C int parameter.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushboolean(IntPtr L, bool b);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool lua_toboolean(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushinteger(IntPtr L, long n);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern long lua_tointeger(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushnumber(IntPtr L, double n);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern double lua_tonumber(IntPtr L, int index);
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    public static extern void lua_pushstring(IntPtr L, string s);
    /// <summary>
    /// It returns NULL for a value that is neither a string nor a number, and a zero len pointer
    /// means the length isn't asked for.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr lua_tolstring(IntPtr L, int index, IntPtr len);
    /// <summary>
    /// This stays private so that every pushed delegate goes through lua_pushstdcallcfunction.
    /// </summary>
    [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_pushcclosure(IntPtr L, LuaCSFunction fn, int n);

    public static void lua_newtable(IntPtr L)
    {
        lua_createtable(L, 0, 0);
    }

    public static void lua_pop(IntPtr L, int n)
    {
        // Popping n means setting the top to -n-1: with n = 3 this is settop(-4), which removes
        // exactly the top three values.
        lua_settop(L, -n - 1);
    }

    public static bool lua_isnil(IntPtr L, int index)
    {
        // An index with no value gives LUA_TNONE (-1), not LUA_TNIL, so this returns false there.
        return lua_type(L, index) == LUA_TNIL;
    }

    public static void lua_setglobal(IntPtr L, string name)
    {
        // This pops the value on top of the stack and stores it in the globals table under name.
        lua_setfield(L, LUA_GLOBALSINDEX, name);
    }

    public static void lua_getglobal(IntPtr L, string name)
    {
        lua_getfield(L, LUA_GLOBALSINDEX, name);
    }

    public static string lua_tostring(IntPtr L, int index)
    {
        // The native string is copied into a managed one, so the result stays valid after the
        // value is popped, and a NULL pointer becomes a null string.
        return Marshal.PtrToStringAnsi(lua_tolstring(L, index, IntPtr.Zero));
    }

    public static void lua_pushstdcallcfunction(IntPtr L, LuaCSFunction function)
    {
        // The delegate is added to the list before native code holds its thunk pointer.
        pushedFunctions.Add(function);
        lua_pushcclosure(L, function, 0);
    }
}
}
