// Stand-in for the painting toolkit's SpriteDrag: a press of the pointer over this object's collider
// starts a drag, the object then follows the pointer (keeping the offset where it was taken) until
// release. BackPosition ends any drag and tweens the object back to the cached position over
// backTime seconds (DOTween's DOMove), then raises OnTweenBackAction; a call while on the way
// back changes nothing.
using System;
using DG.Tweening;
using UnityEngine;

public class SpriteDrag : MonoBehaviour
{
    public Action<SpriteDrag> OnBeginDragAction;
    public Action<SpriteDrag> OnEndDragAction;
    public Action<SpriteDrag> OnTweenBackAction;
    public float backTime = 0.3f;

    Vector3 cachePosition;
    Vector3 offset;
    bool dragging;
    bool tweening;

    void Awake()
    {
        ResetCachePosition();
    }

    public void ResetCachePosition()
    {
        cachePosition = transform.position;
    }

    public void BackPosition()
    {
        dragging = false;
        if (tweening)
            return;
        tweening = true;
        transform.DOMove(cachePosition, backTime).OnComplete(() =>
        {
            tweening = false;
            if (OnTweenBackAction != null)
                OnTweenBackAction(this);
        });
    }

    void Update()
    {
        if (tweening)
            return;
        Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pointer.z = transform.position.z;
        if (Input.GetMouseButtonDown(0) && UnderPointer(pointer))
        {
            dragging = true;
            offset = transform.position - pointer;
            if (OnBeginDragAction != null)
                OnBeginDragAction(this);
        }
        if (!dragging)
            return;
        if (Input.GetMouseButton(0))
        {
            transform.position = pointer + offset;
        }
        else
        {
            dragging = false;
            if (OnEndDragAction != null)
                OnEndDragAction(this);
        }
    }

    bool UnderPointer(Vector3 pointer)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(pointer, Vector2.zero, 0f, ~0))
        {
            if (hit.collider != null && hit.collider.gameObject == gameObject)
                return true;
        }
        return false;
    }
}
