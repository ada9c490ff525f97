/*
 * Tests for the marker core: nearest-marker selection with a clamped limit, distance hiding,
 * screen projection with edge holding, tier classification, and an asynchronous asset cache that
 * reports failures. Each test feeds small literal inputs to the public API and checks exact
 * outputs.
 */
namespace ItemMarkers.Tests;

using ItemMarkers.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public sealed class RuleTests
{
    [Fact]
    public void Nearest_keeps_the_clamped_limit_nearest_first_and_orders_ties_by_identity()
    {
        var nearest = new NearestMarkers<string>();
        // With limit 3, "a" at 1 and both 4s are kept. "c" at 9 and "far" at 16 drop out. The tie
        // at 4 is ordered by identity, so 2 comes before 8.
        foreach (var (item, sqr, identity) in new[] { ("c", 9f, 3), ("a", 1f, 5), ("tie high", 4f, 8), ("tie low", 4f, 2), ("far", 16f, 1) }) nearest.Consider(item, sqr, identity, 3);
        Assert.Equal(new[] { "a", "tie low", "tie high" }, Enumerable.Range(0, nearest.Count).Select(i => nearest[i]));
        nearest.Clear();
        // Asking for 100 of 70 candidates keeps 60, which shows the upper clamp.
        for (var i = 0; i < 70; i++) nearest.Consider("x", i, i, 100);
        Assert.Equal(60, nearest.Count);
        nearest.Clear(); nearest.Consider("x", 1, 1, -3);
        Assert.Equal(0, nearest.Count);
    }

    [Fact]
    public void Distance_hides_only_inside_the_hide_distance_and_zero_hides_nothing()
    {
        // At hide distance 3, 9 is shown and 8.9 is hidden, so the exact boundary counts as
        // visible.
        Assert.Equal(new[] { false, true, true }, new[] { (8.9f, 3f), (9f, 3f), (0f, 0f) }.Select(c => MarkerRules.ShouldShowAtDistance(c.Item1, c.Item2)));
    }

    [Fact]
    public void Projection_hides_behind_the_camera_and_holds_off_screen_points_at_the_edge()
    {
        Assert.False(MarkerProjection.TryPlace(.5f, .5f, 0, 200, 100, 10, 20, out _));
        Assert.True(MarkerProjection.TryPlace(.75f, .25f, 5, 200, 100, 10, 20, out var inside));
        // 0.75 of 200 less half-width gives 50. The raw -3 x would be -700, held at -(100-10) =
        // -90. The raw 2 y would be 150, held at 50-20 = 30.
        Assert.True(MarkerProjection.TryPlace(-3f, 2f, 5, 200, 100, 10, 20, out var held));
        Assert.Equal((50f, -25f, -90f, 30f), (inside.X, inside.Y, held.X, held.Y));
    }

    [Fact]
    public void Classify_follows_the_tier_name_and_equipment()
    {
        Assert.Equal("Tier1 Tier2 Tier3 Boss Lunar Void Void Unknown Equipment",
            string.Join(" ", "Tier1 Tier2 Tier3 Boss Lunar VoidTier1 VoidBoss NoTier".Split(' ').Select(tier => MarkerRules.Classify(tier, false)).Append(MarkerRules.Classify("Tier1", true))));
    }

    /// <summary>
    /// Dispose throws whenever an asset is loaded, so releasing "ok" becomes a reported failure.
    /// </summary>
    private sealed class Request : IAssetRequest<string>
    {
        public bool IsDone { get; set; }
        public string Asset { get; set; }
        public Exception Error { get; set; }
        public void Dispose() { if (Asset != null) throw new InvalidOperationException("release"); }
    }

    [Fact]
    public void Cache_gives_the_asset_once_done_reports_a_failure_once_until_clear_and_reports_a_failed_release()
    {
        var requests = new Dictionary<string, Request> { ["ok"] = new() { Asset = "sprite" }, ["bad"] = new() { IsDone = true, Error = new Exception("load") } };
        var started = new List<string>(); var reports = new List<string>();
        var cache = new AsyncAssetCache<string, string>(key => { started.Add(key); return requests[key]; }, (key, error) => reports.Add(key + ": " + error.Message));
        Assert.Null(cache.Get("ok"));
        requests["ok"].IsDone = true;
        Assert.Equal("sprite", cache.Get("ok"));
        // The second Get is neither restarted nor reported again.
        Assert.Null(cache.Get("bad")); Assert.Null(cache.Get("bad"));
        Assert.Equal(new[] { "ok", "bad" }, started);
        // Clear releases "ok", which fails. After that, "bad" loads again and is reported a second
        // time.
        cache.Clear(); cache.Get("bad");
        Assert.Equal(new[] { "bad: load", "ok: release", "bad: load" }, reports);
    }
}
