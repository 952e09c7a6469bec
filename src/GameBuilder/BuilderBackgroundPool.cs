/*
 * Keeps one scene-persistent stack of BuilderBackground objects made from a prefab, so background
 * options are reused rather than instantiated each time a list is built. The first Awake fills the
 * stack with poolSize hidden copies parented under this object. Spawn pops one and makes it
 * visible, and Despawn hides it, re-parents it here and pushes it back. The stack and the init
 * flag are static, so every caller shares one pool through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using GarvaRio;

namespace GameBuilder
{
	public class BuilderBackgroundPool : MonoBehaviour
	{
        #region Singleton
       
        public static BuilderBackgroundPool Instance;
        private Transform transform;
	    #endregion
        public GameObject prefab;

		public static Stack<BuilderBackground> pool { get; private set; }

		public static bool InitComplete = false;
		public int poolExpansionSize = 12;
		public int poolSize = 25;
		private void Awake()
		{
            // A second pool component removes only itself and leaves the first instance and its
            // stack in place.
            if (Instance != null && Instance != this)
            {
                Debug.Log("Instance of BuilderBackgroundPool already exists. Destroying the duplicate.");
                Destroy(this);
                return;
            }

            // The static flag stops a later Awake from reallocating the shared stack once it has
            // been filled.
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
			pool = new Stack<BuilderBackground>(poolSize);
			AllocateObjectsForPool<BuilderBackground>(pool, prefab, poolSize);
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
			var component = go.GetComponent<BuilderBackground>();
			component.EarlyAwake();
			// Parenting under the pool keeps idle objects with this persistent object rather than
			// with whichever list last used them.
			component.transform.SetParent(transform, false);
			go.transform.localScale = Vector3.zero;
			pool.Push(component);
		}

		public BuilderBackground Spawn()
		{
			// When the stack is empty it grows by poolExpansionSize before popping; with the
			// defaults, the 26th Spawn before any Despawn adds 12 objects and leaves 11 on the
			// stack.
			if (pool.Count == 0)
			{
				Debug.Log("Pool is empty. Instantiating new pool objects.");
				for (int i = 0; i < poolExpansionSize; i++)
				{
					this.AddItemToPool();
				}
			}
			BuilderBackground component = pool.Pop();
			component.PrepareSpawn();
			return component;
		}

		public void Despawn(BuilderBackground component)
		{
			component.PrepareDespawn();
			// Call this only for a component from Spawn that is not already back in the pool,
			// since it is pushed without any check.
			component.transform.SetParent(transform, false);
			pool.Push(component);
		}
	}
}
