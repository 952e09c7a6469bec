/*
 * A pooled thermal detonator with a two-second fuse. PrepareSpawn clears leftover motion, starts
 * the fuse and plays the opening animation. Throw then places it at the player and tosses it
 * diagonally in the direction the player faces. When the fuse ends, Update calls Explode, which
 * damages everything in range, spawns an explosion effect and returns the detonator to the pool.
 * On the way it clinks on hard impacts, and air-jet triggers push it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ThermalDetonator : PoolableComponent, IHandleAirJet
{
	const float _AirJetLaunchForce = 15f;
	
	const float _ThrowForce = 8f;
	
	const float _Lifetime = 2f;
	float _expirationTime;
	
	static int _Damage = 10;
	
	/// <summary>
	/// One static buffer shared by all detonators, so a single explosion can damage at most 32
	/// colliders.
	/// </summary>
	static Collider2D[] _CollisionResults = new Collider2D[32];
	
	const float _tinkThreshold = 1f;
	
	[SerializeField]
	Rigidbody2D _rigidbody;
	
	[SerializeField]
	Animator _animator;
	
	[Header("Audio")]
	public AudioClip charge;
	
	public AudioClip explode;
	
	public AudioClip tink;
	
	public AudioMixerGroup mixChannel;
	
	[Range(-1, 1)]
	public float zOffset;

	public override void EarlyAwake()
	{
		transform = gameObject.transform;
		spawned = false;
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		
		transform.SetParent(GameplayController.Instance.worldWrapperTransform);
		gameObject.SetActive(true);
		
		_rigidbody.velocity = Vector2.zero;
		_rigidbody.angularVelocity = 0f;
		
		// The fuse starts at spawn, not at Throw.
		_expirationTime = Time.time + _Lifetime;
		
		_animator.Play("Open");
	}
	
	public override void PrepareDespawn()
	{
		spawned = false;
		
		gameObject.SetActive(false);
	}

	public override void Despawn()
	{
		GameplayPool.Instance.DespawnDetonator(this);
	}
	
	public void Throw(Transform playerTransform)
	{
		transform.localPosition = playerTransform.localPosition + new Vector3(0f, 0f, zOffset);
		
		// Throw it
		Vector2 throwVelocity = (playerTransform.localScale.x > 0 ? new Vector2(1f, 1f) : new Vector2(-1f, 1f)).normalized;
		
		_rigidbody.AddForce(throwVelocity * _ThrowForce, ForceMode2D.Impulse);
		
		SoundManager.Instance.PlaySound(charge, mixChannel);
	}
	
	void Update()
	{
		if (Time.time >= _expirationTime)
		{
			Explode();
		}
	}
	
	void Explode()
	{
		SoundManager.Instance.PlaySound(explode, mixChannel);
		
		GameDepsController.Instance.ShakeCamera();
		
		const float explosionRadius = 1.5f;
		
		// Collects colliders on the detonator's damage layers within 1.5 units and with z between
		// -1 and 1. Each one that has an ITakeDamage component takes 10 damage.
		int count = Physics2D.OverlapCircleNonAlloc(transform.position, explosionRadius, _CollisionResults, LayerManager.DetonatorDamageMask, -1f, 1f);
		
		for (int i = 0; i < count; i++)
		{
			ITakeDamage target = _CollisionResults[i].GetComponent<ITakeDamage>();
			
			if (target != null)
			{
				target.HandleHit(_Damage);
			}
		}
		
		ExplosionEffect explosion = GameplayPool.Instance.SpawnExplosionEffect();
		
		explosion.transform.localPosition = transform.localPosition;
		
		Despawn();
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerManager.ColliderGenTrigger)
		{
			return;
		}
		
		if (other.gameObject.layer == LayerManager.AirJet)
		{
			HandleAirJet(other.transform.parent);
		}
	}
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if (_rigidbody.velocity.magnitude > _tinkThreshold)
		{
			SoundManager.Instance.PlaySound(tink, mixChannel);
		}
	}
	
	public void HandleAirJet(Transform airJetTileTransform)
	{
		Vector2 dir = new Vector2(0f, 0f);
		
		int zAngle = Mathf.RoundToInt(airJetTileTransform.localEulerAngles.z);
		
		// The rounded z angle picks the push: up at 0 or 360, left at half strength at 90, right
		// at half strength at 270, down at 180. Velocity along the jet's axis is zeroed before the
		// impulse, and any other angle adds no force.
		switch (zAngle)
		{
			case -360:
			case 360:
			case 0:
				_rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0f);
				
				dir.Set(0f, 1f);
				
				break;
			case -270:
			case -90:
			case 90:
			case 270:
				_rigidbody.velocity = new Vector2(0f, _rigidbody.velocity.y);
				
				dir.Set(zAngle == 270 || zAngle == -90 ? 0.5f : -0.5f, 0f);
				
				break;
			case -180:
			case 180:
				_rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0f);
				
				dir.Set(0f, -1f);
				
				break;
		}
		
		_rigidbody.AddForce(dir * _AirJetLaunchForce, ForceMode2D.Impulse);
	}
}
