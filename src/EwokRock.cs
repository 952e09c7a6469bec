/*
 * A pooled thrown rock driven by Rigidbody2D physics. Throw places it, sets its velocity and spin
 * and starts a four-second lifetime, and Update returns it to the pool when that time ends.
 * Collisions damage the player only at speed, and entering an air-jet trigger gives it an impulse
 * that depends on the jet tile's rotation.
 */
using UnityEngine;

public class EwokRock : PoolableComponent, IHandleAirJet
{
	const int _Damage = 1;
	
	const float _AirJetLaunchForce = 15f;
	
	const float _Lifetime = 4f;
	float _expirationTime;
	
	[HideInInspector]
	public EnemyController owner;
	
	[HideInInspector]
	public Collider2D collider;
	
	Rigidbody2D _rigidbody;

	public override void EarlyAwake()
	{
		transform = gameObject.transform;
		spawned = false;
		collider = GetComponent<Collider2D>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		collider.enabled = true;

		transform.SetParent(GameplayController.Instance.worldWrapperTransform);
		gameObject.SetActive(true);
	}
	
	public override void PrepareDespawn()
	{
		spawned = false;
		
		gameObject.SetActive(false);
	}
	
	public override void Despawn()
	{
		GameplayPool.Instance.DespawnEwokRock(this);
	}
	
	public void Throw(Vector3 sourcePos, Vector3 throwVelocity)
	{
		transform.position = sourcePos;
		
		throwVelocity.z = 0;
		
		// Spin follows horizontal speed in degrees per second: throwing right at x = 5 gives 50,
		// counterclockwise.
		_rigidbody.angularVelocity = throwVelocity.x * 10f;
		_rigidbody.velocity = throwVelocity;
		
		_expirationTime = Time.time + _Lifetime;
	}
	
	void Update()
	{
		if (Time.time > _expirationTime)
		{
			Despawn();
			
			return;
		}
	}
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.layer == LayerManager.ColliderGenTrigger)
		{
			return;
		}
		
		// The rock hit the player, so handle the damage if it is still moving fast enough
		if (other.gameObject.layer == LayerManager.Player)
		{
			// A slow or resting rock, 3 units per second or less, touches the player without harm.
			if (_rigidbody.velocity.magnitude > 3f)
			{
				GameplayController.Instance.player.swapController.playerMovement.HandleHit(_Damage);
			}
			
			return;
		}
	}
	
	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerManager.AirJet)
		{
			HandleAirJet(other.transform.parent);
		}
	}
	
	public void HandleAirJet(Transform airJetTileTransform)
	{
		Vector2 dir = new Vector2(0f, 0f);
		
		int zAngle = Mathf.RoundToInt(airJetTileTransform.localEulerAngles.z);
		
		// localEulerAngles.z is rounded so that values near a right angle still match. At 0 or 360
		// the jet pushes up, at 90 it pushes left at half strength, at 270 right at half strength,
		// and at 180 down. Before each push the velocity along the jet's axis is zeroed so the
		// impulse is not cancelled. Any other angle leaves the velocity alone and adds no force.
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
