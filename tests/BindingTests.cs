/*
 * xUnit builds a new BindingTests for each test, so each test gets its own Lua state, joystick and
 * key binding, published as globals just as the example does. Run executes a chunk and returns its
 * single result as a string, and the asserts compare that string with the C# objects that Lua
 * changed. LuaStatic.objs is static and shared by every state, so the collection test measures a
 * change in count, not an absolute count.
 */
using UnityEngine;

using System;
using LuaInterface;
using Xunit;

/// <summary>
/// Each test starts Lua through LuaBinder and hands in a joystick and a key binding as the
/// example does, then drives them from Lua.
/// </summary>
public class BindingTests
{
    readonly UIJoystick joystick = new UIJoystick();
    readonly UIKeyBinding keybinding = new UIKeyBinding();
    /// <summary>
    /// Field initializers run before the constructor body, so the state exists by the time the
    /// constructor pushes the objects.
    /// </summary>
    readonly IntPtr L = LuaBinder.Start();

    public BindingTests()
    {
        joystick.handle = new GameObject().transform;
        joystick.dir = new GameObject().transform;
        LuaStatic.addGameObject2Lua(L, joystick, "UIJoystick");
        LuaDLL.lua_setglobal(L, "joystick");
        LuaStatic.addGameObject2Lua(L, keybinding, "UIKeyBinding");
        LuaDLL.lua_setglobal(L, "keybinding");
    }

    /// <summary>
    /// Because nresults is 1, exactly one value is left: the chunk's first return value (nil if it
    /// has none) or an error message. lua_tostring turns nil into null, so chunks that return
    /// nothing give null. A load error also fails the assert, because lua_pcall then tries to call
    /// the error string.
    /// </summary>
    string Run(string chunk)
    {
        LuaDLL.luaL_loadstring(L, chunk);
        int status = LuaDLL.lua_pcall(L, 0, 1, 0);
        string result = LuaDLL.lua_tostring(L, -1);
        LuaDLL.lua_pop(L, 1);
        Assert.True(status == 0, result);
        return result;
    }

    [Fact]
    public void KeyBindingFieldsCrossAsNumbers()
    {
        // Lua 5.1 formats whole numbers without a decimal part, so 32 joins as "32".
        Assert.Equal("32 1 2", Run("keybinding.keyCode = 32 keybinding.modifier = 1 keybinding.action = 2 "
            + "return keybinding.keyCode .. ' ' .. keybinding.modifier .. ' ' .. keybinding.action"));
        Assert.Equal((KeyCode)32, keybinding.keyCode);
        Assert.Equal((UIKeyBinding.Modifier)1, keybinding.modifier);
        Assert.Equal((UIKeyBinding.Action)2, keybinding.action);

        // A non-numeric value leaves action at 0, which is None.
        Run("keybinding.action = 'fire'");
        Assert.Equal((UIKeyBinding.Action)0, keybinding.action);
    }

    [Fact]
    public void JoystickVectorsCrossAsTables()
    {
        // Fractions print as written, so 0.5 joins as "0.5" and -1 joins as "-1".
        Assert.Equal("1 0.5 0 -1 0 2", Run("joystick.JoyStickValue = {x=1, y=0.5, z=0} "
            + "joystick.LastJoyStickValue = {x=-1, y=0, z=2} "
            + "local v, w = joystick.JoyStickValue, joystick.LastJoyStickValue "
            + "return table.concat({v.x, v.y, v.z, w.x, w.y, w.z}, ' ')"));
        Assert.Equal(new Vector3(1, 0.5f, 0), joystick.JoyStickValue);
    }

