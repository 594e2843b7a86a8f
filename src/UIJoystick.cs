using UnityEngine;

/// <summary>
/// The on-screen joystick. JoyStickValue is the stick's current direction and LastJoyStickValue
/// the value it held when it was last let go; handle is the thumb and dir the direction marker.
/// </summary>
public class UIJoystick : MonoBehaviour
{
    public Vector3 LastJoyStickValue;
    public Vector3 JoyStickValue;
    public Transform handle;
    public Transform dir;

    // A fixed stick stays shown at rest; a floating one is shown only while pressed.
    bool fixedStick;

    public void SwitchJoyStickMode(bool isFixed)
    {
        fixedStick = isFixed;
    }

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            Show(handle, true);
            Show(dir, true);
            return;
        }
        LastJoyStickValue = JoyStickValue;
        JoyStickValue = Vector3.zero;
        if (handle != null)
        {
            handle.localPosition = Vector3.zero;
        }
        Show(dir, false);
        if (!fixedStick)
        {
            Show(handle, false);
        }
    }

    /// <summary>
    /// A tap with no drag: the stick stays centred.
    /// </summary>
    public void OnClick()
    {
        JoyStickValue = Vector3.zero;
        if (handle != null)
        {
            handle.localPosition = Vector3.zero;
        }
    }

    public void HideJoystickImmediately()
    {
        Show(handle, false);
        Show(dir, false);
    }

    public void OnDisable()
    {
        OnPress(false);
    }

    public void Disable()
    {
        enabled = false;
        OnDisable();
    }

    static void Show(Transform t, bool shown)
    {
        if (t != null)
        {
            t.gameObject.SetActive(shown);
        }
    }
}
