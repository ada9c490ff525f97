/*
 * Runs each job through Scene: a test fills the scene, loads the plug-in, sets config entries,
 * ticks frames and checks the markers the HUD shows. xUnit makes a new instance, and so a new
 * Scene, for every test, but catalog entries registered earlier remain.
 */
namespace ItemMarkers.Tests;

using ItemMarkers.Example;
using RoR2;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;
using static RoR2.ColorCatalog;

/// <summary>Each job through the plug-in as the loader starts it; one class, as the scene's state is static.</summary>
public sealed class JobTests
{
    private readonly Scene scene = new();
    /// <summary>
    /// Bind with the same section and key returns the plug-in's own entry, so setting Value changes
    /// what it reads; use it only after Load.
    /// </summary>
    private void Set<T>(string section, string key, T value) => scene.Plugin.Config.Bind(section, key, value, "").Value = value;
    private string[] Shown() => scene.Markers().Select(m => m.Icon + " " + m.Distance).ToArray();

    [Fact]
    public void Items_and_equipment_get_their_icon_and_distance_but_hidden_undefined_and_filtered_get_none()
    {
        scene.Drop(scene.Define("White", ItemTier.Tier1), new(0, 0, 10));
        scene.Drop(scene.Define("Equipment", null), new(0, 0, 20));
        scene.Drop(scene.Define("Hidden", ItemTier.Tier1, hidden: true), new(0, 0, 5));
        scene.Drop(new PickupIndex(-1), new(0, 0, 6));
        scene.Drop(scene.Define("Boss", ItemTier.Boss), new(0, 0, 7));
        // Show Boss is switched off before the first Tick, so the first selection already leaves
        // the boss out. The hidden item and index -1, which has no pickup def, get no marker
        // either.
        scene.Load(); Set("Filters", "Show Boss", false); scene.Tick();
        Assert.Equal(new[] { "White 10 m", "Equipment 20 m" }, Shown());
    }

    [Fact]
    public void Command_essence_draws_one_diamond_only_for_an_agreeing_picker_made_from_the_prefab()
    {
        var white = scene.Define("White", ItemTier.Tier1);
        // Both options are Tier1, so this cube agrees and gets a diamond filled with their shared
        // base colour and no border.
        scene.Cube(new(0, 0, 10), white, scene.Define("Other white", ItemTier.Tier1));
        scene.Cube(new(0, 0, 11), scene.Define("Lunar equipment", null, lunar: true));
        // This cube and the next three each break one condition: delusion choice, rebirth choice,
        // another asset id, or no persistent listener. The cube at 16 m mixes tiers.
        scene.Cube(new(0, 0, 12), white).isDelusionChoice = true;
        scene.Cube(new(0, 0, 13), white).isRebirthChoice = true;
        scene.Cube(new(0, 0, 14), white).GetComponent<NetworkIdentity>().assetId = new(1, 2);
        scene.Cube(new(0, 0, 15), white).onPickupSelected = new();
        scene.Cube(new(0, 0, 16), white, scene.Define("Green", ItemTier.Tier2));
        scene.Load(); scene.Tick();
        var markers = scene.Markers();
        Assert.Equal(new[] { "diamond 10 m", "diamond 11 m" }, Shown());
        Assert.Equal((PickupCatalog.GetPickupDef(white).baseColor, null), (markers[0].Fill, markers[0].Border));
        Assert.Equal((GetColor(ColorIndex.Equipment), GetColor(ColorIndex.LunarItem)), (markers[1].Fill, markers[1].Border));
    }

    [Fact]
    public void Only_the_nearest_maximum_outside_the_hide_distance_are_shown_and_a_new_limit_applies_at_the_next_frame()
    {
        foreach (var z in new[] { 9, 4, 12, 2, 6 }) scene.Drop(scene.Define("White", ItemTier.Tier1), new(0, 0, z));
        // Hide within 3 drops the pickup at 2 m, and a maximum of 3 keeps the ones at 4, 6 and 9
        // m.
        scene.Load(); Set("Markers", "Maximum markers", 3); Set("Markers", "Hide within distance", 3f); scene.Tick();
        Assert.Equal(new[] { "White 4 m", "White 6 m", "White 9 m" }, Shown());
        // The next Tick is frame 1, when no selection runs, yet the test expects only one marker,
        // so the new limit must apply at once.
        Set("Markers", "Maximum markers", 1); scene.Tick();
        Assert.Equal(new[] { "White 4 m" }, Shown());
        Set("Markers", "Maximum markers", 0); scene.Tick(5);
        Assert.Empty(Shown());
    }

