/*
 * A pooled player blaster bolt. When spawned it sizes its screen-edge limits from the camera and
 * starts at zero width. Fire picks the sound and stores the damage, the flight velocity and the
 * player velocity the bolt inherits. Update first stretches the bolt to full length while it
 * drifts with the player, then moves it along its velocity. The bolt loses its collider and then
 * despawns as it passes the edge of the view. Any trigger contact except collider-generation
 * triggers can deal damage, and every such contact ends the bolt in an explosion.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class PlayerBlasterBolt : PoolableComponent
{
	const float _Scale = 1f;
	const float _Speed = 15f;
	
	Vector3 _velocity;
	
	float _firingRange = 8;
	float _firingColliderRange = 6.5f;
	
	int _damage = 1;
	
	float _expirationTime;
	
	Vector2 _inheritedVelocity;
	float _adjustedGrowthSpeed;
	
	Vector3 _boltCameraPosition;

	Transform _gameplayCameraTransform;
	
	public SpriteRenderer spriteRenderer;
	
	[SerializeField]
	Collider2D _collider2D;
	
	[Header("Audio")]
	public Sound sound;
	
	[SerializeField]
	Sound _lightsaberDeflectSound;
	
	public override void EarlyAwake()
	{
		transform = gameObject.transform;
		spawned = false;
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		
		// Half the visible world width of an orthographic camera: size 5 at 1920x1080 gives about
		// 8.89, so the despawn range is about 9.89.
		_firingColliderRange = (Camera.main.orthographicSize * Screen.width) / Screen.height;
		
		_firingRange = _firingColliderRange + 1f;
		
		transform.SetParent(GameplayController.Instance.worldWrapperTransform);
		transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
		gameObject.SetActive(true);

		_gameplayCameraTransform = GameplayController.Instance.gameplayCamera.transform;
		
		_collider2D.enabled = true;
	}
	
	public override void PrepareDespawn()
	{
		spawned = false;
		
		gameObject.SetActive(false);
	}
	
	public override void Despawn()
	{
		GameplayPool.Instance.DespawnPlayerBolt(this);
	}
	public void Fire(Vector3 sourcePos, Vector3 targetPos, Vector3 playerVelocity, int damage)
	{
		// This overload and FireFromLightsaber differ only in the sound passed on.
		Fire(sourcePos, targetPos, playerVelocity, sound, damage);
	}
	
	public void FireFromLightsaber(Vector3 sourcePos, Vector3 targetPos, Vector3 playerVelocity, int damage)
	{
		Fire(sourcePos, targetPos, playerVelocity, _lightsaberDeflectSound, damage);
	}
	
	public void Fire(Vector3 sourcePos, Vector3 targetPos, Vector3 playerVelocity, Sound soundOverride, int damage)
	{
		_damage = damage;
		
		soundOverride.Play(true);
		
		GameplayInput playerInput = GameplayInput.Instance;
		
		// Player motion is inherited horizontally only while a direction is held.
		if (!playerInput.Left && !playerInput.Right)
		{
			playerVelocity.x = 0;
		}
		
		_inheritedVelocity = new Vector2(playerVelocity.x, playerVelocity.y);
		
		// Faster player movement makes the bolt grow more slowly: vx = 6 gives 9 per second, so it
		// reaches scale 1 in about 0.11 seconds.
		_adjustedGrowthSpeed = _Speed - Mathf.Abs(_inheritedVelocity.x);
		
		_velocity = (targetPos - sourcePos).normalized * _Speed;
		
		_velocity.z = 0;
		
		Quaternion boltRotation = Quaternion.FromToRotation(new Vector3(_Speed, 0, 0), _velocity);
		transform.localRotation = boltRotation;
		
		// Starts the bolt one frame's inherited movement ahead. Vertical speed is doubled and
		// clamped to between -7.5 and 12.5.
		Vector3 inheritedOffset = new Vector3(_inheritedVelocity.x, Mathf.Clamp(_inheritedVelocity.y * 2f, -7.5f, 12.5f), 0) * Time.deltaTime;
		transform.localPosition = sourcePos + inheritedOffset;
	}
	
	void Update()
	{
		float boltFromCamera = transform.position.x - _gameplayCameraTransform.position.x;
		
		// Only horizontal distance from the camera is checked. Past the view's half-width the bolt
		// can no longer hit anything, and one unit further it is despawned.
		if (Mathf.Abs(boltFromCamera) > _firingColliderRange)
		{
			_collider2D.enabled = false;
			
			if (Mathf.Abs(boltFromCamera) > _firingRange)
			{
				Despawn();
				
				return;
			}
		}
		
		Vector3 ls = transform.localScale;
		
		if (ls.x < _Scale)
		{
			float newScale = ls.x + _adjustedGrowthSpeed * Time.deltaTime;
			
			if (newScale > _Scale)
			{
				newScale = _Scale;
			}
		
			ls.x = newScale;
		
			transform.localScale = ls;
			
			transform.localPosition += new Vector3(_inheritedVelocity.x, 0, 0) * Time.deltaTime;
		}
		else
		{
			transform.localPosition += _velocity * Time.deltaTime;
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerManager.ColliderGenTrigger)
		{
			return;
		}
		
		int layer = 1 << other.gameObject.layer;
		
		// Damage is dealt only when the layer is in both masks and the object has an ITakeDamage
		// component.
		if ((LayerManager.PlayerBoltDamageMask & layer) == layer &&
			(LayerManager.SolidTileMask & layer) == layer)
		{
			ITakeDamage target = other.GetComponent<ITakeDamage>();
			
			if (target != null)
			{
				target.HandleHit(_damage);
			}
		}
		
		Despawn();
		
		ExplosionEffect explosion = GameplayPool.Instance.SpawnExplosionEffect();
		
		float distance = Physics2D.Distance(_collider2D, other).distance;
		
		// The explosion is placed ahead along the flight path by the bolt's current length plus
		// the collider distance. That distance is negative when the colliders overlap, so it pulls
		// the point back.
		explosion.transform.localPosition = transform.localPosition + (_velocity.normalized * (transform.localScale.x + distance));
	}
}
