// Stand-in for BepInEx: the plugin attribute and base class, its logger and the plugin folder.
using System;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx;

/// <summary>
/// Drops the version, which BepInEx keeps as the attribute's Version.
/// </summary>
public class BepInPlugin(string guid, string name, string version) : Attribute { public string GUID = guid, Name = name; }

public static class Paths { public static string PluginPath => Path.Combine(AppContext.BaseDirectory, "BepInEx", "plugins"); }

public class ManualLogSource(string source)
{
    void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{source}] {data}");
    public void LogInfo(object data) => Log("Info", data);
    public void LogWarning(object data) => Log("Warning", data);
    public void LogError(object data) => Log("Error", data);
}

public class BaseUnityPlugin : MonoBehaviour
{
    public ConfigFile Config { get; }
    protected ManualLogSource Logger { get; }
    protected BaseUnityPlugin()
    {
        var info = GetType().GetCustomAttribute<BepInPlugin>();
        Config = new ConfigFile(Path.Combine(AppContext.BaseDirectory, "BepInEx", "config", info.GUID + ".cfg"));
        Logger = new ManualLogSource(info.Name);
    }
}
