/*
 * Keeps one scene-persistent stack of BuilderOption objects made from a prefab, so decoration
 * options are reused each time the Decorate tab rebuilds its list. The first Awake fills the stack
 * with poolSize hidden copies parented under this object. Spawn pops one and makes it visible,
 * growing the stack first when it is empty, and Despawn hides it, re-parents it here and pushes it
 * back. The stack and the init flag are static, so all callers share one pool through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using GarvaRio;

namespace GameBuilder
{
	public class BuilderOptionPool : MonoBehaviour
	{
        #region Singleton
       
        public static BuilderOptionPool Instance;
        private Transform transform;
	    #endregion
        public GameObject prefab;

		public static Stack<BuilderOption> pool { get; private set; }

		public static bool InitComplete = false;
		public int poolExpansionSize = 12;
		public int poolSize = 100;
		private void Awake()
		{
            // A duplicate removes only this component and leaves the existing instance and its
            // stack untouched.
            if (Instance != null && Instance != this)
            {
                Debug.Log("Instance of BuilderOptionPool already exists. Destroying the duplicate.");
                Destroy(this);
                return;
            }

            // The static flag keeps the shared stack from being reallocated by any later Awake.
            if (InitComplete) {
				return;
			}
			

			Instance = this;

            transform = gameObject.transform;
            Initialize();
            DontDestroyOnLoad(gameObject);
			InitComplete = true;
		}

		private void Initialize()
		{
			pool = new Stack<BuilderOption>(poolSize);
			AllocateObjectsForPool<BuilderOption>(pool, prefab, poolSize);
		}

		private void AllocateObjectsForPool<T>(Stack<T> pool, GameObject prefab, int capacity)
		{

			for (int i = 0; i < capacity; i++)
			{
				this.AddItemToPool();
			}
		}

		private void AddItemToPool()
		{
			GameObject go = GameObject.Instantiate(prefab);
			go.name = prefab.name;
			var component = go.GetComponent<BuilderOption>();
			component.EarlyAwake();
			component.transform.SetParent(transform, false);
			go.transform.localScale = Vector3.zero;
			pool.Push(component);
		}

		public BuilderOption Spawn()
		{
			// With the default of 100 objects, the 101st Spawn with none returned adds 12 more and
			// leaves 11 on the stack after the pop.
			if (pool.Count == 0)
			{
				Debug.Log("Pool is empty. Instantiating new pool objects.");
				for (int i = 0; i < poolExpansionSize; i++)
				{
					this.AddItemToPool();
				}
			}
			BuilderOption component = pool.Pop();
			component.PrepareSpawn();
			return component;
		}

		public void Despawn(BuilderOption component)
		{
			component.PrepareDespawn();
			// Re-parenting under the pool detaches the object from the scroll list it was placed
			// in.
			component.transform.SetParent(transform, false);
			pool.Push(component);
		}
	}
}
