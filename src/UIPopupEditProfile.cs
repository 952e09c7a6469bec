/*
 * Handles logging out or saving a new user name from a profile popup. Save changes the name in
 * UserStateManager before sending the user to the server. On success, the response is reloaded,
 * "Saved" appears after a second, and the popup dismisses a second later. On failure, the earlier
 * name is put back. An empty field only shows "Saved" and dismisses.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIPopupEditProfile : UIPopupMenu
{

    public UIButton logoutButton;
    public UIButton saveButton;
    public TextMeshProUGUI logoutButtonText;
    public TextMeshProUGUI saveButtonText;
    public TextMeshProUGUI usernamePlaceHolderText;
    public TMP_InputField usernameText;

    protected override void Start()
    {
        base.Start();
        logoutButton.OnClick += HandleLogoutButtonPressed;
        saveButton.OnClick += HandleSaveButtonPressed;
        usernamePlaceHolderText.text = UserStateManager.Instance.currentUser.userName;
    }

    void HandleLogoutButtonPressed()
    {
        UserStateManager.Instance.Logout();
        // A zero-length scale with a one-second delay serves as a timer before the badge is
        // refreshed and the popup dismissed.
        transform.DOScale(1.0f, 0).SetDelay(1.0f).Play()
        .OnComplete(
            () =>
            {            
                UserBadge.Instance.DisplayCurrentUserName();
                Dismiss();
               
          }
        );
    }

    void HandleSaveButtonPressed()
    {
    if (usernameText.text.Length != 0)
        {
            // Kept so the local name can be restored if the server rejects the update.
            string initialUsername = UserStateManager.Instance.currentUser.userName;
            UserStateManager.Instance.UpdateCurrentUserName(usernameText.text);
            UserStateManager.Instance.currentUser.PutToServer((status, response) =>
                {
                    if (status)
                    {

                        UserStateManager.Instance.Load(response);
                        Debug.Log("response " + response);
                        // Two chained one-second delay tweens: the first shows "Saved", the second
                        // refreshes the badge and dismisses.
                        transform.DOScale(1.0f, 0).SetDelay(1.0f).Play()
                        .OnComplete(
                            () =>
                            {            
                                saveButtonText.text = "Saved";
                                transform.DOScale(1.0f, 0).SetDelay(1.0f).Play()
                                .OnComplete(
                                () =>
                                {
                                    UserBadge.Instance.DisplayCurrentUserName();
                                    Dismiss();
                                });
                        });
                    }
                    else
                    {
                        Debug.LogError("Bad Update Response!");
                        // Only the local name is rolled back; the popup stays open and the button
                        // text is unchanged.
                        UserStateManager.Instance.UpdateCurrentUserName(initialUsername);
                    }
                }
            );
        }
        else
        {
            // Nothing is sent for an empty field; the popup still reports "Saved" and closes after
            // a second.
            saveButtonText.text = "Saved";

            transform.DOScale(1.0f, 0).SetDelay(1.0f).Play()
            .OnComplete(
                () =>
                {
                    Dismiss();
                });  
        }   
    }
}
