/*
 * A single on-screen marker built as a small UI hierarchy: an icon slot as a sprite Image, a
 * RawImage texture fallback, a command diamond and a shadowed distance label. Bind decides which
 * visual is enabled for a target. Show and Hide toggle and place the root, and Show refreshes the
 * label only when the rounded distance changes.
 */
namespace ItemMarkers;

using RoR2;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal sealed class MarkerView
{
    private readonly RectTransform root;
    private readonly Image image;
    private readonly RawImage textureImage;
    private readonly DiamondGraphic diamond;
    private readonly TextMeshProUGUI distanceLabel;
    private readonly PickupIconCache icons;
    /// <summary>
    /// -1 can never equal a rounded distance, which is clamped at 0 or more, so the first Show
    /// always writes the label.
    /// </summary>
    private int previousDistance = -1;

    public MarkerView(RectTransform parent, TMP_FontAsset font, PickupIconCache icons)
    {
        this.icons = icons;
        // Every child uses a centred pivot and anchors, so the offsets place them relative to the
        // marker's centre: the icon 6 units up and the label 22 down.
        root = MakeRect("Marker", parent, new Vector2(90, 84), Vector2.zero);
        image = MakeRect("Item Icon", root, new Vector2(32, 32), new Vector2(0, 6)).gameObject.AddComponent<Image>();
        image.preserveAspect = true; image.raycastTarget = false;
        textureImage = MakeRect("Item Texture", root, new Vector2(32, 32), new Vector2(0, 6)).gameObject.AddComponent<RawImage>();
        textureImage.raycastTarget = false; // the public pickup definition can carry a legacy texture
        diamond = MakeRect("Command Diamond", root, new Vector2(18, 18), new Vector2(0, 6)).gameObject.AddComponent<DiamondGraphic>();
        diamond.raycastTarget = false;
        distanceLabel = MakeRect("Distance", root, new Vector2(90, 22), new Vector2(0, -22)).gameObject.AddComponent<TextMeshProUGUI>();
        if (font) distanceLabel.font = font;
        distanceLabel.fontSize = 14f; distanceLabel.alignment = TextAlignmentOptions.Center;
        distanceLabel.color = Color.white; distanceLabel.raycastTarget = false; distanceLabel.enableWordWrapping = false;
        var shadow = distanceLabel.gameObject.AddComponent<Shadow>(); shadow.effectColor = Color.black; shadow.effectDistance = new Vector2(1f, -1f);
        // New views start hidden until Show is called.
        Hide();
    }

    public void Bind(MarkerTarget target)
    {
        // Command pickers show only the diamond. Other pickups prefer the cached sprite and use
        // the definition's texture only when Resolve returns no sprite. Bind runs only from
        // Select, so a sprite that resolves later shows at the next Select.
        var sprite = target.Command ? null : icons.Resolve(target.Definition);
        image.sprite = sprite; image.enabled = !target.Command && sprite;
        textureImage.texture = target.Definition.iconTexture;
        textureImage.enabled = !target.Command && sprite == null && target.Definition.iconTexture;
        diamond.enabled = target.Command;
        if (target.Command)
        {
            // Lunar equipment is filled with the equipment colour and outlined in the lunar item
            // colour. Anything else uses the definition's base colour with no outline.
            var colour = target.LunarEquipment ? ColorCatalog.GetColor(ColorCatalog.ColorIndex.Equipment) : target.Definition.baseColor;
            diamond.SetColors(colour, target.LunarEquipment, ColorCatalog.GetColor(ColorCatalog.ColorIndex.LunarItem));
        }
    }

    public void Show(Vector2 position, float scale, float distance)
    {
        // Checking activeSelf first avoids calling SetActive every frame on an already visible
        // marker.
        if (!root.gameObject.activeSelf) root.gameObject.SetActive(true);
        root.anchoredPosition = position; root.localScale = Vector3.one * scale;
        // For example, 12.4 rounds to 12. The text is set only when that integer changes, which
        // avoids rebuilding the label mesh every frame.
        var rounded = Mathf.Max(0, Mathf.RoundToInt(distance));
        if (rounded != previousDistance) { distanceLabel.SetText("{0:0} m", rounded); previousDistance = rounded; }
    }
    public void Hide() { if (root.gameObject.activeSelf) root.gameObject.SetActive(false); }

    private static RectTransform MakeRect(string name, Transform parent, Vector2 size, Vector2 offset)
    {
        var go = new GameObject(name, typeof(RectTransform)) { layer = parent.gameObject.layer };
        var rect = go.GetComponent<RectTransform>();
        rect.SetParent(parent, false); rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(.5f, .5f);
        rect.sizeDelta = size; rect.anchoredPosition = offset;
        return rect;
    }
}
