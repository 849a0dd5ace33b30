/*
 * Each LateUpdate, works out which children of this grid fall inside the clip box, using the
 * grid's cell size and this transform's anchored position. It widens that range by
 * SlidingWindowBuffer on both sides and turns each clippable child's GraphicsContent on or off to
 * match. Child index i is treated as cell i.
 */
using UnityEngine;
using Data;

public class UGUITestContentClipper : MonoBehaviour
{
    public GameObject ClipBox;
    public int SlidingWindowBuffer;
    public int SlidingWindowMin;
    public int SlidingWindowMax;
    public int NumVisibleObjects;
    public bool Vertical;

    void LateUpdate()
    {
        UnityEngine.UI.GridLayoutGroup parent = this.gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>();
        RectTransform child = this.gameObject.transform as RectTransform;


        Vector2 elementSize = parent.cellSize;
        RectTransform clipBoxRect = ClipBox.transform as RectTransform;
        Vector2 clipBoxSize = clipBoxRect.rect.size;


        if (Vertical)
        {
            this.NumVisibleObjects = Mathf.CeilToInt(clipBoxSize.y / elementSize.y);
            // Vertical scrolling uses y as is, while horizontal scrolling negates x because moving
            // the content left makes x negative. For example, cell height 100, clip height 350 and
            // y 250 give 4 visible cells, a window of 2 to 5, and 1 to 6 with a buffer of 1.
            this.SlidingWindowMin = Mathf.FloorToInt(child.anchoredPosition.y / elementSize.y);
            this.SlidingWindowMax = this.SlidingWindowMin + this.NumVisibleObjects - 1;
        }
        else
        {
            this.NumVisibleObjects = Mathf.CeilToInt(clipBoxSize.x / elementSize.x);
            this.SlidingWindowMin = Mathf.FloorToInt(-child.anchoredPosition.x / elementSize.x);
            this.SlidingWindowMax = this.SlidingWindowMin + this.NumVisibleObjects - 1;
        }

        this.SlidingWindowMin -= this.SlidingWindowBuffer;
        this.SlidingWindowMax += this.SlidingWindowBuffer;

        if(clipBoxRect != null)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                bool visible = (i >= SlidingWindowMin && i <= SlidingWindowMax);

                Transform childTransform = transform.GetChild(i);
                UGUITestClippable child2 = childTransform.gameObject.GetComponent<UGUITestClippable>();
                if (child2 != null)
                {
                    child2.GraphicsContent.SetActive(visible);
                }
            }
        }
    }
}