    [Fact]
    public void JoystickTransformsAreSharedAndCleared()
    {
        Run("joystick.dir = joystick.handle");
        // Same checks identity: Lua handed back the very Transform object, not a copy.
        Assert.Same(joystick.handle, joystick.dir);

        Assert.Equal("true", Run("joystick.dir = nil return tostring(joystick.dir == nil)"));
        Assert.Null((object)joystick.dir);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void UnboundOrDestroyedObjectsAreNilAndRefuseUse(bool destroyedByHost)
    {
        Assert.Equal("false false", Run("return tostring(joystick.isnil) .. ' ' .. tostring(keybinding.isnil)"));
        if (destroyedByHost)
        {
            // Destroy only sets the flag that makes the stub's == treat the object as null, and
            // the theory expects the same result in Lua from this as from unbind.
            UnityEngine.Object.Destroy(joystick);
            UnityEngine.Object.Destroy(keybinding);
        }
        else
        {
            Run("joystick:unbind() keybinding:unbind()");
        }
        // refused expects the error message to begin with 'nullobj call' for field reads and for
        // method calls on both objects.
        Assert.Equal("true true true true true", Run(@"
            local function refused(f)
                local ok, err = pcall(f)
                return not ok and string.find(err, '^nullobj call') ~= nil
            end
            return table.concat({tostring(joystick.isnil), tostring(keybinding.isnil),
                tostring(refused(function() return joystick.JoyStickValue end)),
                tostring(refused(function() joystick:OnPress(true) end)),
                tostring(refused(function() return keybinding.keyCode end))}, ' ')"));
    }

    [Fact]
    public void TypeTablesAreGlobalAndInherited()
    {
        // A function put into the base table after registration is still found on joystick through
        // the metatable chain.
        Assert.Equal("UIJoystick UIKeyBinding 7", Run("mtMonoBehaviour.seven = function(self) return 7 end "
            + "return UIJoystick.name .. ' ' .. UIKeyBinding.name .. ' ' .. joystick:seven()"));
    }

    [Fact]
    public void CollectedUserdataLeavesObjs()
    {
        // The pushed userdata is popped at once, so nothing references it and a full collection
        // runs its __gc, while the joystick and keybinding globals stay alive.
        int live = LuaStatic.objs.Count;
        LuaStatic.addGameObject2Lua(L, keybinding, "UIKeyBinding");
        LuaDLL.lua_pop(L, 1);
        Assert.Equal(live + 1, LuaStatic.objs.Count);
        Run("collectgarbage()");
        Assert.Equal(live, LuaStatic.objs.Count);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ReleaseCentresTheStickAndHidesAFloatingOne(bool fixedStick)
    {
        // The handle starts hidden and moved away from centre, so the press must show it and the
        // release must reset its position.
        joystick.handle.gameObject.SetActive(false);
        joystick.handle.localPosition = new Vector3(3, 0, 0);
        Run("joystick:SwitchJoyStickMode(" + (fixedStick ? "true" : "false") + ") "
            + "joystick.JoyStickValue = {x=1, y=0.5, z=0} joystick:OnPress(true)");
        Assert.True(joystick.handle.gameObject.activeSelf);
        Assert.True(joystick.dir.gameObject.activeSelf);

        Run("joystick:OnPress(false)");
        Assert.Equal(Vector3.zero, joystick.JoyStickValue);
        Assert.Equal(new Vector3(1, 0.5f, 0), joystick.LastJoyStickValue);
        Assert.Equal(Vector3.zero, joystick.handle.localPosition);
        // A fixed stick keeps its handle shown after release, and a floating one hides it.
        Assert.Equal(fixedStick, joystick.handle.gameObject.activeSelf);
        Assert.False(joystick.dir.gameObject.activeSelf);
    }

    [Fact]
    public void HideAndDisable()
    {
        Run("joystick:SwitchJoyStickMode(true) joystick:OnPress(true) joystick:HideJoystickImmediately()");
        Assert.False(joystick.handle.gameObject.activeSelf);
        Assert.False(joystick.dir.gameObject.activeSelf);

        // Disable calls OnDisable, which acts as a release: the value {0,1,0} moves to
        // LastJoyStickValue, and JoyStickValue goes back to zero.
        Run("joystick:OnPress(true) joystick.JoyStickValue = {x=0, y=1, z=0} joystick:Disable()");
        Assert.False(joystick.enabled);
        Assert.Equal(new Vector3(0, 1, 0), joystick.LastJoyStickValue);
        Assert.Equal(Vector3.zero, joystick.JoyStickValue);
        Assert.False(joystick.dir.gameObject.activeSelf);
    }
}
