/*
 * Horizontal variant of LoopScrollRect that measures items by width plus spacing. As the view
 * moves, it adds or removes cells at either end so the content covers the view. It trims a side
 * only once the overhang there exceeds threshold.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            return size;
        }
        protected override float GetDimension(Vector2 vector)
        {
            // GetDimension and GetVector are inverses on x: (30, 5) gives -30, and -30 gives (30,
            // 0).
            return -vector.x;
        }
        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake so it replaces whatever the base assigned.
            directionSign = 1;
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // special case: content moves out of view bond
            if (viewBounds.max.x > contentBounds.max.x)
            {
                // The view's right edge is past the content's, so cells are appended until it is
                // covered. Example: view max 500, content max 420; one 100-wide append makes
                // totalSize 100, and 500 > 520 is false, so it stops there.
                float size = NewItemAtEnd();
                float totalSize = size;
                // fill as more as possible
                while (size > 0 && viewBounds.max.x > contentBounds.max.x + totalSize)
                {
                    // A returned size of 0 means nothing could be added, which ends the loop.
                    size = NewItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                // Content overhangs the view's right edge by more than threshold, so end cells are
                // removed while the rest still overhangs by more than threshold.
                float size = DeleteItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.max.x < contentBounds.max.x - threshold - totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }

                if (totalSize > 0)
                {
                    changed = true;
                }
            }

            // special case: content moves out of view bond
            if (viewBounds.min.x < contentBounds.min.x)
            {
                // The same pair of rules on the left edge, using start insertions and deletions.
                float size = NewItemAtStart();
                float totalSize = size;
                // fill as more as possible
                while (size > 0 && viewBounds.min.x < contentBounds.min.x - totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.min.x > contentBounds.min.x + threshold + totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }

                if (totalSize > 0)
                {
                    changed = true;
                }
            }
            // True if any cell was added or removed on either side.
            return changed;
        }


    }
}
