using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// TPool and TObject refer to each other, so Pop can return the concrete object type without
    /// casts.
    /// </summary>
    public abstract class ObjectPool<TPool, TObject, TInfo> : ObjectPool<TPool, TObject>
        where TPool : ObjectPool<TPool, TObject, TInfo>
        where TObject : PoolObject<TPool, TObject, TInfo>, new()
    {
        protected ObjectPool()
        { }

        void Start()
        {
						//An initial amount of objects is added to the pool to avoid having to create all of these on the fly and slow down the game
            for (int i = 0; i < initialPoolCount; ++i)
            {
                TObject obj = CreateNewPoolObject();
                pool.Add(obj);
            }
        }

        public virtual TObject Pop(TInfo info)
        {
						//If there is an object available in the pool is it set explicitly active and returned
            for (int i = 0; i < pool.Count; ++i)
            {
                // This is a linear scan that takes the first free object, so Pop costs O(pool
                // size).
                if (pool[i].inPool)
                {
                    pool[i].inPool = false;
                    pool[i].WakeUp(info);
                    return pool[i];
                }
            }

						//if there are no objects there is one created and added to the pool
            TObject newObject = CreateNewPoolObject();
            // The pool only grows. Objects are never removed from the list.
            pool.Add(newObject);
            // inPool is cleared before WakeUp so the object is already counted as taken while it
            // initialises.
            newObject.inPool = false;

            newObject.WakeUp(info);
            return newObject;
        }
    }

    [System.Serializable]
    public abstract class PoolObject<TPool, TObject, TInfo> : PoolObject<TPool, TObject>
        where TPool : ObjectPool<TPool, TObject, TInfo>
        where TObject : PoolObject<TPool, TObject, TInfo>, new()
    {
        protected PoolObject()
        { }

        public virtual void WakeUp(TInfo info)
        { }
    }

    [System.Serializable]
    public abstract class PoolObject<TPool, TObject> 
        where TPool : ObjectPool<TPool, TObject>
        where TObject : PoolObject<TPool, TObject>, new()
    {
        public bool inPool;
        public GameObject instance;
        public TPool objectPool;
        public GameObject mEnemy;

        protected PoolObject()
        {

        }

        /// <summary>
        /// objectPool must be set here before ReturnToPool is called, since that method pushes
        /// through it.
        /// </summary>
        public void SetReferences(TPool pool)
        {
            objectPool = pool;
            SetReferences();
        }

        protected virtual void SetReferences()
        { }

        public virtual void WakeUp()
        {}
        public virtual void Sleep()
        {}

        public virtual void ReturnToPool()
        {
            // The constraint makes this cast valid for any proper subclass that passes itself as
            // TObject.
            var asTObject = this as TObject;
            objectPool.Push(asTObject);
        }
    }
}
