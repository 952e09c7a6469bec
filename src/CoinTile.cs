/*
 * Makes a coin tile that the player can collect. A trigger hit from the player layer calls Collect
 * to add one coin to the inventory on the touching collider. A true result moves the tile to state
 * 1, which hides the mesh and turns off the collider and the trigger object. SetState lets saved
 * map state bring back either state, and each change raises onStateChanged with this tile. Despawn
 * shows a collected coin's mesh and trigger again before the coin goes back to the coin pool.
 */
using UnityEngine;
using GarvaRio;

public sealed class CoinTile : Tile, ICollectible, IHaveState
{
    [Header("Audio")]
    public Sound sound;

    [SerializeField] private MeshRenderer _meshRenderer;
    [SerializeField] private Collider2D _collider;
    [SerializeField] private BuildColliderTrigger _collisionTrigger;

    /// <summary>
    /// Collection state kept for map saves: 1 means collected and 0 means uncollected.
    /// </summary>
    private byte _state = 0;

    public override void EarlyAwake()
    {
        base.EarlyAwake();
        // Overwrites the base scale, which keeps z at 1, with the same scale on all three axes.
        this.renderer.transform.localScale = new Vector3(_TileScale, _TileScale, _TileScale);
    }

    public override void Despawn()
    {
        // A collected coin had its mesh and trigger hidden, so they are switched back on before
        // pooling; an uncollected coin already has them on.
        if (_state == 1)
        {
            _meshRenderer.enabled = true;
            _collisionTrigger.gameObject.SetActive(true);
        }
        TilePool.Instance.Despawn<CoinTile>(this, TilePool.CoinPool);
    }

    #region IHaveState
    public int stateIdentifier { get; set; }
    public event NotifyStateChange onStateChanged;

    public void SetState(byte state)
    {
        // Any value other than 1 counts as uncollected, so a saved 2 would bring back a visible
        // coin.
        if (state == 1) // Collected
        {
            SetCollectedState();
        }
        else // Uncollected
        {
            SetUncollectedState();
        }
    }

    public byte GetState()
    {
        return _state;
    }
    #endregion

    private void SetCollectedState()
    {
        _state = 1;
        _meshRenderer.enabled = _collider.enabled = false;
        _collisionTrigger.gameObject.SetActive(false);

        // Raised on every change, including restores through SetState, so listeners see loaded
        // state as well as pickups.
        if (onStateChanged != null) { onStateChanged(this); }
    }

    private void SetUncollectedState()
    {
        _state = 0;
        // Re-enables the mesh, collider and trigger, so a pooled coin taken before can be taken again.
        _meshRenderer.enabled = _collider.enabled = true;
        _collisionTrigger.gameObject.SetActive(true);
        if (onStateChanged != null) { onStateChanged(this); }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerManager.Player)
        {
            var inventory = other.GetComponent<IInventory>();
            bool collected = Collect(inventory);
            if (collected)
            {
                // The state changes only when Collect really added a coin, and that needs an
                // IInventory on the player's collider.
                SetCollectedState();
            }
        }
    }

    public bool Collect(IInventory inventory)
    {
        // A coin that is already collected returns false, so entering the trigger again adds
        // nothing more. The sound plays whenever the state is 0, before the inventory check.
        if (_state == 0)
        {
            sound.Play(true);
            if (inventory != null)
            {
                inventory.AddCoins(1);
                return true;
            }
        }
        return false;
    }
}
