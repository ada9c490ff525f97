// Stand-in for Unity's Addressables: assets from an in-memory table of keys; a load ends at once.
namespace UnityEngine.AddressableAssets;

using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

public static class Addressables
{
    public static readonly Dictionary<object, Object> assets = new();
    public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key) => assets.TryGetValue(key, out var asset) && asset is T found
        ? new(found, null) : new(default, new KeyNotFoundException("No " + typeof(T).Name + " under key " + key));
    public static void Release<T>(AsyncOperationHandle<T> handle) { if (!handle.IsValid()) throw new System.InvalidOperationException("Release of an invalid handle."); }
}

public class AssetReference
{
    public AssetReference(object key) => RuntimeKey = key;
    public object RuntimeKey { get; }
    /// <summary>
    /// Any non-empty string counts as valid here; Unity's AssetReference requires the key to parse
    /// as a GUID.
    /// </summary>
    public bool RuntimeKeyIsValid() => RuntimeKey is string key && key.Length > 0;
}
