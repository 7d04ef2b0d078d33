using System.Collections.Generic;
using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// A pool of prefab instances. Pushed objects are put to sleep and handed out again by Pop
    /// before any new instance is made.
    /// </summary>
    public abstract class ObjectPool<TPool, TObject> : MonoBehaviour
        where TPool : ObjectPool<TPool, TObject>
        where TObject : PoolObject<TPool, TObject>, new()
    {
        public GameObject prefab;
        public int initialPoolCount = 10;
        [HideInInspector]
        public List<TObject> pool = new List<TObject>();

        /// <summary>
        /// A new instance of the prefab under this pool, counted as free and asleep.
        /// </summary>
        protected TObject CreateNewPoolObject()
        {
            TObject newPoolObject = new TObject();
            newPoolObject.instance = Instantiate(prefab, transform);
            newPoolObject.inPool = true;
            newPoolObject.SetReferences(this as TPool);
            newPoolObject.Sleep();
            return newPoolObject;
        }

        public virtual void Push(TObject poolObject)
        {
            poolObject.inPool = true;
            poolObject.Sleep();
        }
    }
}
