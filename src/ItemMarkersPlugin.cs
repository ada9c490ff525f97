/*
 * Each frame, disposes and drops the layers whose IsValid is false, then gives each live HUD
 * without a layer a new one sharing the icon cache. On every fifth frame, starting with the first,
 * it collects targets once and lets each layer select from them. Every layer renders each frame. A
 * change of Run.instance clears the icon cache, and OnDestroy disposes all layers.
 */
namespace ItemMarkers;

using BepInEx;
using RoR2;
using RoR2.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>What the loader starts: a marker layer per live HUD, selected every few frames, placed every frame.</summary>
[BepInPlugin("Galvovel.ItemMarkers", "Item Markers", "1.0.0")]
public sealed class ItemMarkersPlugin : BaseUnityPlugin
{
    private const int SelectEveryFrames = 5;
    private readonly Dictionary<HUD, HudMarkerLayer> layers = new();
    private readonly List<MarkerTarget> targets = new();
    private MarkerSettings settings; private PickupIconCache icons; private Run run; private int frame;

    private void Awake() { settings = new MarkerSettings(Config); icons = new PickupIconCache(Logger); }
    private void Update()
    {
        if (run != Run.instance) { run = Run.instance; icons.Clear(); }
        // ToList copies the invalid pairs first, since removing from a dictionary while
        // enumerating it throws.
        foreach (var pair in layers.Where(pair => !pair.Value.IsValid).ToList()) { pair.Value.Dispose(); layers.Remove(pair.Key); }
        foreach (var hud in HUD.readOnlyInstanceList) if (hud && !layers.ContainsKey(hud)) layers[hud] = new HudMarkerLayer(hud, icons);
        if (frame++ % SelectEveryFrames == 0)
        {
            PickupDiscovery.Collect(targets, settings);
            foreach (var layer in layers.Values) layer.Select(targets, settings);
        }
        foreach (var layer in layers.Values) layer.Render(settings);
    }
    private void OnDestroy() { foreach (var layer in layers.Values) layer.Dispose(); layers.Clear(); }
}
