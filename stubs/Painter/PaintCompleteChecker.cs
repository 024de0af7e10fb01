// Stand-in for the painting toolkit's PaintCompleteChecker, which measures how much of a shape the
// pen has covered. Placeholder textures hold no pixels, so the shape is the whole texture area:
// width x height local units centred on this object (one pixel per local unit), cut into square
// cells of gridSize pixels. A drawn point covers the cells whose centre lies within the brush radius
// (half the pen texture's width times brushScale) of the stroke, which runs from the previous point
// of the same stroke. Points are screen positions, turned into world ones through Camera.main.
using System;
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    int columns, rows;
    float cellSize, radius, width, height;
    bool[] covered;
    int coveredCount;
    bool inStroke;
    Vector2 lastPoint;

    public float Progress
    {
        get { return covered == null || covered.Length == 0 ? 0f : (float)coveredCount / covered.Length; }
    }

    public void SetDataByTexture(Texture2D tex, Texture penTex, float brushScale, int gridSize)
    {
        width = tex.width;
        height = tex.height;
        cellSize = Math.Max(1, gridSize);
        columns = (int)Math.Ceiling(width / cellSize);
        rows = (int)Math.Ceiling(height / cellSize);
        radius = penTex.width * brushScale * 0.5f;
        covered = new bool[columns * rows];
        Reset();
    }

    public void Drawing(Vector3 screenPos)
    {
        Vector3 local = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        Vector2 p = new Vector2(local.x + width * 0.5f, local.y + height * 0.5f);
        Vector2 from = inStroke ? lastPoint : p;
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                int i = y * columns + x;
                Vector2 centre = new Vector2((x + 0.5f) * cellSize, (y + 0.5f) * cellSize);
                if (!covered[i] && DistanceToSegment(centre, from, p) <= radius)
                {
                    covered[i] = true;
                    coveredCount++;
                }
            }
        }
        lastPoint = p;
        inStroke = true;
    }

    public void EndDraw()
    {
        inStroke = false;
    }

    public void Reset()
    {
        if (covered != null)
            Array.Clear(covered, 0, covered.Length);
        coveredCount = 0;
        inStroke = false;
    }

    static float DistanceToSegment(Vector2 c, Vector2 a, Vector2 b)
    {
        float dx = b.x - a.x, dy = b.y - a.y;
        float lengthSq = dx * dx + dy * dy;
        float t = lengthSq == 0f ? 0f : Math.Clamp(((c.x - a.x) * dx + (c.y - a.y) * dy) / lengthSq, 0f, 1f);
        float ex = c.x - (a.x + t * dx), ey = c.y - (a.y + t * dy);
        return (float)Math.Sqrt(ex * ex + ey * ey);
    }
}
