/*
 * Fetches up to 49 avatar boards from the server, loads the first ones into the avatar buttons,
 * and marks one button selected while deselecting the rest.
 */
using UnityEngine;
using ObberioVoxels;

public class AvatarController : MonoBehaviour {
	public AvatarButton[] avatarButtons;
	public GarvaRio.BoardCollection boardCollection;
	public AvatarButton currentSelection;
	CarouselScroller _avatarScroller;
	
	void Awake () {
		// The reply comes later through the callback, so SetAvatars runs after Awake has set up
		// the scroller; the collection is rebuilt even when the request failed.
		ServerInterface.GetUrl("v2/avatars?limit=49", false, (didGet, output) => {
			boardCollection = new GarvaRio.BoardCollection();
			boardCollection.FromJson("{\"boards\": " + output + "}");
			if(didGet == true) {
				SetAvatars();
			}
		});
		_avatarScroller = GetComponent<CarouselScroller>();
		_avatarScroller.Init();
	}

	public void SetAvatars() {
		// Buttons are filled by index, so there must be at least as many boards as buttons;
		// otherwise no button is set.
		if(boardCollection.boards.Length < avatarButtons.Length) {
			Debug.LogError("Only " + boardCollection.boards.Length + " Boards. There should be at least " + avatarButtons.Length + " Boards from the server. Bailing from Set Avatars.");
			return;
		}
		for(int i = 0; i < avatarButtons.Length; i++) {
			GarvaRio.Board board = boardCollection.boards[i];
			UIBoard uiBoard = avatarButtons[i].uiBoard;
			uiBoard.Init(board.colors);
			uiBoard.boardID = board._id;
		}
	}

	public void SelectAvatar(AvatarButton btn) {
		currentSelection = btn;
		foreach(AvatarButton avatarBtn in avatarButtons) {
			// Instance IDs tell the chosen button apart, so all the others are deselected.
			if(avatarBtn.GetInstanceID() != btn.GetInstanceID() ) {
				avatarBtn.uiButton.DeSelectAndAddListeners(false);
			} else {
				avatarBtn.uiButton.SelectAndRemoveListeners(true);
			}
		}
	}
}
