// Stand-in for UnityEngine: the types the plugin uses, and a frame loop of 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SN = System.Numerics;

namespace UnityEngine;

/// <summary>
/// Only the letters, numbered from 0; Unity's KeyCode has many more keys and gives A the value 97.
/// </summary>
public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

public static class Input { internal static KeyCode? down; public static bool GetKeyDown(KeyCode key) => key == down; }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static implicit operator SN.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(SN.Vector3 v) => new(v.X, v.Y, v.Z);
    /// <summary>
    /// A zero vector becomes NaN here, while Unity sets a vector this short to zero.
    /// </summary>
    public void Normalize() => this = SN.Vector3.Normalize(this);
    public static Vector3 operator +(Vector3 a, Vector3 b) => (SN.Vector3)a + (SN.Vector3)b;
    public static Vector3 operator *(Vector3 a, float f) => (SN.Vector3)a * f;
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    const float D = MathF.PI / 180;
    SN.Quaternion q;
    public static Quaternion Euler(float x, float y, float z) => new() { q = SN.Quaternion.CreateFromYawPitchRoll(y * D, x * D, z * D) };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };
    public static Vector3 operator *(Quaternion a, Vector3 v) => SN.Vector3.Transform(v, a.q);
}

public class Transform { public Vector3 position; public Quaternion rotation = Quaternion.Euler(0, 0, 0); public Vector3 forward => rotation * new Vector3(0, 0, 1); }

public class Object
{
    bool destroyed;
    public string name;
    static bool Live(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => Live(a) ? (object)a == b : !Live(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Marks the object destroyed at once; Unity destroys it only after the current frame's
    /// updates.
    /// </summary>
    public static void Destroy(Object o) { o.destroyed = true; if (o is GameObject g) g.components.ForEach(c => c.destroyed = true); }
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name) { transform = { position = position, rotation = rotation } };
        foreach (var c in original.components) g.Add((Component)c.MemberwiseClone());
        return g;
    }
}

public class GameObject : Object
{
    internal List<Component> components = [];
    public Transform transform = new();
    public GameObject(string name) => this.name = name;
    public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    internal Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        // Only Awake and Update are ever invoked; Unity also calls Start before the first Update.
        if (c is MonoBehaviour m) { MonoBehaviour.live.Add(m); m.Call("Awake"); }
        return c;
    }
}

public class Component : Object { public GameObject gameObject; public Transform transform => gameObject.transform; }

public class Animator : Component { public bool enabled { get; set; } = true; }

public class Camera : Component { public static Camera main; }

public class WaitForSeconds(float seconds) { internal float seconds = seconds; }

public class MonoBehaviour : Component
{
    internal static List<MonoBehaviour> live = [];
    /// <summary>
    /// Coroutines keep running after their owner is destroyed, which Unity stops.
    /// </summary>
    internal static List<(IEnumerator routine, int frame)> coroutines = [];
    static int frame;

    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public void StartCoroutine(IEnumerator routine) => Resume(routine);

    static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add((routine, frame + (routine.Current is WaitForSeconds w ? (int)Math.Round(w.seconds * 60) : 1)));
    }

    internal static void Frame()
    {
        frame++;
        foreach (var m in live.ToArray()) if (m != null) m.Call("Update");
        foreach (var c in coroutines.ToArray())
            if (c.frame <= frame) { coroutines.Remove(c); Resume(c.routine); }
    }
}

public class AssetBundle
{
    string[][] assets;
    public static AssetBundle LoadFromFile(string path) =>
        File.Exists(path) ? new() { assets = File.ReadAllLines(path).Select(l => l.Split(' ')).ToArray() } : null;
    public string[] GetAllAssetNames() => assets.Select(a => a[0]).ToArray();
    public T LoadAsset<T>(string name) where T : Object
    {
        if (assets.FirstOrDefault(a => a[0] == name) is not { } asset) return null;
        var g = new GameObject(Path.GetFileNameWithoutExtension(name));
        foreach (var c in asset.Skip(1)) g.Add((Component)Activator.CreateInstance(Type.GetType("UnityEngine." + c)));
        return g as T;
    }
}
