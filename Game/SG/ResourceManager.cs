using System.Collections.Generic;
using UnityEngine;

namespace SG
{
	/// <summary>
	/// Pools of instances, one pool per prefab path (the prefab comes from Resources.Load). Free
	/// instances wait inactive under this object; an empty pool grows as its inflation type says.
	/// </summary>
	public class ResourceManager : MonoBehaviour
	{
		class Pool
		{
			public GameObject prefab;
			public PoolInflationType inflation;
			public int size;
			public Stack<GameObject> free = new Stack<GameObject> ();
		}

		static ResourceManager mInstance;

		/// <summary>
		/// Made on first use, in the scene that uses it.
		/// </summary>
		public static ResourceManager Instance {
			get {
				if (mInstance == null) {
					mInstance = new GameObject ("ResourceManager").AddComponent<ResourceManager> ();
				}
				return mInstance;
			}
		}

		Dictionary<string, Pool> mPools = new Dictionary<string, Pool> ();
		Dictionary<GameObject, Pool> mOwners = new Dictionary<GameObject, Pool> ();

		/// <summary>
		/// Makes size instances of the prefab at prefabPath. A path already pooled is left as it is.
		/// </summary>
		public void InitPool (string prefabPath, int size, PoolInflationType type = PoolInflationType.INCREMENT)
		{
			if (mPools.ContainsKey (prefabPath)) {
				return;
			}
			GameObject prefab = Resources.Load<GameObject> (prefabPath);
			if (prefab == null) {
				Debug.LogError ("[ResourceManager] no prefab at " + prefabPath);
				return;
			}
			Pool pool = new Pool { prefab = prefab, inflation = type };
			mPools.Add (prefabPath, pool);
			Grow (pool, Mathf.Max (size, 1));
		}

		/// <summary>
		/// A free, active instance of the prefab at prefabPath. The pool
		/// is made (of one) if InitPool was not called; null if there is no such prefab.
		/// </summary>
		public GameObject GetObjectFromPool (string prefabPath)
		{
			Pool pool;
			if (!mPools.TryGetValue (prefabPath, out pool)) {
				InitPool (prefabPath, 1);
				if (!mPools.TryGetValue (prefabPath, out pool)) {
					return null;
				}
			}
			// Instances destroyed with their last scene are dropped.
			while (pool.free.Count > 0 && pool.free.Peek () == null) {
				pool.free.Pop ();
			}
			if (pool.free.Count == 0) {
				Grow (pool, pool.inflation == PoolInflationType.DOUBLE ? pool.size : 1);
			}
			GameObject go = pool.free.Pop ();
			go.SetActive (true);
			return go;
		}

		/// <summary>
		/// Puts an instance back into its pool, inactive under this object. One that no pool made is
		/// destroyed.
		/// </summary>
		public void ReturnObjectToPool (GameObject go)
		{
			Pool pool;
			if (!mOwners.TryGetValue (go, out pool)) {
				Destroy (go);
				return;
			}
			go.SetActive (false);
			go.transform.SetParent (transform, false);
			pool.free.Push (go);
		}

		void Grow (Pool pool, int count)
		{
			for (int i = 0; i < count; i++) {
				GameObject go = Instantiate (pool.prefab, transform);
				go.name = pool.prefab.name;
				go.SetActive (false);
				mOwners.Add (go, pool);
				pool.free.Push (go);
				pool.size++;
			}
		}
	}
}
