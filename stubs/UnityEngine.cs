// Stand-in for the parts of the Unity engine that the game's scripts call, not Unity itself.
// It does the engine's work for them: a scene of objects, frames with Start and Update,
// coroutines, Instantiate and Destroy, and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

public struct Quaternion { }

public static class Time { public static float deltaTime; }

public static class Mathf
{
    public static float Floor(float f) => (float)Math.Floor(f);
    public static float Round(float f) => (float)Math.Round(f);
}

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Quit here only raises the quitting event and returns, unlike a Unity player, which also
    /// shuts down.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public class WaitForSeconds(float seconds)
{
    public readonly float seconds = seconds;
}

// The objects of the scene now loaded, and the frames that run them.
public static class Scene
{
    public static readonly List<GameObject> objects = new();
    static readonly List<(IEnumerator routine, float resumeAt)> coroutines = new();
    static float time;

    // Loading a new scene takes out every object and coroutine of the old one.
    public static void Load()
    {
        objects.Clear();
        coroutines.Clear();
    }

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        var behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.components)
            .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        foreach (var behaviour in behaviours.Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start", null);
        }
        foreach (var behaviour in behaviours.Where(b => objects.Contains(b.gameObject)))
            Call(behaviour, "Update", null);
        foreach (var coroutine in coroutines.Where(c => time >= c.resumeAt).ToList())
        {
            coroutines.Remove(coroutine);
            Resume(coroutine.routine);
        }
    }

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }

    internal static void Call(Component component, string methodName, object value)
    {
        var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
    }
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject { tag = original.tag };
        copy.transform.position = position;
        copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
        return copy;
    }

    /// <summary>
    /// Destroy takes the object out of the scene at once, unlike Unity, which waits until the end
    /// of the current frame.
    /// </summary>
    public static void Destroy(GameObject obj) => Scene.objects.Remove(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public readonly Transform transform = new();
    internal readonly List<Component> components = new();

    public GameObject() => Scene.objects.Add(this);

    /// <summary>
    /// Only the flag changes here; Unity would also call OnDisable or OnEnable on the object's
    /// scripts.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Here a name that no component has is passed over in silence, while Unity by default logs an
    /// error for a message without a receiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var component in components.ToList())
            Scene.Call(component, methodName, value);
    }
}

public class Transform
{
    public Vector3 position;

    public void Translate(Vector3 translation) =>
        position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Behaviour : Component { public bool enabled = true; }

public class Animation : Behaviour { }

public class Collider2D : Behaviour { }

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Scene.Resume(routine);
}
