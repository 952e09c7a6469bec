using System;
using UnityEngine;

/// <summary>
/// One avatar of the sign-up's choice: a click makes its board the new user's avatar.
/// </summary>
public class AvatarButton : MonoBehaviour
{
    public UIBoard uiBoard;
    public UIButtonOutline uiButton;

    void Start()
    {
        uiButton.OnClick += buttonClicked;
    }

    void OnDestroy()
    {
        uiButton.OnClick -= buttonClicked;
    }

    public void buttonClicked()
    {
        var controller = GetComponentInParent<AvatarController>();
        var user = UIPopupAccountManager.Instance.userObject;
        user.avatarId = uiBoard.boardID;
        user.userAvatar = Array.Find(controller.boardCollection.boards, b => b._id == uiBoard.boardID);
        controller.SelectAvatar(this);
    }
}
