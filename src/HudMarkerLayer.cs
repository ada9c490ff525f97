/*
 * Keeps a pool of marker views under a full-screen rect on one HUD and drives them in two steps.
 * Select filters the supplied targets by distance, keeps a capped nearest set and binds one view
 * per kept target by index. Render runs against that same set, rechecks each target and positions
 * or hides its view. Select must run before Render, because Render reads views[i] for every index
 * in nearest and only Select grows the pool to cover them. Dispose destroys the created hierarchy.
 */
namespace ItemMarkers;

using RoR2;
using RoR2.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ItemMarkers.Core;

internal sealed class HudMarkerLayer : System.IDisposable
{
    private readonly HUD hud;
    private readonly RectTransform root;
    private readonly List<MarkerView> views = new(60);
    private readonly NearestMarkers<MarkerTarget> nearest = new();
    private readonly TMP_FontAsset font;
    private readonly PickupIconCache icons;
    public HudMarkerLayer(HUD hud, PickupIconCache icons)
    {
        this.hud = hud; this.icons = icons;
        // The new object takes the main container's layer so the HUD's UI camera renders it.
        var go = new GameObject("Galvovel.ItemMarkers.Hud", typeof(RectTransform)) { layer = hud.mainContainer.layer };
        root = go.GetComponent<RectTransform>();
        root.SetParent(hud.mainContainer.transform, false);
        root.anchorMin = Vector2.zero; root.anchorMax = Vector2.one; root.offsetMin = root.offsetMax = Vector2.zero;
        // Reuses the font of the first text component in the HUD, inactive ones included, and
        // falls back to the TextMeshPro default font when there is none.
        var nativeText = hud.GetComponentInChildren<TMP_Text>(true); font = nativeText ? nativeText.font : TMP_Settings.defaultFontAsset;
    }

    /// <summary>
    /// Becomes false once the HUD, the container or the root is destroyed, or the root has been
    /// moved elsewhere. This lets a caller detect that the layer needs rebuilding.
    /// </summary>
    public bool IsValid => hud && root && hud.mainContainer && root.parent == hud.mainContainer.transform;
    public void Select(List<MarkerTarget> targets, MarkerSettings settings)
    {
        nearest.Clear();
        var camera = hud.cameraRigController ? hud.cameraRigController.sceneCam : null;
        if (!camera) { Hide(); return; }
        // Distances are measured from the followed body when there is one, otherwise from the
        // camera.
        var origin = hud.targetBodyObject ? hud.targetBodyObject.transform.position : camera.transform.position;
        foreach (var target in targets)
        {
            if (!target.IsAlive) continue;
            // Squared distance avoids a square root per target. A root is taken only for a shown
            // marker in Render.
            var sqr = (target.Source.transform.position - origin).sqrMagnitude;
            if (!MarkerRules.ShouldShowAtDistance(sqr, settings.HideWithinDistance.Value)) continue;
            nearest.Consider(target, sqr, target.Identity, settings.MaximumMarkers.Value);
        }
        while (views.Count < nearest.Count) views.Add(new MarkerView(root, font, icons));
        for (var i = 0; i < views.Count; i++) if (i < nearest.Count) views[i].Bind(nearest[i]); else views[i].Hide();
    }

    public void Render(MarkerSettings settings)
    {
        var camera = hud.cameraRigController ? hud.cameraRigController.sceneCam : null;
        // With no usable camera, an inactive HUD, no run, or a limit of 0, every view is hidden
        // and no projection is attempted.
        if (!camera || !camera.isActiveAndEnabled || !hud.mainContainer.activeInHierarchy || !Run.instance || settings.MaximumMarkers.Value == 0) { Hide(); return; }
        var origin = hud.targetBodyObject ? hud.targetBodyObject.transform.position : camera.transform.position;
        var scale = MarkerRules.ScaleFromPercent(settings.MarkerSize.Value);
        for (var i = 0; i < nearest.Count; i++)
        {
            var target = nearest[i];
            // Settings and pickups can change between Select calls. Liveness, the clamped limit
            // and the category, temporary and rental filters are therefore checked again each
            // frame.
            if (!target.IsAlive || i >= MarkerRules.ClampLimit(settings.MaximumMarkers.Value) || !settings.Allows(target.Category, target.Pickup.isTempItem, target.Pickup.isRental))
            {
                views[i].Hide();
                continue;
            }
            var worldSqr = (target.Source.transform.position - origin).sqrMagnitude;
            if (!MarkerRules.ShouldShowAtDistance(worldSqr, settings.HideWithinDistance.Value)) { views[i].Hide(); continue; }
            // Projects the point raised above the pickup into viewport space. The z component
            // carries depth for TryPlace.
            var normalised = camera.WorldToViewportPoint(target.Position);
            // The two size values grow with the marker scale and are passed to TryPlace together
            // with the root's size.
            if (!MarkerProjection.TryPlace(normalised.x, normalised.y, normalised.z, root.rect.width, root.rect.height,
                45f * scale, 48f * scale, out var placement)) { views[i].Hide(); continue; }
            views[i].Show(new Vector2(placement.X, placement.Y), scale, Mathf.Sqrt(worldSqr));
        }
    }
    public void Hide() { foreach (var view in views) view.Hide(); }
    public void Dispose() { if (root) Object.Destroy(root.gameObject); views.Clear(); nearest.Clear(); }
}
