/*
 * Vertical form of LoopScrollRect: it answers the base class's axis-neutral hooks with Y values,
 * and UpdateItems keeps the content just covering the viewport by adding or removing items at each
 * end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51), DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // An item's extent is the spacing plus either the grid cell height or the item's
            // preferred height; spacing 10 and cell height 100 give 110.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }
        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool updated = false;
            // Bottom edge: while the viewport reaches below the content, items are appended.
            // Example: view bottom -500, content bottom -300, items 110 tall. The first adds 110;
            // -500 < -410 adds another; -500 < -520 fails, so two are added. A size of 0 ends the
            // loop.
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float size = NewItemAtEnd();
                float totalsize = size;
                while (size > 0 && viewBounds.min.y < contentBounds.min.y - totalsize)
                {
                    size = NewItemAtEnd();
                    totalsize += size;
                }
                if (totalsize > 0) updated = true;
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // Items are removed only once the content overshoots the view by more than
                // threshold, so an edge just past the view is not removed and then added again at
                // once.
                float size = DeleteItemAtEnd();
                float totalsize = size;
                while (size > 0 && viewBounds.min.y > contentBounds.min.y + threshold + totalsize)
                {
                    size = DeleteItemAtEnd();
                    totalsize += size;
                }
                if (totalsize > 0) updated = true;
            }

            // The top edge mirrors this, adding or removing items at the start.
            if (viewBounds.max.y > contentBounds.max.y)
            {
                float size = NewItemAtStart();
                float totalsize = size;
                while (size > 0 && viewBounds.max.y > contentBounds.max.y + totalsize)
                {
                    size = NewItemAtStart();
                    totalsize += size;
                }
                if (totalsize > 0) updated = true;
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                float totalsize = size;
                while (size > 0 && viewBounds.max.y < contentBounds.max.y - threshold - totalsize)
                {
                    size = DeleteItemAtStart();
                    totalsize += size;
                }
                if (totalsize > 0) updated = true;
            }
            // True when any item was added or removed.
            return updated;
        }
    }
}
