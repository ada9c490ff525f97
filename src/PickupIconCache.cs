/*
 * Finds the sprite for a pickup definition. It returns the definition's own icon sprite when
 * present, otherwise looks up its addressable icon reference through an asynchronous cache keyed
 * by the runtime key. Each cache entry is a SpriteRequest that wraps one addressable load handle
 * and releases it on Dispose. Load and release failures are logged with a cap that Clear resets.
 */
namespace ItemMarkers;

using BepInEx.Logging;
using ItemMarkers.Core;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

internal sealed class PickupIconCache
{
    private readonly AsyncAssetCache<object, Sprite> sprites;
    private readonly ManualLogSource log; private int failures;
    public PickupIconCache(ManualLogSource log) { this.log = log; sprites = new(key => new SpriteRequest(key), ReportFailure); }

    public Sprite Resolve(PickupDef definition)
    {
        var iconSprite = definition.GetIcon(); if (iconSprite) return iconSprite;
        var iconReference = definition.GetIconReference();
        // Gives null when the definition has neither an icon sprite nor a valid addressable
        // reference.
        return iconReference != null && iconReference.RuntimeKeyIsValid() ? sprites.Get(iconReference.RuntimeKey) : null;
    }
    public void Clear() { sprites.Clear(); failures = 0; }
    private void ReportFailure(object key, System.Exception error)
    {
        // Failures 0 to 4 are logged in full, the sixth prints one suppression notice, and later
        // ones are silent until Clear resets the count.
        if (failures < 5) log.LogWarning("ItemMarkers could not load/release pickup icon '" + key + "': " + error);
        else if (failures == 5) log.LogWarning("Further pickup icon errors are suppressed until the next run.");
        failures++;
    }

    private sealed class SpriteRequest : IAssetRequest<Sprite>
    {
        private AsyncOperationHandle<Sprite> handle; private bool released;
        public SpriteRequest(object key) => handle = Addressables.LoadAssetAsync<Sprite>(key);
        /// <summary>
        /// Once released, the request reports not done, so Asset and Error both return null.
        /// </summary>
        public bool IsDone => !released && handle.IsValid() && handle.IsDone;
        public Sprite Asset => IsDone && handle.Status == AsyncOperationStatus.Succeeded ? handle.Result : null;
        /// <summary>
        /// A failed handle without an exception still yields an error object, so the failure is
        /// reported either way.
        /// </summary>
        public System.Exception Error => IsDone && handle.Status == AsyncOperationStatus.Failed ? handle.OperationException ?? new System.InvalidOperationException("Addressable sprite load failed.") : null;
        /// <summary>
        /// The released flag makes repeated calls harmless, and the handle is released only when it
        /// is still valid.
        /// </summary>
        public void Dispose() { if (released) return; released = true; if (handle.IsValid()) Addressables.Release(handle); handle = default; }
    }
}
