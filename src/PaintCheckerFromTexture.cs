/*
 * Runs one tracing attempt in which a draggable character is moved over a shape. While the mouse
 * is held, each frame paints at the character's screen position into a RenderTexturePainter and a
 * PaintCompleteChecker, but only while raycasts place it inside the shape and key points are
 * touched in numbered order. Releasing after every key point was touched finishes the scribble and
 * raises onPaintEnd. Releasing early or leaving the path resets the canvas, checker, key points
 * and character. Update does nothing until ShowBear sets ready, and SpriteDrag events start and
 * stop the eating animation and particles.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

// Get paint progress from render texture
public class PaintCheckerFromTexture : MonoBehaviour
{
    public UnityEngine.Events.UnityAction<PaintCheckerFromTexture> onPaintEnd;
    public Transform keyPointNode;
    /// <summary>
    /// keyPoints holds the children named "1", "2", ... in that order, and drawPoints holds key
    /// points in the order they were first touched, so CheckPoint can compare them index by index.
    /// </summary>
    List<Transform> keyPoints;
    List<Transform> drawPoints;
    RenderTexturePainter painter;

    PaintCompleteChecker checker;
    public Transform bear;
    public Transform start;
    const float endProcess = 0.95f;
    bool ready = false;
    public float scaleX = 1f;
    // Use this for initialization
    void Start()
    {
        painter = GetComponent<RenderTexturePainter>();
        checker = GetComponent<PaintCompleteChecker>();
        // The checker gets the painter's source texture, pen texture and brush scale, so both
        // components use the same brush settings.
        checker.SetDataByTexture((Texture2D)painter.sourceTexture, painter.penTex, painter.brushScale, 10);
        drawPoints = new List<Transform>();
        keyPoints = new List<Transform>();
        for (int i = 0; i < keyPointNode.childCount; i++)
        {
            // Children are looked up by the names "1" to childCount, so the numbering must be
            // consecutive; Transform.Find puts null in the list for a missing name.
            keyPoints.Add(keyPointNode.Find((i + 1).ToString()));
        }
        AddBearAction();
        // Every child of the character is hidden, then only the one named after the chosen dragon
        // plus "Eat", e.g. "RexEat", is shown again.
        foreach (Transform eatEffect in bear)
        {
            eatEffect.gameObject.SetActive(false);
        }
        string eatName = GameData.instance.GetDrgonName() + "Eat";
        bear.Find(eatName).gameObject.SetActive(true);
        // scaleX sets the horizontal scale, so -1 mirrors the character; ShowBear and Reset apply
        // it again.
        bear.localScale = new Vector3(scaleX, 1f, 1f);
    }

    public void AddBearAction()
    {
        // Handlers are added with +=, so each extra call adds another copy of every handler.
        bear.GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBack;
        bear.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDrag;
        bear.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDrag;
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.enabled)
            return;
        if (!ready)
            return;
        // While the button is held, a valid position paints at the character's screen point and
        // plays the writing sound. An invalid one disables dragging, then Reset restores
        // everything, including re-enabling the drag, and the eat effects stop.
        if (Input.GetMouseButton(0))
        {
            if (CheckPoint())
            {
                painter.Drawing(Camera.main.WorldToScreenPoint(bear.position));
                checker.Drawing(Camera.main.WorldToScreenPoint(bear.position));
                AudioPlayer.Instance.PlayMusic("write_sound");
            }
            else
            {
                bear.GetComponent<SpriteDrag>().enabled = false;
                Debug.Log("Reset 2");
                Reset();
                StopEat();
                AudioPlayer.Instance.StopMusicByPath("write_sound");
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            AudioPlayer.Instance.StopMusicByPath("write_sound");
            painter.EndDraw();
            checker.EndDraw();
            Debug.Log("checker.Progress: " + checker.Progress);
            // Fewer touched points than key points means the stroke ended too early. With 3 key
            // points, 2 touched resets and 3 touched completes; order was already enforced by
            // CheckPoint.
            if (drawPoints.Count < keyPoints.Count)
            {
                Debug.Log("Reset 1");
                Reset();
                StopEat();
            }
            else
            {
                painter.ShowScribbleComplete();
                if (onPaintEnd != null)
                    onPaintEnd(this);
            }
        }
    }

    public void ShowBear()
    {
        bear.position = start.position;
        bear.GetComponent<SpriteDrag>().ResetCachePosition();
        bear.localScale = new Vector3(scaleX, 1f, 1f);
        bear.gameObject.SetActive(true);
        ready = true;
    }

    public void HideBear()
    {
        bear.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true only when the character's position hits a collider named "Bear" on the Drag
    /// layer, the pointer is over the In layer, and the character sits over a KeyPoint or In
    /// collider. Over an Out collider it stays false. Any touched sequence that differs from
    /// keyPoints by name at the same index also forces false.
    /// </summary>
    bool CheckPoint()
    {
        bool draw = false;
        Vector2 origin = bear.position;
        Vector2 rayPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zero-distance raycasts act as point tests at the given position, each filtered to a
        // single layer.
        RaycastHit2D hitBear = Physics2D.Raycast(origin, Vector2.down, 0, 1 << LayerMask.NameToLayer("Drag"));
        RaycastHit2D hitIn = Physics2D.Raycast(rayPoint, Vector2.down, 0, 1 << LayerMask.NameToLayer("In"));
        if (hitBear.collider != null && hitBear.collider.name == "Bear" && hitIn.collider != null)
        {
            RaycastHit2D hitKeyPoint = Physics2D.Raycast(origin, Vector2.down, 0, 1 << LayerMask.NameToLayer("KeyPoint"));
            if (hitKeyPoint.collider != null)
            {
                Debug.Log("node: " + transform.parent.name);
                Debug.Log("hitKeyPoint: " + hitKeyPoint.collider.name);
                draw = true;
                if (keyPoints.Count > 0)
                {
                    var keyPoint = hitKeyPoint.collider.transform;
                    // The touched point fades out over 0.5 s; Contains keeps each point recorded
                    // once, at the index of its first touch.
                    keyPoint.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
                    if (!drawPoints.Contains(keyPoint))
                        drawPoints.Add(keyPoint);
                }
            }
            else
            {
                RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, 0, 1 << LayerMask.NameToLayer("In"));
                if (hit.collider != null)
                {
                    Debug.Log("hitIn.collider: " + hit.collider.name);
                    draw = true;
                }
                else
                {
                    hit = Physics2D.Raycast(origin, Vector2.down, 0, 1 << LayerMask.NameToLayer("Out"));
                    if (hit.collider != null)
                    {
                        Debug.Log("checker.Progress: " + checker.Progress);
                        Debug.Log("hitOut: " + hit.collider.name);
                        draw = false;
                    }
                }
            }
        }
        else
        {
            draw = false;
        }
        // Example: with keyPoints 1, 2, 3 and drawPoints 1, 3, index 1 fails because "3" differs
        // from "2", so painting stops and the next Update resets.
        for (int i = 0; i < drawPoints.Count; i++)
        {
            if (drawPoints[i].name != keyPoints[i].name)
            {
                Debug.Log("drawPoints[i].name: " + drawPoints[i].name);
                Debug.Log("keyPoints[i].name: " + keyPoints[i].name);
                draw = false;
                break;
            }
        }
        Debug.Log("draw: " + draw);
        return draw;
    }

    /// <summary>
    /// Rebuilds keyPoints, killing each point's running fade and snapping its alpha back to 1 with
    /// a zero-length fade. Then it returns the character to its cached position with BackPosition,
    /// clears the touched points, re-enables dragging and clears the painter and checker.
    /// </summary>
    void Reset()
    {        
        keyPoints = new List<Transform>();
        for (int i = 0; i < keyPointNode.childCount; i++)
        {
            var keyPoint = keyPointNode.Find((i + 1).ToString());
            keyPoint.GetComponent<SpriteRenderer>().DOKill(false);
            keyPoint.GetComponent<SpriteRenderer>().DOFade(1f, 0f);
            keyPoints.Add(keyPoint);
        }
        bear.GetComponent<SpriteDrag>().BackPosition();
        bear.gameObject.SetActive(true);
        bear.localScale = new Vector3(scaleX, 1f, 1f);
        drawPoints.Clear();
        bear.GetComponent<SpriteDrag>().enabled = true;
        painter.ResetCanvas();
        checker.Reset();
    }

    public void StopEat()
    {
        // Cross-fading to "Empty" and stopping the particles undoes what OnBeginDrag starts.
        bear.GetComponentInChildren<Animator>().CrossFade("Empty", 0.01f);
        bear.GetComponentInChildren<Particle2DSystem>().Stop(false);
    }

    /// <summary>
    /// When SpriteDrag tweens the character back, the canvas and checker are cleared, but the key
    /// points and drawPoints keep their state.
    /// </summary>
    public void OnTweenBack(SpriteDrag spriteDrag)
    {
        Debug.Log("OnTweenBack: " + spriteDrag.name);
        painter.ResetCanvas();
        checker.Reset();
        StopEat();
    }

    public void OnBeginDrag(SpriteDrag spriteDrag)
    {
        Debug.Log("OnBeginDrag: " + spriteDrag.name);
        // The animation state name is built the same way as in Start, e.g. "CocoEat".
        string eatName = GameData.instance.GetDrgonName()+"Eat";
        bear.GetComponentInChildren<Animator>().CrossFade(eatName, 0.01f);
        bear.GetComponentInChildren<Particle2DSystem>().Play();

    }

    public void OnEndDrag(SpriteDrag spriteDrag)
    {
        Debug.Log("OnEndDrag: " + spriteDrag.name);
        StopEat();
    }
}
