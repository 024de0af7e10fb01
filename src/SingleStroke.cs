/*
 * A number drawn in one stroke. On start it enables its single PaintCheckerFromTexture, routes its
 * completion to OnPaintEnd and hides the key points. ShowKeyPoints reveals them and then shows the
 * character. A finished trace hides the character and raises onTraceEnd with this transform.
 */
using UnityEngine;

public class SingleStroke : Number
{
    public PaintCheckerFromTexture trace1;
    // Use this for initialization
    void Start()
    {
        trace1.enabled = true;
        trace1.onPaintEnd = OnPaintEnd;
        HideKeyPoints(transform.Find("Number/KeyPointNode"));
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowKeyPoints()
    {
        ShowKeyPoints(transform.Find("Number/KeyPointNode"), () =>
        {
            trace1.ShowBear();
        });
    }

    public void OnPaintEnd(PaintCheckerFromTexture pct)
    {
        Debug.Log("OnPaintEnd: " + name);
        if (pct == trace1)
        {
            trace1.HideBear();
            if (onTraceEnd != null)
                onTraceEnd.Invoke(transform);
        }
    }

    public override void SetBear(Transform bear)
    {
    }
}
