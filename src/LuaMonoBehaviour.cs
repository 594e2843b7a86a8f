using System;

namespace LuaInterface
{
/// <summary>
/// The base class table of the bindings. Its method table is published as global mtMonoBehaviour
/// and wrapped as the __index of mtpMonoBehaviour, which each SetMtLink sets as the metatable of
/// its own method table, so names put in mtMonoBehaviour are found on every instance.
/// </summary>
public class LuaMonoBehaviour
{
    public static void Register(IntPtr L)
    {
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushvalue(L, -1);
        LuaDLL.lua_setglobal(L, "mtMonoBehaviour");
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_pushvalue(L, -2);
        LuaDLL.lua_setfield(L, -2, "__index");
        LuaDLL.lua_setglobal(L, "mtpMonoBehaviour");
        LuaDLL.lua_pop(L, 1);
    }
}
}