    [Fact]
    public void Position_and_scale_follow_the_camera_and_size_and_markers_hide_behind_it_without_a_run_or_camera()
    {
        scene.Drop(scene.Define("White", ItemTier.Tier1), new(0, -.8f, 10));
        scene.Load(); scene.Tick();
        Assert.Equal(new Marker("White", null, null, Vector2.zero, 1, "10 m"), scene.Markers()[0]);
        // The pickup falls far left of the view, so the marker is held at the left edge: x = -960
        // + 45 × 1.5 = -892.5.
        scene.Camera.transform.position = new(100, 0, 0); Set("Markers", "Marker size", 150); scene.Tick();
        Assert.Equal(new Marker("White", null, null, new(-960 + 45 * 1.5f, 0), 1.5f, "10 m"), scene.Markers()[0]);
        scene.Camera.transform.position = new(0, 0, 20); scene.Tick();
        Assert.Empty(Shown());
        // A destroyed Run leaves Run.instance pointing at an object that tests false, and no
        // markers show until a new Run sets it.
        scene.Camera.transform.position = default; Object.Destroy(scene.Run.gameObject); scene.Tick();
        Assert.Empty(Shown());
        new GameObject("Run").AddComponent<Run>(); scene.Tick();
        Assert.Single(Shown());
        Object.Destroy(scene.Camera.gameObject); scene.Tick();
        Assert.Empty(Shown());
    }

    [Fact]
    public void Icons_come_from_the_sprite_then_addressables_then_the_texture_and_failures_are_logged_five_times_a_run()
    {
        scene.Drop(scene.Define("Sprite", ItemTier.Tier1), new(0, 0, 2));
        scene.Drop(scene.Define("Loads", ItemTier.Tier1, icon: "key"), new(0, 0, 3));
        scene.Drop(scene.Define("Texture", ItemTier.Tier1, icon: "texture"), new(0, 0, 4));
        for (var i = 0; i < 7; i++) scene.Drop(scene.Define("Fails " + i, ItemTier.Tier1, icon: "bad key"), new(0, 0, 5 + i));
        var log = new StringWriter(); Console.SetOut(log);
        scene.Load(); scene.Tick();
        Assert.Equal(new[] { "Sprite", "Loads (addressable)", "Texture (texture)", "Fails 0 (texture)" }, scene.Markers().Take(4).Select(m => m.Icon));
        (int, int) Logged() => (log.ToString().Split("could not load/release pickup icon 'Fails").Length - 1, log.ToString().Split("suppressed until the next run").Length - 1);
        Assert.Equal((5, 1), Logged());
        // A new Run makes the plug-in clear its icon cache, so the failures are retried and both
        // counts double.
        new GameObject("Run").AddComponent<Run>(); scene.Tick(5);
        Assert.Equal((10, 2), Logged());
    }

    [Fact]
    public void A_hud_that_loses_its_layer_gets_a_new_one_a_new_hud_gets_its_own_and_destroying_the_plugin_removes_them()
    {
        scene.Drop(scene.Define("White", ItemTier.Tier1), new(0, 0, 10));
        scene.Load(); scene.Tick();
        // Replacing the container leaves the layer invalid; the same Tick disposes it and gives
        // the HUD a layer in the new container.
        var old = scene.Hud.mainContainer; scene.Hud.mainContainer = new GameObject("MainContainer", typeof(RectTransform)); scene.Tick();
        Assert.Empty(old.transform.children);
        Assert.Single(scene.Hud.mainContainer.transform.children);
        // The destroyed HUD stays in the static list but tests false, so only the new HUD gets a
        // layer.
        Object.Destroy(scene.Hud.gameObject); var hud = scene.NewHud(); scene.Tick(5);
        Assert.Single(scene.Markers(hud));
        scene.Plugin.gameObject.SendMessage("OnDestroy");
        Assert.Empty(hud.mainContainer.transform.children);
    }
}
