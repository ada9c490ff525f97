/*
 * Binds the marker and filter entries to the loader's config once and keeps the entries, so a
 * value changed after binding is seen on the next read. One Show entry is bound per MarkerCategory
 * value, in enum order, so Allows indexes the array by the category's int value. A pickup passes
 * only if its category is shown and it is not a temporary item or rental whose filter is off.
 */
namespace ItemMarkers;

using BepInEx.Configuration;
using ItemMarkers.Core;
using System;
using System.Linq;

/// <summary>The loader's config entries, read each frame.</summary>
internal sealed class MarkerSettings
{
    private readonly ConfigEntry<bool>[] shown;
    private readonly ConfigEntry<bool> temporary, rental;
    public MarkerSettings(ConfigFile config)
    {
        MaximumMarkers = config.Bind("Markers", "Maximum markers", 10, "Markers for the nearest pickups, 0 to 60.");
        HideWithinDistance = config.Bind("Markers", "Hide within distance", 0f, "No marker within this many metres.");
        MarkerSize = config.Bind("Markers", "Marker size", 100, "Percent.");
        shown = ((MarkerCategory[])Enum.GetValues(typeof(MarkerCategory))).Select(c => config.Bind("Filters", "Show " + c, true, "Mark " + c + " pickups.")).ToArray();
        temporary = config.Bind("Filters", "Show temporary items", true, "Mark items that decay.");
        rental = config.Bind("Filters", "Show rentals", true, "Mark rented pickups.");
    }
    public ConfigEntry<int> MaximumMarkers { get; }
    public ConfigEntry<float> HideWithinDistance { get; }
    public ConfigEntry<int> MarkerSize { get; }
    public bool Allows(MarkerCategory category, bool isTempItem, bool isRental) => shown[(int)category].Value && (!isTempItem || temporary.Value) && (!isRental || rental.Value);
}
