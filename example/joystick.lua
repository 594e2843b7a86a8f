-- Drives the joystick and the key binding that the example hands in as globals.
io.stdout:setvbuf("line")

keybinding.keyCode = 32
keybinding.modifier = 1
keybinding.action = 2
print("keybinding", keybinding.keyCode, keybinding.modifier, keybinding.action,
      UIKeyBinding.get_keyCode(keybinding))

mtMonoBehaviour.describe = function(self) return "live: " .. tostring(not self.isnil) end
print("joystick", joystick:describe())

local dir = joystick.dir
joystick.dir = nil
print("dir cleared", joystick.dir == nil)
joystick.dir = dir

local function show(label, v)
  print(label, v.x, v.y, v.z)
end

joystick.JoyStickValue = {x=0.3, y=0.3, z=0}
joystick:OnClick()
show("after OnClick", joystick.JoyStickValue)
joystick:HideJoystickImmediately()
joystick:Disable()
joystick:OnDisable()

-- A floating stick hides its handle when let go; the fixed stick below keeps it shown.
joystick:SwitchJoyStickMode(false)
joystick.JoyStickValue = {x=-1, y=0, z=0}
joystick:OnPress(true)
joystick:OnPress(false)
show("floating let go, last", joystick.LastJoyStickValue)

joystick:SwitchJoyStickMode(true)
joystick.JoyStickValue = {x=1, y=0.5, z=0}
joystick:OnPress(true)
joystick:OnPress(false)
show("fixed let go, last", joystick.LastJoyStickValue)

local ok, err = pcall(function() keybinding:unbind(); return keybinding.keyCode end)
print("after unbind", keybinding.isnil, ok, (string.match(err, "^[^\n]*")))
