// Stand-in for the Unity engine, which can't be had here: only the types and members that the
// bindings, UIJoystick and the example use, plain enough to let the project's code run.
namespace UnityEngine
{
public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public static readonly Vector3 zero = new Vector3();

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

public enum KeyCode
{
    None = 0
}

/// <summary>
/// As in Unity, a destroyed object compares equal to null.
/// </summary>
public class Object
{
    bool destroyed;

    public static void Destroy(Object obj)
    {
        obj.destroyed = true;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = (object)a == null || a.destroyed;
        bool bNull = (object)b == null || b.destroyed;
        if (aNull || bNull)
        {
            return aNull && bNull;
        }
        return (object)a == (object)b;
    }

    public static bool operator !=(Object a, Object b)
    {
        return !(a == b);
    }

    public override bool Equals(object other)
    {
        return this == other as Object;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

public class GameObject : Object
{
    public readonly Transform transform;
    public bool activeSelf = true;

    public GameObject()
    {
        transform = new Transform(this);
    }

    public void SetActive(bool value)
    {
        activeSelf = value;
    }
}

public class Component : Object
{
    public GameObject gameObject;
}

public class Transform : Component
{
    public Vector3 localPosition;

    public Transform(GameObject owner)
    {
        gameObject = owner;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
}
}
