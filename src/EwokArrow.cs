/*
 * A pooled enemy arrow that flies by its own ballistics instead of a rigidbody. After
 * PrepareSpawn, Fire aims it at the target, tilts the aim upward at random and starts a
 * four-second lifetime. Update then adds gravity and spin each frame until the arrow sticks in the
 * player or a solid tile. Fire must follow each spawn, because Update despawns the arrow as soon
 * as the stored expiration time is past, whether it is stuck or not.
 */
using UnityEngine;

public class EwokArrow : PoolableComponent
{
	const int _MinimumFireAngle = 10;
	const int _MaximumFireAngle = 35;
	
	const float _Scale = 1f;
	const float _ImperialAccuracyRange = 2f;
	const float _Speed = 8f;
	const int _Damage = 1;
	
	Vector3 _velocity;
	
	const float _Lifetime = 4f;
	float _expirationTime;
	
	bool _stuck;
	Vector3 _stuckOffset;
	
	[HideInInspector]
	public EnemyController owner;
	
	[Header("Audio")]
	[HideInInspector]
	public Sound sound;
	
	[HideInInspector]
	public Collider2D collider;

	public override void EarlyAwake()
	{
		sound = GetComponent<Sound>();
		transform = gameObject.transform;
		spawned = false;
		collider = GetComponent<Collider2D>();
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		// A reused arrow may still have the stuck flag, the disabled collider and the player
		// parent from its last hit, so all three are reset here.
		_stuck = false;
		
		collider.enabled = true;

		transform.localScale = Vector3.one;
		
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
		GameplayPool.Instance.DespawnEwokArrow(this);
	}
	
	public void Fire(Vector3 sourcePos, Vector3 targetPos, bool playSound = true)
	{
		if (playSound)
		{
			sound.Play(false);
		}
		
		_velocity = (targetPos - sourcePos).normalized * _Speed;
		
		_velocity.z = 0;
		
		// Mathf.Sign returns 1 for zero, so a straight-up or straight-down aim counts as
		// rightward.
		float signFix = Mathf.Sign(_velocity.x);
		
		// The arrow turns about +z when flying right and about -z when flying left, which in both
		// cases lifts the aim by 10 to 34 degrees (the int overload excludes 35). Example: aim (8,
		// 0) at 20 degrees gives about (7.52, 2.74).
		_velocity = Quaternion.AngleAxis(Random.Range(_MinimumFireAngle, _MaximumFireAngle), signFix * Vector3.forward) * _velocity;
		
		// Turns the sprite's +x axis onto the flight direction.
		Quaternion arrowRotation = Quaternion.FromToRotation(new Vector3(_Speed, 0, 0), _velocity);
		transform.localRotation = arrowRotation;
		
		_expirationTime = Time.time + _Lifetime;
	}
	
	void Update()
	{
		if (Time.time > _expirationTime)
		{
			Despawn();
			
			return;
		}
		
		if (!_stuck)
		{
			float gravity = 9.8f;
			
			// Rightward arrows turn clockwise at 80 degrees per second and leftward ones
			// counterclockwise, so the nose dips as gravity bends the path.
			float angularVelocity = -80 * Mathf.Sign(_velocity.x);
			
			_velocity.y -= gravity * Time.deltaTime;
			
			transform.Rotate(Vector3.forward * (angularVelocity * Time.deltaTime));
			
			transform.localPosition += (_velocity * Time.deltaTime);
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerManager.ColliderGenTrigger || other.gameObject.layer == LayerManager.AirJet)
		{
			return;
		}
		
		int layer = 1 << other.gameObject.layer;
		
		// The arrow hit the player, so handle the damage, then stick to the player
		if (other.gameObject.layer == LayerManager.Player)
		{
			GameplayController.Instance.player.swapController.playerMovement.HandleHit(_Damage);
			
			_stuckOffset = transform.position - GameplayController.Instance.player.transform.position;
			
			_stuck = true;
			
			transform.localPosition = GameplayController.Instance.player.transform.localPosition + _stuckOffset;
			
			collider.enabled = false;
			
			// With the collider off the arrow cannot hit again, and parenting it to the struck
			// transform makes it move with the player until its lifetime ends.
			transform.SetParent(other.transform);
			
			return;
		}
		
		// The arrow hit a tile, so stick to it
		if ((layer & LayerManager.InanimateSolidTileMask) == layer)
		{
			_stuck = true;
			
			collider.enabled = false;
		}
	}
}
