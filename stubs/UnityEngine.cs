// Stand-in for the Unity engine: only what this project calls; nothing is rendered.
namespace UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class Object
{
    private static int lastId;
    private readonly int id = ++lastId; private bool destroyed;
    public string name;
    public int GetInstanceID() => id;
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    /// <summary>
    /// Takes effect at once and detaches the object from its parent; Unity's Destroy waits until
    /// after the current Update loop.
    /// </summary>
    public static void Destroy(Object o)
    {
        o.destroyed = true;
        if (o is not GameObject go) return;
        foreach (var part in go.parts) part.destroyed = true;
        foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
        go.transform.SetParent(null, false);
    }
}

public class GameObject : Object
{
    internal readonly List<Component> parts = new(); private bool active = true;
    public int layer;
    public Transform transform { get; }
    public GameObject(string name, params Type[] components)
    {
        this.name = name; transform = Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        foreach (var type in components.Where(t => t != typeof(RectTransform))) Attach((Component)Activator.CreateInstance(type));
    }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public T AddComponent<T>() where T : Component, new() => Attach(new T());
    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
    /// <summary>
    /// A method that no component has is skipped silently; Unity's default RequireReceiver option
    /// logs an error.
    /// </summary>
    public void SendMessage(string method) { foreach (var part in parts.ToList()) Call(part, method); }
    private T Attach<T>(T part) where T : Component { part.gameObject = this; parts.Add(part); Call(part, "Awake"); return part; }
    private static void Call(Component part, string method) => part.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(part, null);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => InChildren<T>(transform, includeInactive);
    private static T InChildren<T>(Transform at, bool includeInactive) => !includeInactive && !at.gameObject.activeInHierarchy ? default
        : at.children.Select(child => InChildren<T>(child, includeInactive)).Prepend(at.GetComponent<T>()).FirstOrDefault(found => found != null);
}

public class Behaviour : Component { public bool enabled = true; public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy; }
public class MonoBehaviour : Behaviour { }

public class Transform : Component
{
    public readonly List<Transform> children = new();
    public Vector3 position; public Vector3 localScale = Vector3.one;
    public Transform parent { get; private set; }
    /// <summary>
    /// worldPositionStays is ignored and position never changes; Unity keeps the world pose when it
    /// is true.
    /// </summary>
    public void SetParent(Transform value, bool worldPositionStays) { parent?.children.Remove(this); parent = value; value?.children.Add(this); }
}

public class RectTransform : Transform
{
    public Vector2 anchorMin, anchorMax, sizeDelta, anchoredPosition, pivot = new(.5f, .5f);
    public Vector2 offsetMin { get => anchoredPosition - sizeDelta * pivot; set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += d * (Vector2.one - pivot); } }
    public Vector2 offsetMax { get => anchoredPosition + sizeDelta * (Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += d * pivot; } }
    public Rect rect
    {
        get
        {
            var outer = parent is RectTransform p ? p.rect : default;
            var size = new Vector2(outer.width, outer.height) * (anchorMax - anchorMin) + sizeDelta;
            return new(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
        }
    }
}

public class Camera : Behaviour
{
    public Vector3 WorldToViewportPoint(Vector3 point)
    {
        // Assumes a camera looking along +z with a fixed 60-degree vertical field and a 16:9
        // aspect, ignoring rotation; Unity's Camera uses its own transform, fieldOfView and
        // aspect.
        var v = point - transform.position; var halfHeight = v.z * (float)Math.Tan(Math.PI / 6);
        return new(.5f + v.x / (2 * halfHeight * 16 / 9), .5f + v.y / (2 * halfHeight), v.z);
    }
}

public class Sprite : Object { }
public class Texture : Object { }

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => new(0, 0); public static Vector2 one => new(1, 1);
    public static Vector2 up => new(0, 1); public static Vector2 down => new(0, -1); public static Vector2 right => new(1, 0); public static Vector2 left => new(-1, 0);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
    public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
}

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new(0, 1, 0); public static Vector3 one => new(1, 1, 1);
    public float sqrMagnitude => x * x + y * y + z * z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
}

public record struct Color(float r, float g, float b, float a) { public static Color white => new(1, 1, 1, 1); public static Color black => new(0, 0, 0, 1); }
public record struct Rect(float x, float y, float width, float height) { public Vector2 center => new(x + width / 2, y + height / 2); }

public static class Mathf
{
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}
