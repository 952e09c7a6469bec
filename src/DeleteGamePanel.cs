/*
 * Confirmation panel whose buttons either dismiss the controlling menu or delete that menu's game.
 */
using UnityEngine;
using GameBuilder;

public class DeleteGamePanel : UIMenuPanel {
    public UIButton cancelButton;
    public UIButton deleteGameButton;

	[HideInInspector]
	private UILibraryGameMenu libraryGameMenu;

    protected override void Awake () {
        base.Awake ();
        libraryGameMenu = controller as UILibraryGameMenu;
    }

    void Start () {
        cancelButton.OnClick += HandleCancelButtonPressed;
        deleteGameButton.OnClick += HandleDeleteGameButtonPressed;
    }

    void HandleCancelButtonPressed () {
        controller.Dismiss ();
    }

    void HandleDeleteGameButtonPressed () {
        // TryDeleteGame drops the game's meta from the library and reloads the scroller; if no
        // entry has the game's id it returns false, so nothing is deleted and the menu stays open.
        var shouldDelete = libraryGameMenu.gameLibraryItem.gameLibrary.TryDeleteGame (libraryGameMenu.game);
        if (shouldDelete) {
            // actusally delete the object
            libraryGameMenu.game.Delete ();

            // dismiss the menu
            libraryGameMenu.Dismiss ();
        }
    }
}
