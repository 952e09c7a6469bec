// The upload-game popup that UploadGameButton opens: the player's game cards (SelectableTile), one of them selected.
public class UIPopupUploadGame : UIPopupMenu
{
    public static UIPopupUploadGame Instance;

    public SelectableTile selectedTile;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// A card was tapped: the one selected until now loses its border.
    /// </summary>
    public void HandleTileSelected()
    {
        if (selectedTile != null)
        {
            selectedTile.border.enabled = false;
        }
    }
}
