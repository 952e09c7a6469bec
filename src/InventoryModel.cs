/// <summary>
/// Plain counts of bombs, keys and coins that Inventory reads and changes.
/// </summary>
public class InventoryModel
{
    public int Bombs;
    public int Keys;
    public int Coins;
}
