using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One half of a torn CV: its half of the snapshot, with a serrated edge of teeth points, each
/// amplitude deep, on the torn side (the right side of the left half, the left of the right half).
/// </summary>
public class TornTextureGraphic : RawImage
{
    public bool leftHalf;
    public int teeth = 20;
    public float amplitude = 8f;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        Rect r = rectTransform.rect;
        float straightX = leftHalf ? r.xMin : r.xMax;
        float tornX = leftHalf ? r.xMax : r.xMin;
        float inward = leftHalf ? -1f : 1f;
        int points = teeth * 2;

        // A strip from the straight edge to the torn one; every other point of the torn edge is cut
        // in by the amplitude, which makes one tooth per two points.
        for (int i = 0; i <= points; i++)
        {
            float y = r.yMin + r.height * i / points;
            float x = tornX + (i % 2 == 1 ? inward * amplitude : 0f);
            vh.AddVert(new Vector3(straightX, y), color, UV(r, straightX, y));
            vh.AddVert(new Vector3(x, y), color, UV(r, x, y));
            if (i > 0)
            {
                int v = vh.currentVertCount - 4;
                vh.AddTriangle(v, v + 1, v + 3);
                vh.AddTriangle(v + 3, v + 2, v);
            }
        }
    }

    private Vector2 UV(Rect r, float x, float y)
    {
        return new Vector2(uvRect.x + uvRect.width * (x - r.xMin) / r.width, uvRect.y + uvRect.height * (y - r.yMin) / r.height);
    }
}
