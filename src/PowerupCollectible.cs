/*
 * A collectible pickup that grants health, bombs or a key when the player enters its trigger. It
 * plays its sound, applies the amount set for its type, and then deactivates and destroys its
 * GameObject instead of going back to a pool. Any other type only plays the sound and disappears.
 */
using UnityEngine;

public class PowerupCollectible : PoolableComponent
{
	public GarvaRio.PowerUp powerupType;
	
	public int powerupStateIdentifier;
	
	public int healthAmount = 1;
	public int bombAmount = 5;
	public int keyAmount = 1;
	
	float _expirationTime;
	
	[Header("Audio")]
	[HideInInspector]
	public Sound sound;

	public override void EarlyAwake()
	{
		sound = GetComponent<Sound>();
		transform = gameObject.transform;
		spawned = false;
		
		// The parent is set once when the pickup is created, not at each spawn.
		transform.SetParent(GameplayController.Instance.transform);
	}
	
	public override void PrepareSpawn()
	{
		spawned = true;
		
		gameObject.SetActive(true);
	}
	
	public override void PrepareDespawn()
	{
		spawned = false;
		
		gameObject.SetActive(false);
	}
	
	public override void Despawn()
	{
		PrepareDespawn();
		
		Destroy(gameObject);
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == LayerManager.Player)
		{
			PlayerController player = GameplayController.Instance.player;
			
			sound.Play(false);
			
			switch (powerupType)
			{
				case GarvaRio.PowerUp.HealthBoost:
					player.swapController.playerMovement.HandleHealthPowerup(healthAmount);
					
					break;
				case GarvaRio.PowerUp.Bombs:
					player.inventory.AddBombs(bombAmount);
					
					break;
				case GarvaRio.PowerUp.Key:
					// Marks the map state under powerupStateIdentifier as On before the key is
					// added to the inventory.
					GameplayController.Instance.SetMapState(powerupStateIdentifier, (byte)GameplayController.KeyStates.On);
					
					player.inventory.AddKeys(keyAmount);
					
					break;
			}
			
			Despawn();
		}
	}
}
