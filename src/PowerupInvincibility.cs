/*
 * A pooled pickup whose PrepareSpawn parents it to the world wrapper, sets its x scale to zero and
 * activates it; PrepareDespawn deactivates it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PowerupInvincibility : PoolableComponent
{
	float _expirationTime;
	
	public SpriteRenderer spriteRenderer;
	
	[SerializeField]
	Collider2D _collider2D;
	
	[Header("Audio")]
	public Sound sound;

	public override void EarlyAwake()
	{
		transform = gameObject.transform;
		spawned = false;
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		
		transform.SetParent(GameplayController.Instance.worldWrapperTransform);
		// With x scale zero, the sprite has no width when it is activated.
		transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
		gameObject.SetActive(true);
	}
	
	public override void PrepareDespawn()
	{
		spawned = false;
		
		gameObject.SetActive(false);
	}
	
	public override void Despawn()
	{
	}
	
	void Update()
	{
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
	}
}
