// Stand-in for the BepInEx mod loader: the plug-in base class and attribute.
namespace BepInEx;

using System;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public sealed class BepInPlugin : Attribute { public BepInPlugin(string guid, string name, string version) { } }

public class BaseUnityPlugin : MonoBehaviour
{
    protected BaseUnityPlugin() => Logger = new ManualLogSource(GetType().Name);
    public ConfigFile Config { get; } = new();
    protected ManualLogSource Logger { get; }
}
