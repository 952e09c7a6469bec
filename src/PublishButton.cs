using System;
using DG.Tweening;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PublishButton : UIButton
{
    [HideInInspector] private GameBuilder.BuildManager _manager;
    [HideInInspector] private UILibraryGameMenu _libraryGameMenu;
    [HideInInspector] public TextMeshProUGUI buttonText;

    public override void Awake()
    {
        base.Awake();
        buttonText = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void Init(
      GameBuilder.BuildManager bm,
      UILibraryGameMenu libraryGameMenu)
    {
        _manager = bm;
        _libraryGameMenu = libraryGameMenu;
    }

    /// <summary>
    /// Signed-out players get the menu dismissed first, and the account flow opens only once that
    /// tween completes.
    /// </summary>
    public void Publish(Game game)
    {
        if (!PrefsManager.Instance.isLoggedIn)
        {
            _libraryGameMenu.DismissAndReturnTween().OnComplete((() =>
            {
                UserBadge.Instance.HandleAccountButtonPressed();
            }));
        }
        else
        {
            // Both buttons stay disabled while a publish runs, so it cannot be started twice or
            // left mid-request.
            interactable = false;
            DismissButton.Instance.interactable = false;

            // A game with no rooms is refused before anything is saved or sent.
            if (game.levels.Count < 1)
            {
                buttonText.text = "No Rooms";
                return;
            }

            PopupMaster.Instance.ShowLoadingIndicator();

            // The flag is set before both saves, so the local and server copies carry it. On
            // failure only the in-memory flag is reset.
            game.published = true;
            game.SetOwner(UserStateManager.Instance.currentUser, false);
            game.Save();
            game.SaveToServer((didSave, output) =>
            {
                if (!didSave)
                {
                    game.published = false;
                    PopupMaster.Instance.HideLoadingIndicator();
                    // Feedback is shown only when a menu was passed to Init.
                    if (_libraryGameMenu != null)
                    {
                        buttonText.text = "Publish Failed";
                        _libraryGameMenu.DelayedDismiss();
                    }
                }
                else
                {
                    game.published = true;
                    PopupMaster.Instance.HideLoadingIndicator();
                    if (_libraryGameMenu != null)
                    {
                        buttonText.text = "Published!";
                        _libraryGameMenu.DelayedDismiss();
                    }
                }
            });
        }
    }
}
