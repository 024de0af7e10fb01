/*
 * Splits a flat rectangle the size of a texture into two textured meshes along the line through
 * two points. Cut sizes the rectangle from the texture, finds where that line meets the lines of
 * the four edges, keeps the crossings that land inside, and picks which pair of edges is crossed.
 * That case fixes the vertex, UV and triangle layout of both pieces, which go to the MeshFilter
 * and MeshRenderer of the first two entries in slices. OnDestroy frees the mesh held by every
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class Slice : MonoBehaviour
{
    /// <summary>
    /// Cut reads index 0 and 1, so the list needs at least two entries, each with a MeshFilter and
    /// a MeshRenderer; index 0 gets the first piece, index 1 the second.
    /// </summary>
    public List<Transform> slices;
    void Start()
    {

    }

    void Update()
    {
    }

    // The meshes that Cut made go with the slice.
    void OnDestroy()
    {
        foreach (Transform t in slices) Destroy(t.GetComponent<MeshFilter>().mesh);
    }

    /// <summary>
    /// Names the two rectangle edges the cut line crosses; Cut picks one, and it selects the vertex
    /// layout of both pieces.
    /// </summary>
    enum IntersectPlace
    {
        eLeftTop,
        eLeftRight,
        eLeftBottom,
        eRightTop,
        eRightBottom,
        eTopBottom
    }

    /// <summary>
    /// Only the x and y of pos1 and pos2 are used; the rectangle is centred on the local origin in
    /// the z = 0 plane, and each call assigns new meshes.
    /// </summary>
    public void Cut(Texture texture, Vector3 pos1, Vector3 pos2)
    {
        // Pixels become units at 100 per unit: a 512 by 256 texture gives w = 5.12 and h = 2.56,
        // so the rectangle spans x from -2.56 to 2.56 and y from -1.28 to 1.28.
        float w = texture.width / 100.0f;
        float h = texture.height / 100.0f;
        // The cut line is written as y = k x + b; points (0, 1) and (2, 2) give k = 0.5 and b = 1.
        float k = (pos2.y - pos1.y) / (pos2.x - pos1.x);
        float b = pos1.y - k * pos1.x;


        float left = -w / 2;
        float right = w / 2;
        float top = h / 2;
        float bottom = -h / 2;

        Debug.Log("k: " + k);
        Debug.Log("b: " + b);

        // Two identical points give k = 0 / 0 = NaN; a vertical line with pos1.x equal to zero
        // gives b = NaN from infinity times zero. In both cases the slices keep their current
        // meshes.
        if (float.IsNaN(k) || float.IsNaN(b))
        {
            return;
        }
        List<Vector3> points = new List<Vector3>();
        // These are crossings with the full lines through each edge, so any of them can fall
        // outside the rectangle. With k = 0 the top and bottom x values become infinite or NaN and
        // fail the bounds test below.
        Vector3 pointLeft = new Vector3(left, k * left + b, 0);
        Vector3 pointRight = new Vector3(right, k * right + b, 0);
        Vector3 pointTop = new Vector3((top - b) / k, top, 0);
        Vector3 pointBottom = new Vector3((bottom - b) / k, bottom, 0);
        // A vertical line has infinite k, so the left and right crossings are infinite or NaN, and
        // the top and bottom ones take their x straight from pos1.x.
        if (Single.IsInfinity(Mathf.Abs(k)))
        {
            pointTop = new Vector3(pos1.x, top, 0);
            pointBottom = new Vector3(pos1.x, bottom, 0);
        }
        points.Add(pointLeft);
        points.Add(pointRight);
        points.Add(pointTop);
        points.Add(pointBottom);

        List<Vector3> pointsInRect = new List<Vector3>();
        List<Vector3> pointsOutRect = new List<Vector3>();

        float eps = 0.001f;
        // The rectangle is widened by eps on every side so crossings that sit exactly on an edge
        // or corner survive float rounding. A line through a corner crosses two edges there; that
        // crossing is kept once.
        Rect bounds = new Rect(left - eps, bottom - eps, w + eps * 2, h + eps * 2);
        for (int i = 0; i < points.Count; i++)
        {
            Debug.Log("points[i]: " + points[i].ToString());
            // A crossing within eps of one already kept, as the left and top hits are at a corner,
            // goes to the outside list instead.
            if (bounds.Contains(points[i]) && !pointsInRect.Exists(p => Vector3.Distance(p, points[i]) < eps))
            {
                pointsInRect.Add(points[i]);
            }
            else
            {
                pointsOutRect.Add(points[i]);
            }
        }

        // The first matching pair wins; a corner crossing kept as the left or right hit is not taken
        // as the top hit too. A line within eps of a corner can still put three crossings inside,
        // so the order of these checks decides the case.
        IntersectPlace place = IntersectPlace.eLeftTop;
        // If no branch below matches, place keeps its eLeftTop default.
        if (pointsInRect.Contains(pointLeft))
        {
            if (pointsInRect.Contains(pointTop) && pointTop != pointLeft)
            {
                place = IntersectPlace.eLeftTop;
            }
            else if (pointsInRect.Contains(pointRight))
            {
                place = IntersectPlace.eLeftRight;
            }
            else if (pointsInRect.Contains(pointBottom))
            {
                place = IntersectPlace.eLeftBottom;
            }
        }
        else if (pointsInRect.Contains(pointRight))
        {
            if (pointsInRect.Contains(pointTop) && pointTop != pointRight)
            {
                place = IntersectPlace.eRightTop;
            }
            else if (pointsInRect.Contains(pointBottom))
            {
                place = IntersectPlace.eRightBottom;
            }
        }
        else if (pointsInRect.Contains(pointTop) && pointsInRect.Contains(pointBottom))
        {
            place = IntersectPlace.eTopBottom;
        }

        List<Vector3> sliceInPoint = new List<Vector3>();
        for (int i = 0; i < pointsInRect.Count; i++)
        {
            Debug.Log("pointsInRect[i]: " + pointsInRect[i].ToString());
            sliceInPoint.Add(pointsInRect[i]);
        }
        List<Vector3> sliceOutPoint = new List<Vector3>();
        for (int i = 0; i < pointsOutRect.Count; i++)
        {
            Debug.Log("pointsOutRect[i]: " + pointsOutRect[i].ToString());
            sliceOutPoint.Add(pointsOutRect[i]);
        }

        Vector3 leftTop = new Vector3(left, top, 0);
        Vector3 rightBottom = new Vector3(right, bottom, 0);
        Vector3 rightTop = new Vector3(right, top, 0);
        Vector3 leftBottom = new Vector3(left, top, 0);

        Vector3 one = Vector3.zero;
        Vector3 two = Vector3.zero;

        // At least two crossings must lie inside the picture. They keep the order left, right,
        // top, bottom, so one is the left or right hit and two is the top or bottom hit. In the
        // top-bottom case, one is top and two is bottom. The left-top case takes the top hit even
        // when the right hit lies inside too.
        one = sliceInPoint[0];
        two = place == IntersectPlace.eLeftTop ? pointTop : sliceInPoint[1];
        Debug.Log("sliceInPoint[0]: " + sliceInPoint[0].ToString());
        Debug.Log("sliceInPoint[1]: " + sliceInPoint[1].ToString());
        List<Vector3> vectors1 = null;
        Vector2[] uvs1 = null;
        int[] triangles1 = null;
        List<Vector3> vectors2 = null;
        Vector2[] uvs2 = null;
        int[] triangles2 = null;

        Rect rect = new Rect(left, bottom, w, h);
        if (place == IntersectPlace.eLeftTop)
        {
            // eLeftTop: piece one is the triangle cut off the top-left corner, piece two the
            // pentagon left over. Each UV maps a position from [-half, half] to [0, 1] by coord /
            // half / 2 + 0.5: with w = 5.12 and two.x = 1.28, u = 1.28 / 2.56 / 2 + 0.5 = 0.75.
            vectors1 = new List<Vector3> { new Vector3(-w / 2, one.y, 0), new Vector3(two.x, h / 2, 0), new Vector3(-w / 2, h / 2, 0) };
            uvs1 = new Vector2[]{ new Vector2(0.0f, one.y / (h / 2) / 2 + 0.5f), new Vector2(two.x / (w / 2) / 2 + 0.5f, 1.0f),
                                        new Vector2(0.0f, 1.0f),};
            triangles1 = new int[] { 0, 1, 2 };

            vectors2 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0),
                                                    new Vector3(two.x, h / 2, 0), new Vector3(-w / 2, one.y, 0)};
            uvs2 = new Vector2[]{ new Vector2(0.0f, 0.0f), new Vector2(1f, 0.0f), new Vector2(1.0f, 1.0f),
                                        new Vector2(two.x / (w / 2) / 2 + 0.5f, 1f), new Vector2(0, one.y / (h / 2) / 2 + 0.5f)};
            // The pentagon is split into three triangles that all share vertex 0: (0,1,2), (2,3,0)
            // and (0,3,4).
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0, 0, 3, 4 };
        }
        else if (place == IntersectPlace.eLeftRight)
        {
            // eLeftRight: one is the left hit and two the right hit; piece one is the quad above
            // the line, piece two the quad below, each drawn as two triangles.
            vectors1 = new List<Vector3> { new Vector3(-w / 2, one.y, 0), new Vector3(w / 2, two.y, 0), new Vector3(w / 2, h / 2, 0),
                                                    new Vector3(-w / 2, h / 2, 0) };
            uvs1 = new Vector2[]{ new Vector2(0, one.y / (h / 2) / 2 + 0.5f), new Vector2(1.0f, two.y / (h / 2) / 2 + 0.5f), new Vector2(1.0f, 1.0f),
                                        new Vector2(0.0f, 1.0f)};
            triangles1 = new int[] { 0, 1, 2, 2, 3, 0 };

            vectors2 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, two.y, 0),
                                                    new Vector3(-w / 2, one.y, 0) };
            uvs2 = new Vector2[]{ new Vector2(0.0f, 0.0f), new Vector2(1f, 0.0f), new Vector2(1.0f, two.y / (h / 2) / 2 + 0.5f),
                                        new Vector2(0, one.y / (h / 2) / 2 + 0.5f)};
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0 };
        }
        else if (place == IntersectPlace.eLeftBottom)
        {
            // eLeftBottom: piece one is the triangle at the bottom-left corner between the left
            // hit and the bottom hit; piece two is the rest, starting from the bottom hit.
            vectors1 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(two.x, -h / 2, 0),
                                                    new Vector3(-w / 2, one.y, 0)};
            uvs1 = new Vector2[]{ new Vector2(0, 0), new Vector2(two.x / (w / 2) / 2 + 0.5f, 0),
                                        new Vector2(0f, one.y / (h / 2) / 2 + 0.5f)};
            triangles1 = new int[] { 0, 1, 2 };

            vectors2 = new List<Vector3> { new Vector3(two.x, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0),
                                                    new Vector3(-w / 2, h / 2, 0), new Vector3(-w / 2, one.y, 0)};
            uvs2 = new Vector2[]{ new Vector2(two.x / (w / 2) / 2 + 0.5f, 0), new Vector2(1f, 0f), new Vector2(1.0f, 1.0f),
                                        new Vector2(0.0f, 1f), new Vector2(0f, one.y / (h / 2) / 2 + 0.5f)};
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0, 0, 3, 4 };
        }
        else if (place == IntersectPlace.eRightTop)
        {
            // eRightTop: one is the right hit and two the top hit; piece one is the top-right
            // corner triangle.
            vectors1 = new List<Vector3> { new Vector3(w / 2, one.y, 0), new Vector3(w / 2, h / 2, 0),
                                                    new Vector3(two.x, h / 2, 0)};
            uvs1 = new Vector2[]{ new Vector2(1f, one.y / (h / 2) / 2 + 0.5f), new Vector2(1, 1), new Vector2(two.x / (w / 2) / 2 + 0.5f, 1f)};
            triangles1 = new int[] { 0, 1, 2 };

            vectors2 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, one.y, 0),
                                                    new Vector3(two.x, h / 2, 0), new Vector3(-w / 2, h / 2, 0)};
            uvs2 = new Vector2[]{ new Vector2(0.0f, 0.0f), new Vector2(1f, 0.0f), new Vector2(1f, one.y / (h / 2) / 2 + 0.5f),
                                        new Vector2(two.x / (w / 2) / 2 + 0.5f, 1f), new Vector2(0f, 1f)};
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0, 0, 3, 4 };
        }
        else if (place == IntersectPlace.eTopBottom)
        {
            // eTopBottom: one is the top hit and two the bottom hit, so their x values set the
            // split; piece one is the left quad, piece two the right quad.
            vectors1 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(two.x, -h / 2, 0), new Vector3(one.x, h / 2, 0),
                                                    new Vector3(-w / 2, h / 2, 0)};
            uvs1 = new Vector2[]{ new Vector2(0, 0), new Vector2(two.x / (w / 2) / 2 + 0.5f, 0),
                                        new Vector2(one.x / (w / 2) / 2 + 0.5f, 1.0f), new Vector2(0, 1.0f)};
            triangles1 = new int[] { 0, 1, 2, 2, 3, 0 };

            vectors2 = new List<Vector3> { new Vector3(two.x, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0),
                                                    new Vector3(one.x, h / 2, 0)};
            uvs2 = new Vector2[]{ new Vector2(two.x / (w / 2) / 2 + 0.5f, 0), new Vector2(1f, 0f),
                                        new Vector2(1.0f, 1.0f), new Vector2(one.x / (w / 2) / 2 + 0.5f, 1f)};
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0 };
        }
        else if (place == IntersectPlace.eRightBottom)
        {
            // eRightBottom: one is the right hit and two the bottom hit; piece one is the
            // bottom-right corner triangle.
            vectors1 = new List<Vector3> { new Vector3(two.x, -h / 2, 0), new Vector3(w / 2, -h / 2, 0),
                                                    new Vector3(w / 2, one.y, 0)};
            uvs1 = new Vector2[]{ new Vector2(two.x / (w / 2) / 2 + 0.5f, 0), new Vector2(1f, 0f),
                                        new Vector2(1.0f, one.y / (h / 2) / 2 + 0.5f)};
            triangles1 = new int[] { 0, 1, 2 };

            vectors2 = new List<Vector3> { new Vector3(-w / 2, -h / 2, 0), new Vector3(two.x, -h / 2, 0), new Vector3(w / 2, one.y, 0),
                                                    new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0)};
            uvs2 = new Vector2[]{ new Vector2(0.0f, 0.0f), new Vector2(two.x / (w / 2) / 2 + 0.5f, 0f), new Vector2(1f, one.y / (h / 2) / 2 + 0.5f),
                                        new Vector2(1f, 1f), new Vector2(0f, 1f)};
            triangles2 = new int[] { 0, 1, 2, 2, 3, 0, 0, 3, 4 };
        }

        // UVs and triangles are assigned after the vertices, since Unity checks triangle indices
        // against the vertex count already set.
        Mesh mesh1 = new Mesh();
        mesh1.SetVertices(vectors1);

        if (texture != null)
        {
            mesh1.uv = uvs1;
            mesh1.triangles = triangles1;
        }

        // Piece one always goes to slices[0] and piece two to slices[1].
        MeshRenderer mesh1Renderer = slices[0].GetComponent<MeshRenderer>();
        // Apply the first material
        mesh1Renderer.material = mesh1Renderer.materials[0];
        // Setting mainTexture through material changes this renderer's own material instance, not
        // the shared one.
        mesh1Renderer.material.mainTexture = texture;

        MeshFilter meshFilter1 = slices[0].GetComponent<MeshFilter>();
        // Assigning mesh replaces what the filter holds; OnDestroy later destroys whatever mesh
        // each filter has.
        meshFilter1.mesh = mesh1;

        Mesh mesh2 = new Mesh();
        mesh2.SetVertices(vectors2);

        if (texture != null)
        {
            mesh2.uv = uvs2;
            mesh2.triangles = triangles2;
        }

        MeshRenderer mesh2Renderer = slices[1].GetComponent<MeshRenderer>();
        mesh2Renderer.material = mesh2Renderer.materials[0];
        mesh2Renderer.material.mainTexture = texture;

        MeshFilter meshFilter2 = slices[1].GetComponent<MeshFilter>();
        meshFilter2.mesh = mesh2;
    }

    IntersectPlace GetPlace(Rect rect, Vector3 p1, Vector3 p2)
    {
        IntersectPlace place = IntersectPlace.eRightBottom;
        return place;
    }
}
