/*
 * Draws a flat diamond whose four tips touch the middle of each edge of the pixel-adjusted rect,
 * with an optional outline band in a second colour. SetColors stores the colours, and
 * OnPopulateMesh rebuilds the vertices from them.
 */
namespace ItemMarkers;

using UnityEngine;
using UnityEngine.UI;

public sealed class DiamondGraphic : MaskableGraphic
{
    private Color borderColor;
    private bool border;
    /// <summary>
    /// Returns early when nothing changed, so calling it every bind does not mark the mesh dirty
    /// and force a rebuild.
    /// </summary>
    public void SetColors(Color fill, bool hasBorder, Color outline) { if (color == fill && border == hasBorder && borderColor == outline) return; color = fill; border = hasBorder; borderColor = outline; SetVerticesDirty(); }
    protected override void OnPopulateMesh(VertexHelper mesh)
    {
        mesh.Clear();
        // The radius is half the shorter side. An 18×18 rect gives an outer radius of 9.
        var r = GetPixelAdjustedRect(); var c = r.center; var outer = Mathf.Min(r.width, r.height) * .5f;
        // With a border, the fill shrinks by 1.25 and is clamped at 0. For an outer radius of 9,
        // the inner radius is 7.75, which leaves a 1.25-unit band for the outline.
        var inner = border ? Mathf.Max(0f, outer - 1.25f) : outer;
        var u = new[] { Vector2.up, Vector2.right, Vector2.down, Vector2.left };
        // Vertex 0 is the centre, and vertices 1 to 4 are the tips in up, right, down, left order.
        mesh.AddVert(c, color, Vector2.zero);
        for (var i = 0; i < 4; i++) mesh.AddVert(c + u[i] * inner, color, Vector2.zero);
        // Fans from the centre. At i = 3 the modulo gives (0, 4, 1), which closes the last wedge
        // back to the first tip.
        for (var i = 0; i < 4; i++) mesh.AddTriangle(0, i + 1, ((i + 1) % 4) + 1);
        if (!border) return;
        for (var i = 0; i < 4; i++)
        {
            // Each side gets its own four vertices in the outline colour. They cannot share the
            // fill vertices, which carry the fill colour.
            var j = (i + 1) % 4; var start = mesh.currentVertCount;
            mesh.AddVert(c + u[i] * outer, borderColor, Vector2.zero); mesh.AddVert(c + u[j] * outer, borderColor, Vector2.zero);
            mesh.AddVert(c + u[j] * inner, borderColor, Vector2.zero); mesh.AddVert(c + u[i] * inner, borderColor, Vector2.zero);
            mesh.AddTriangle(start, start + 1, start + 2); mesh.AddTriangle(start, start + 2, start + 3);
        }
    }
}
