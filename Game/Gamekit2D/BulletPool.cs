using UnityEngine.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace Gamekit2D
{
    public class BulletPool : ObjectPool<BulletPool, BulletObject, Vector2>
    {
        protected static Dictionary<GameObject, BulletPool> s_PoolInstances =
            new Dictionary<GameObject, BulletPool>();

        /// <summary>
        /// MonoBehaviour's Awake function, assign this Component to the dictionary.
        /// </summary>
        void Awake()
        {
            // The first pool registered for a prefab wins; later pools for it are not registered.
            if (prefab != null && !s_PoolInstances.ContainsKey(prefab))
                s_PoolInstances.Add(prefab, this);
        }

        /// <summary>
        /// MonoBehaviour's OnDestroy function, clean up all instances pool.
        /// </summary>
        void OnDestroy()
        {
            s_PoolInstances.Remove(prefab);
        }

        /// <summary>
        /// Retrieve an instance of the BulletPool for a specific prefab, creating one if it doesn't exist. 
        /// </summary>
        /// <param name="prefab">The prefab for us to have a bullet pool for.</param>
        /// <param name="initialPoolCount">THe initial size of the pool for this prefab</param>
        /// <returns></returns>
        public static BulletPool GetObjectPool(GameObject prefab, int initialPoolCount = 10)
        {
            BulletPool bulletPool = null;
            // Returns the existing pool for this prefab, and initialPoolCount then has no effect.
            if (!s_PoolInstances.TryGetValue(prefab, out bulletPool))
            {
                GameObject bulletPoolGameObject = new GameObject(prefab.name + "_Pool");
                // AddComponent runs Awake now, while prefab is still null, so Awake skips
                // registration; the assignment below registers it.
                bulletPool = bulletPoolGameObject.AddComponent<BulletPool>();
                bulletPool.prefab = prefab;
                bulletPool.initialPoolCount = initialPoolCount;

                s_PoolInstances[prefab] = bulletPool;
            }

            return bulletPool;
        }
    }
}
