using UnityEngine;

/// <summary>
/// A power-up picked up when the hero touches its trigger; it stays taken in the map state.
/// </summary>
public abstract class PowerupTile : UsableTile
{
    public Sound sound;

    protected abstract void Apply(PlayerController player);

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != LayerManager.Player || !Use())
            return;
        sound.Play(false);
        Apply(GameplayController.Instance.player);
    }
}
