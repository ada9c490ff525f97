/*
 * Holds the pure rules behind the markers, with no Unity types: a category per tier name, the
 * distance cut-off, percent scaling, the limit clamp and the projection of a viewport point onto a
 * HUD rect.
 */
namespace ItemMarkers.Core;

using System;

internal enum MarkerCategory { Unknown, Equipment, Tier1, Tier2, Tier3, Boss, Lunar, Void }

internal static class MarkerRules
{
    /// <summary>
    /// Equipment wins over any tier name, and NoTier or any unknown name gives Unknown.
    /// </summary>
    public static MarkerCategory Classify(string tierName, bool equipment) => equipment ? MarkerCategory.Equipment : tierName switch
    {
        "Tier1" => MarkerCategory.Tier1, "Tier2" => MarkerCategory.Tier2, "Tier3" => MarkerCategory.Tier3, "Boss" => MarkerCategory.Boss, "Lunar" => MarkerCategory.Lunar,
        "VoidTier1" or "VoidTier2" or "VoidTier3" or "VoidBoss" => MarkerCategory.Void, _ => MarkerCategory.Unknown,
    };
    /// <summary>
    /// Squared values spare a square root: hideWithin 3 hides a pickup at 2 m (4 &lt; 9) and shows
    /// one at exactly 3 m.
    /// </summary>
    public static bool ShouldShowAtDistance(float sqrDistance, float hideWithin) => sqrDistance >= hideWithin * hideWithin;
    public static float ScaleFromPercent(int percent) => percent / 100f;
    public static int ClampLimit(int limit) => Math.Max(0, Math.Min(60, limit));
}

internal static class MarkerProjection
{
    /// <summary>A viewport point to a position from the rect's centre, held the margins inside each edge.</summary>
    public static bool TryPlace(float x, float y, float z, float width, float height, float marginX, float marginY, out System.Numerics.Vector2 placement)
    {
        placement = default;
        if (z <= 0) return false;
        // With width 1920 and x .2 the offset is -576; x -1 would give -2880, held at -(960 -
        // marginX).
        placement = new(Hold((x - .5f) * width, width / 2 - marginX), Hold((y - .5f) * height, height / 2 - marginY));
        return true;
    }
    private static float Hold(float value, float limit) => Math.Max(-limit, Math.Min(limit, value));
}
