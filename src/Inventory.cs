/*
 * Holds the player's bomb, key and coin counts in an InventoryModel taken from PrefsManager on
 * Awake, and raises one event per count whenever that count changes. Save assigns the model back
 * to PrefsManager. Delete clears the saved copy and starts a fresh model.
 */
using UnityEngine;
using GarvaRio;

public class Inventory : MonoBehaviour, IInventory
{
    public InventoryModel Items { get; private set; }

    public event InventoryCountChanged onBombsChanged;
    public event InventoryCountChanged onKeysChanged;
    public event InventoryCountChanged onCoinsChanged;

    void Awake()
    {
        Load();
    }

    public void Load()
    {
        Items = PrefsManager.Instance.currentInventory;

        if (Items == null)
        {
            Items = new InventoryModel();
        }

        // Load fires all three events so that listeners receive the loaded counts; Delete fires
        // none.
        InventoryCountNotify(onBombsChanged, Items.Bombs);
        InventoryCountNotify(onKeysChanged, Items.Keys);
        InventoryCountNotify(onCoinsChanged, Items.Coins);
    }

    public void Save()
    {
        PrefsManager.Instance.currentInventory = Items;
    }

    public void Delete()
    {
        PrefsManager.Instance.currentInventory = null;
        Items = new InventoryModel();
    }

    public void AddBombs(int amount)
    {
        Items.Bombs += amount;
        InventoryCountNotify(onBombsChanged, Items.Bombs);
    }

    public void AddKeys(int amount)
    {
        Items.Keys += amount;
        InventoryCountNotify(onKeysChanged, Items.Keys);
    }

    public void AddCoins(int amount)
    {
        Items.Coins += amount;
        InventoryCountNotify(onCoinsChanged, Items.Coins);
    }

    /// <summary>
    /// Goes through AddBombs, so the bombs event fires.
    /// </summary>
    public void KonamiCode()
    {
        AddBombs(999);
    }

    /// <summary>
    /// When the count is too low this fails and changes nothing: with 3 bombs, using 5 returns
    /// false, while using 3 leaves 0.
    /// </summary>
    public bool UseBombs(int amount)
    {
        if (amount > Items.Bombs)
            return false;

        Items.Bombs -= amount;
        InventoryCountNotify(onBombsChanged, Items.Bombs);
        return true;
    }

    public bool UseKeys(int amount)
    {
        if (amount > Items.Keys)
            return false;

        Items.Keys -= amount;
        InventoryCountNotify(onKeysChanged, Items.Keys);
        return true;
    }


    /// <summary>
    /// The listener is null when no handler is subscribed.
    /// </summary>
    private void InventoryCountNotify(InventoryCountChanged listener, int amount)
    {
        if (listener != null)
            listener(amount);
    }
}
