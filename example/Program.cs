// Plays the loader and the game: builds a small scene, adds the plug-in as BepInEx does, ticks frames and prints what the HUD shows.
using ItemMarkers.Example;
using RoR2;
using System;

// Every definition and placement comes before the call to Load, and markers are read only after
// the frames have been ticked.
var scene = new Scene();
scene.Drop(scene.Define("White item", ItemTier.Tier1), new(2, 0, 10));
scene.Drop(scene.Define("Green item", ItemTier.Tier2, icon: "key"), new(-6, 1, 25));
scene.Drop(scene.Define("Red item", ItemTier.Tier3, icon: "texture"), new(60, 0, 40));
scene.Drop(scene.Define("Lunar item", ItemTier.Lunar, icon: "bad key"), new(0, -3, 15));
scene.Drop(scene.Define("Hidden item", ItemTier.Tier1, hidden: true), new(0, 0, 5));
// A null tier is passed here, unlike the item definitions above it.
scene.Drop(scene.Define("Equipment", null), new(4, 0, 30));
scene.Drop(scene.Define("Boss item", ItemTier.Boss), new(0, 0, -8));
scene.Cube(new(-3, 0, 8), scene.Define("Lunar equipment", null, lunar: true));
// Cube takes one definition or more; this call is given two.
scene.Cube(new(5, 0, 20), scene.Define("Void item", ItemTier.VoidTier1), scene.Define("Other void item", ItemTier.VoidTier1));
scene.Load();
scene.Tick(10);
Console.WriteLine("Markers on the HUD (screen 1920x1080, positions from its centre):");
// The { } patterns print fill and border only when that property is non-null, and the "0" format
// rounds each position to a whole number.
foreach (var m in scene.Markers())
    Console.WriteLine($"  {m.Icon}{(m.Fill is { } fill ? $" fill {fill}" : "")}{(m.Border is { } border ? $" border {border}" : "")}"
        + $" at ({m.Position.x:0}, {m.Position.y:0}) scale {m.Scale} label \"{m.Distance}\"");
