/*
 * Makes a wall tile selectable: on click it notifies the upload popup, records itself as the
 * selected tile and shows its border.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableTile : IWallTile
{
    public Image border;

    public override void Start()
    {
        base.Start();
        selfButton.OnClick += HandleButton;
    }

    public void HandleButton()
    {
        UIPopupUploadGame.Instance.HandleTileSelected();

        UIPopupUploadGame.Instance.selectedTile = this;

        border.enabled = true;
    }
}
