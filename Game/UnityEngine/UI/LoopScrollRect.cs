using System.Collections;
using UnityEngine;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the loop scroll rects: a list of cells under content, taken from prefabSource and
    /// filled through dataSource with the index of the item each shows. The cells show items
    /// itemTypeStart to itemTypeEnd - 1; a dropped cell goes back to the prefab source. A negative
    /// totalCount makes the list endless.
    /// </summary>
    public abstract class LoopScrollRect : MonoBehaviour
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        [System.NonSerialized]
        public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;
        public int totalCount;
        // Cells an endless list shows at once.
        public int visibleCount = 5;
        public float threshold = 100;
        public RectTransform content;

        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;
        // -1 for a vertical list, 1 for a horizontal one; set by the subclass's Awake.
        protected int directionSign = 0;
        // Gap between cells along the scroll axis, from the content's layout group.
        protected float contentSpacing = 0;
        protected GridLayoutGroup m_GridLayout = null;
        // Set to stop a SrollToCell run at its next frame.
        protected bool endMovement = false;
        Coroutine mScrolling;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected virtual void Awake()
        {
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (m_GridLayout != null)
            {
                contentSpacing = Mathf.Abs(GetDimension(m_GridLayout.spacing));
            }
            else if (layout != null)
            {
                contentSpacing = layout.spacing;
            }
        }

        /// <summary>
        /// Returns every cell and empties the list (totalCount 0).
        /// </summary>
        public void ClearCells()
        {
            totalCount = 0;
            ReturnCells();
            itemTypeStart = 0;
            itemTypeEnd = 0;
        }

        /// <summary>
        /// Rebuilds the cells from item offset on: one cell per item up to totalCount, or
        /// visibleCount cells when the list is endless.
        /// </summary>
        public void RefillCells(int offset = 0)
        {
            ReturnCells();
            itemTypeStart = totalCount >= 0 ? Mathf.Clamp(offset, 0, totalCount) : offset;
            itemTypeEnd = itemTypeStart;
            int count = totalCount >= 0 ? totalCount - itemTypeStart : visibleCount;
            for (int i = 0; i < count; i++)
            {
                NewItemAtEnd();
            }
        }

        /// <summary>
        /// Rolls the list toward cell index at speed units a second, a cell at a time: a step adds a
        /// cell at one end and drops one at the other. An endless list rolls on like a reel until
        /// endMovement is set; a finite one stops when index is its first cell or its last item is
        /// shown.
        /// </summary>
        public void SrollToCell(int index, float speed)
        {
            if (totalCount >= 0 && (index < 0 || index >= totalCount))
            {
                Debug.LogWarning("SrollToCell: no cell " + index + " of " + totalCount);
                return;
            }
            if (mScrolling != null)
            {
                StopCoroutine(mScrolling);
            }
            mScrolling = StartCoroutine(ScrollToCellCoroutine(index, speed));
        }

        IEnumerator ScrollToCellCoroutine(int index, float speed)
        {
            float moved = 0;
            while (true)
            {
                // endMovement is read after the yield: a caller may clear it just after the start.
                yield return null;
                bool back = totalCount >= 0 && index < itemTypeStart;
                if (endMovement || (totalCount >= 0 && (index == itemTypeStart || (!back && itemTypeEnd >= totalCount))))
                {
                    break;
                }
                moved += speed * Time.deltaTime;
                float size = content.childCount > 0 ? Mathf.Max(GetSize(content.GetChild(0) as RectTransform), 1f) : 0;
                if (size > 0 && moved >= size)
                {
                    // At most one cell a frame, so every step is seen.
                    moved = Mathf.Min(moved - size, size);
                    if (back)
                    {
                        NewItemAtStart();
                        DeleteItemAtEnd();
                    }
                    else
                    {
                        NewItemAtEnd();
                        DeleteItemAtStart();
                    }
                }
            }
            mScrolling = null;
        }

        /// <summary>
        /// Adds a cell for the item before the first; returns its size, or 0 at the list's start.
        /// </summary>
        protected float NewItemAtStart()
        {
            if (totalCount >= 0 && itemTypeStart <= 0)
            {
                return 0;
            }
            RectTransform item = InstantiateNextItem(itemTypeStart - 1);
            if (item == null)
            {
                return 0;
            }
            itemTypeStart--;
            item.SetAsFirstSibling();
            return GetSize(item);
        }

        /// <summary>
        /// Drops the first cell; returns its size, or 0 when there is none.
        /// </summary>
        protected float DeleteItemAtStart()
        {
            if (content.childCount == 0)
            {
                return 0;
            }
            RectTransform item = content.GetChild(0) as RectTransform;
            float size = GetSize(item);
            prefabSource.ReturnObject(item);
            itemTypeStart++;
            return size;
        }

        /// <summary>
        /// Adds a cell for the item after the last; returns its size, or 0 at the list's end.
        /// </summary>
        protected float NewItemAtEnd()
        {
            if (totalCount >= 0 && itemTypeEnd >= totalCount)
            {
                return 0;
            }
            RectTransform item = InstantiateNextItem(itemTypeEnd);
            if (item == null)
            {
                return 0;
            }
            itemTypeEnd++;
            return GetSize(item);
        }

        /// <summary>
        /// Drops the last cell; returns its size, or 0 when there is none.
        /// </summary>
        protected float DeleteItemAtEnd()
        {
            if (content.childCount == 0)
            {
                return 0;
            }
            RectTransform item = content.GetChild(content.childCount - 1) as RectTransform;
            float size = GetSize(item);
            prefabSource.ReturnObject(item);
            itemTypeEnd--;
            return size;
        }

        /// <summary>
        /// A cell from the prefab source, last under content and filled for item itemIdx.
        /// </summary>
        RectTransform InstantiateNextItem(int itemIdx)
        {
            GameObject cell = prefabSource.GetObject();
            if (cell == null)
            {
                return null;
            }
            RectTransform item = cell.GetComponent<RectTransform>();
            item.SetParent(content, false);
            item.SetAsLastSibling();
            dataSource.ProvideData(item, itemIdx);
            return item;
        }

        void ReturnCells()
        {
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                prefabSource.ReturnObject(content.GetChild(i));
            }
        }
    }
}
