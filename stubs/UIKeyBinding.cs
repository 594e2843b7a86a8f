// Stand-in for the UI toolkit's key binding component, which is outside code: the three fields
// that the Lua binding reads and writes, with plain enums.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
    public enum Modifier
    {
        None
    }

    public enum Action
    {
        None
    }

    public KeyCode keyCode;
    public Modifier modifier;
    public Action action;
}
