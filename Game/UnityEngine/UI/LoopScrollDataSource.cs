/*
 * Supplies and recycles cells for loop scroll rects. Data sources push content into a cell through
 * SendMessage. The index source sends the index to a ScrollCellIndex method, as on
 * LeaderBoardCell, and the array source sends the matching element to ScrollCellContent. The
 * prefab source takes cell objects from a named SG.ResourceManager pool, creating the pool on
 * first use. It sends ScrollCellReturn to each cell before handing it back to the pool.
 */
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class LoopScrollDataSource
    {
        public abstract void ProvideData(Transform transform, int idx);
    }

    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every scroll view; the private constructor
        /// blocks other instances.
        /// </summary>
        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

        private LoopScrollSendIndexSource()
        {
        }

        public override void ProvideData(Transform transform, int idx)
        {
            // SendMessage reaches that method on any component of the object, private or not.
            transform.SendMessage("ScrollCellIndex", idx);
        }
    }

    public class LoopScrollArraySource<T> : LoopScrollDataSource
    {
        private T[] objectsToFill;
        public LoopScrollArraySource(T[] objectsToFill)
        {
            this.objectsToFill = objectsToFill;
        }

        public override void ProvideData(Transform transform, int idx)
        {
            // idx must lie within the array.
            transform.SendMessage("ScrollCellContent", objectsToFill[idx]);
        }
    }

    [System.Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName;

        public int poolSize = 5;
        private bool inited = false;

        public virtual GameObject GetObject()
        {
            if (!inited)
            {
                // The pool is created on the first request, once per source, with poolSize objects
                // and INCREMENT inflation.
                SG.ResourceManager.Instance.InitPool(prefabName, poolSize, SG.PoolInflationType.INCREMENT);
                inited = true;
            }
            return SG.ResourceManager.Instance.GetObjectFromPool(prefabName);
        }

        public virtual void ReturnObject(Transform go)
        {
            // DontRequireReceiver lets cells without a ScrollCellReturn method be returned as
            // well.
            go.SendMessage("ScrollCellReturn", SendMessageOptions.DontRequireReceiver);
            SG.ResourceManager.Instance.ReturnObjectToPool(go.gameObject);
        }
    }
}
