// Stand-in for BepInEx.Configuration: a plugin's .cfg file, read and written by Bind.
using System.ComponentModel;
using System.IO;

namespace BepInEx.Configuration;

public class ConfigEntry<T> { public T Value { get; set; } }

public class ConfigFile(string path)
{
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        string current = null;
        foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : [])
        {
            var t = line.Trim();
            if (t.StartsWith('[')) current = t.Trim('[', ']');
            else if (current == section && t.Split('=') is [var k, var v] && k.Trim() == key)
                return new() { Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(v.Trim()) };
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // Appends a new section on each miss, while BepInEx rewrites the whole file when it saves.
        File.AppendAllText(path, $"[{section}]\n## {description}\n{key} = {defaultValue}\n\n");
        return new() { Value = defaultValue };
    }
}
