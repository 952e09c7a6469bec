/// <summary>
/// Inventory contract for bombs, keys and coins: each count raises its own InventoryCountChanged
/// event, and the Use calls return a bool result.
/// </summary>
public delegate void InventoryCountChanged(int amount);

public interface IInventory {
	InventoryModel Items {
		get;
	}

	event InventoryCountChanged onBombsChanged;
	event InventoryCountChanged onKeysChanged;
	event InventoryCountChanged onCoinsChanged;

	void Load();
	void Save();
	void Delete();
	void AddBombs(int amount);
	void AddKeys(int amount);
	void AddCoins(int amount);
	bool UseBombs(int amount);
	bool UseKeys(int amount);
	void KonamiCode();
}
