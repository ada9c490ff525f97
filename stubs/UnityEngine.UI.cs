// Stand-in for Unity's uGUI: meshes are built, never drawn.
namespace UnityEngine.UI;

using System.Collections.Generic;

public class Graphic : Behaviour
{
    private readonly VertexHelper built = new(); private bool dirty = true;
    public Color color = Color.white; public bool raycastTarget = true;
    public void SetVerticesDirty() => dirty = true;
    protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    public Rect GetPixelAdjustedRect() => ((RectTransform)transform).rect;
    public VertexHelper mesh { get { if (dirty) OnPopulateMesh(built); dirty = false; return built; } }
}
public class MaskableGraphic : Graphic { }

public class VertexHelper
{
    public readonly List<(Vector2 position, Color color)> vertices = new(); public readonly List<int> triangles = new();
    public int currentVertCount => vertices.Count;
    public void Clear() { vertices.Clear(); triangles.Clear(); }
    /// <summary>
    /// The uv is dropped here; Unity's VertexHelper stores it with each vertex.
    /// </summary>
    public void AddVert(Vector2 position, Color color, Vector2 uv) => vertices.Add((position, color));
    public void AddTriangle(int a, int b, int c) => triangles.AddRange(new[] { a, b, c });
}

public class Image : MaskableGraphic { public Sprite sprite; public bool preserveAspect; }
public class RawImage : MaskableGraphic { public Texture texture; }
public class Shadow : Behaviour { public Color effectColor; public Vector2 effectDistance; }
