// Stand-in for BepInEx.Configuration: entries kept in memory, one per section and key.
namespace BepInEx.Configuration;

using System.Collections.Generic;

public sealed class ConfigEntry<T> { public T Value { get; set; } }

public class ConfigFile
{
    private readonly Dictionary<string, object> entries = new();
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
        (ConfigEntry<T>)(entries.TryGetValue(section + "." + key, out var entry) ? entry : entries[section + "." + key] = new ConfigEntry<T> { Value = defaultValue });
}
