/*
 * Shows the signed-in user's dashboard. Start adds the base tab wiring, hooks the edit button and
 * shows the current user name. Editing shrinks this popup, then spawns the edit-profile popup
 * under PopupMaster, scales it in from zero and dismisses this popup at once.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIPopupSelfDashboard : UIPopupUserDashboard
{

    public UIButton editProfileButton;
    public GameObject editProfilePopup;
    public TextMeshProUGUI usernameText;
    protected override void Start()
    {
        base.Start();
        editProfileButton.OnClick += HandleEditProfileButtonPressed;
		print(usernameText.text);
        // A null name leaves whatever the label already shows.
        if (UserStateManager.Instance.currentUser.userName != null)
        {
            usernameText.text = UserStateManager.Instance.currentUser.userName;
        }

    }

    void HandleEditProfileButtonPressed()
    {
        transform.DOScale(Vector3.zero, UIAnimationManager.speedMedium).Play()
            .OnComplete(
                () =>
                {
                    GameObject newPopup = GameObject.Instantiate<GameObject>(editProfilePopup);
                    newPopup.transform.SetParent(PopupMaster.Instance.transform);
                    newPopup.transform.localPosition = Vector3.zero;
                    newPopup.transform.localScale = Vector3.zero;
                    // The new popup starts at zero scale so the tween grows it in.
                    newPopup.transform.DOScale(Vector3.one, UIAnimationManager.speedMedium).Play();
                    // Gives the shared dismiss button and background back before it is destroyed.
                    DismissImmediate();
                });
        
    }
}
