// Stand-in for the painting toolkit's RenderTexturePainter, which paints pen strokes into a render
// texture. Nothing is rendered here: it keeps the points drawn since the last reset and whether the
// finished scribble is shown.
using System.Collections.Generic;
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    public Texture sourceTexture;
    public Texture penTex;
    public float brushScale = 1f;

    public List<Vector3> drawnPoints = new List<Vector3>();
    public bool isDrawing;
    public bool scribbleComplete;

    public void Drawing(Vector3 screenPos)
    {
        drawnPoints.Add(screenPos);
        isDrawing = true;
    }

    public void EndDraw()
    {
        isDrawing = false;
    }

    public void ShowScribbleComplete()
    {
        scribbleComplete = true;
    }

    public void ResetCanvas()
    {
        drawnPoints.Clear();
        isDrawing = false;
        scribbleComplete = false;
    }
}
