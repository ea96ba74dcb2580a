/*
 * Keeps a ScrollRect's content light to draw by freezing its layout group and then, every late
 * frame, activating only the children whose rect overlaps the scroll object's own rect. Pre turns
 * the layout group back on and stops the per-frame pass, so newly added children can be laid out.
 * Post waits through the next frame's end, then turns the layout off and sets run. When isDynamic
 * is false, Start calls Pre and Post itself. While running, LateUpdate also resizes the content
 * from the children's sizes, because the disabled layout group no longer does it. RectHelper
 * converts rects into the scroll object's local space for the overlap test.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public static class RectHelper
{
    /// <summary>
    /// Composes from's local-to-world with to's world-to-local, so a point in from's local space
    /// comes out in to's local space.
    /// </summary>
    public static Matrix4x4 TransformTo(this Transform from, Transform to)
    {
        return to.worldToLocalMatrix * from.localToWorldMatrix;
    }

    /// <summary>
    /// Only the min and max corners are mapped, and the result spans them axis-aligned, so it
    /// matches the true bounds under translation and positive scale.
    /// </summary>
    public static Rect RectRelativeTo(this RectTransform transform, Transform to )
    {
        var matrix = TransformTo(transform, to);
        var r = transform.rect;
        var min = new Vector2(r.xMin, r.yMin);
        var max = new Vector2(r.xMax, r.yMax);
        Vector3 newMin = matrix.MultiplyPoint(min);
        Vector3 newMax = matrix.MultiplyPoint(max);
        r.xMin = newMin.x;
        r.yMin = newMin.y;
        r.xMax = newMax.x;
        r.yMax = newMax.y;
        return r;
    }

}

public class ScrollOptimizer : MonoBehaviour
{
    public enum ContentType
    {
        VERTICAL_LAYOUT,
        HORIZONTAL_LAYOUT,
        GRID_LAYOUT
    }

    private ScrollRect scrollRect;
    private RectTransform scrollRectTransform;
    /// <summary>
    /// Child count when childs was last rebuilt, compared every LateUpdate to notice added or
    /// removed children.
    /// </summary>
    private int lastContentSize;
    private List<RectTransform> childs;
    private RectTransform rectTransformContent;
    /// <summary>
    /// Only the group that matches type is read: vertical for VERTICAL_LAYOUT, horizontal for
    /// HORIZONTAL_LAYOUT, grid for GRID_LAYOUT, so the others may be null.
    /// </summary>
    private VerticalLayoutGroup contentLayoutGroup;
    private HorizontalLayoutGroup horizontalLayout;
    private GridLayoutGroup gridLayout;


    [Tooltip("If this value is true, you must call Pre before Instantcing objects and Post After! Otherwise nothing needs to be done")]
    public bool isDynamic=true;
    public ContentType type = ContentType.VERTICAL_LAYOUT;
    /// <summary>
    /// Gates LateUpdate; cOptimize sets it and Pre clears it.
    /// </summary>
    [HideInInspector]
    public bool run;
    /// <summary>
    /// Needs a ScrollRect on this object with its content assigned.
    /// </summary>
    void Start()
    {
        scrollRect = this.GetComponent<ScrollRect>();
        scrollRectTransform = GetComponent<RectTransform>();
        childs = new List<RectTransform>();
        lastContentSize = 0;
        rectTransformContent = scrollRect.content.GetComponent<RectTransform>();
        contentLayoutGroup = scrollRect.content.gameObject.GetComponent<VerticalLayoutGroup>();
        horizontalLayout = scrollRect.content.gameObject.GetComponent<HorizontalLayoutGroup>();
        gridLayout = scrollRect.content.gameObject.GetComponent<GridLayoutGroup>();

        if (!isDynamic)
        {
            Pre();
            Post();
        }
    }

    public void Pre()
    {
        run = false;
        // GetComponent<LayoutGroup> finds the vertical, horizontal or grid group alike, since all
        // three derive from LayoutGroup.
        scrollRect.content.GetComponent<LayoutGroup>().enabled = true;
    }

    public void Post()
    {
        // Starting a coroutine requires this object to be active.
        StartCoroutine(cOptimize());
    }

    IEnumerator cOptimize()
    {
        //Wait until next frame to see if the system has reconstructed UI properly.
        //Sometimes 1 frame is not enough and postpones reconstruction to next frame.
        //The scroll will cause a jump in the wrong direction if the elements positions move and the size of them.
        yield return null;

        //This is a fix for content growing bigger really fast the first frame and 
        //growing again properly at the second, which causes the optimization issue.
        yield return new WaitForEndOfFrame();                
        

        // With the layout group off, children keep the positions it last gave them, so
        // deactivating off-screen ones below does not pull the rest into their place.
        scrollRect.content.GetComponent<LayoutGroup>().enabled = false;
        run = true;

        yield break;
    }


    private void LateUpdate()
    {
        if (!run)
            return;

        // The cache is rebuilt only when the count changes, so a child replaced at the same count
        // keeps its old entry.
        if (scrollRect.content.childCount != lastContentSize)
        {
            childs.Clear();
            lastContentSize = scrollRect.content.childCount;
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                childs.Add(scrollRect.content.GetChild(i).gameObject.GetComponent<RectTransform>());
            }
        }

        if (childs.Count > 0)
        {
            float totalRectHeigth = 0;
            float totalRectWidth = 0;

            for (int i = 0; i < childs.Count; i++)
            {
                // A destroyed child compares equal to null in Unity, so it is skipped.
                if (childs[i] == null)
                    continue;

                //height size
                if (type == ContentType.VERTICAL_LAYOUT)
                {
                    // Spacing is added before every child but the first: three children 100 high
                    // with spacing 10 give 100 + 110 + 110 = 320. Hidden children are still
                    // measured, so the total covers the whole list.
                    totalRectHeigth += childs[i].rect.height + (i == 0 ? 0 : contentLayoutGroup.spacing);
                }
                //width size
                else if (type == ContentType.HORIZONTAL_LAYOUT)
                {
                    totalRectWidth += childs[i].rect.width + (i == 0 ? 0 : horizontalLayout.spacing);
                }

                // Both rects are in the scroll object's local space, so Overlaps compares like
                // with like; r1 is just that object's own rect.
                Rect r1 = scrollRectTransform.RectRelativeTo(scrollRectTransform);
                Rect r2 = childs[i].RectRelativeTo(scrollRectTransform);

                if (r1.Overlaps(r2))
                {
                    if (!(childs[i].gameObject.activeSelf))
                    {
                        childs[i].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (childs[i].gameObject.activeSelf)
                    {
                        childs[i].gameObject.SetActive(false);
                    }
                }
            }

            // sizeDelta equals the size on an axis only when the content's anchors coincide on
            // that axis.
            if (type == ContentType.VERTICAL_LAYOUT)
            {
                // Aply the total height by the childs
                Vector2 sizeDeltaY = rectTransformContent.sizeDelta;
                sizeDeltaY.y = totalRectHeigth;
                rectTransformContent.sizeDelta = sizeDeltaY;
            }
            else if(type == ContentType.HORIZONTAL_LAYOUT)
            {
                // Aply the total width by the childs
                Vector2 sizeDeltaX = rectTransformContent.sizeDelta;
                sizeDeltaX.x = totalRectWidth;
                rectTransformContent.sizeDelta = sizeDeltaX;
            }
            else if (type == ContentType.GRID_LAYOUT)
            {
                float cellSizeForConstrainedRow;
                float cellSizeForConstrainedColumn;

                // Width is columns × (cell + spacing) and height is ceil(count / columns) × (cell
                // + spacing): 10 children in 3 columns with cell 100×50 and spacing 10×5 give 330
                // wide and 4 rows, 220 high.
                if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedColumnCount)
                {
                    cellSizeForConstrainedRow = (gridLayout.cellSize.x * gridLayout.constraintCount) + (gridLayout.spacing.x * gridLayout.constraintCount);
                    cellSizeForConstrainedColumn = (gridLayout.cellSize.y * Mathf.Ceil(childs.Count / (float)gridLayout.constraintCount)) + (gridLayout.spacing.y * Mathf.Ceil(childs.Count / (float)gridLayout.constraintCount));

                }
                else if (gridLayout.constraint == GridLayoutGroup.Constraint.FixedRowCount)
                {
                    cellSizeForConstrainedRow = (gridLayout.cellSize.x * Mathf.Ceil(childs.Count / (float)gridLayout.constraintCount)) + (gridLayout.spacing.x * Mathf.Ceil(childs.Count / (float)gridLayout.constraintCount));
                    cellSizeForConstrainedColumn = (gridLayout.cellSize.y * gridLayout.constraintCount) + (gridLayout.spacing.y * gridLayout.constraintCount); ;
                }
                else
                {
                    // Flexible grids log this every frame and leave the content size as it was,
                    // after visibility has already been updated.
                    Debug.LogError("Scroll Optimizer Error! -> Grid Layout flexible not yet supoorted, please set to fixed column or fixed row constraint.");
                    return;
                }
                
                // Aply the total grid size

                Vector2 sizeDeltaY = rectTransformContent.sizeDelta;
                sizeDeltaY.y = cellSizeForConstrainedColumn;
                sizeDeltaY.x = cellSizeForConstrainedRow;
                rectTransformContent.sizeDelta = sizeDeltaY;
            }
        }
    }

}
