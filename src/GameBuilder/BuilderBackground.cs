/*
 * Pooled wrapper for a background option: BuilderBackgroundPool calls EarlyAwake once on creation,
 * PrepareSpawn and PrepareDespawn flip the spawned flag and show or hide it by scale, and Despawn
 * hands it back to that pool.
 */
using UnityEngine;

namespace GameBuilder
{
	public class BuilderBackground : PoolableComponent
	{
		[HideInInspector]
		public UIBuilderOption ui;

		public override void EarlyAwake()
		{
			ui = GetComponent<UIBuilderOption>();
			transform = gameObject.transform;
			spawned = false;
		}

		public override void PrepareSpawn()
		{
			spawned = true;
			transform.localScale = Vector3.one;
		}

		public override void PrepareDespawn()
		{
			spawned = false;
			transform.localScale = Vector3.zero;
		}

		public override void Despawn()
		{
			BuilderBackgroundPool.Instance.Despawn(this);
		}
		public void Init(Transform parent)
		{
			transform.SetParent(parent, false);
		}
	}
}
