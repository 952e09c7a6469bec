/*
 * Runs the publish action for a game from a library menu. Init must supply the build manager and
 * the menu before Publish runs. A logged-out user has the menu dismissed and the account flow
 * opened. A logged-in user whose game has at least one level gets the buttons locked and a loading
 * indicator shown, then an asynchronous server save whose callback sets the published flag, hides
 * the indicator and reports the outcome on the button label.
 */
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
        // Takes the first TextMeshProUGUI on this object or its children, and Publish writes its
        // status text there.
        buttonText = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void Init(
      GameBuilder.BuildManager bm,
      UILibraryGameMenu libraryGameMenu)
    {
        _manager = bm;
        _libraryGameMenu = libraryGameMenu;
    }

    public void Publish(Game game)
    {
        if (!PrefsManager.Instance.isLoggedIn)
        {
            // Added to the dismiss's own completion (OnComplete would replace it, leaving the menu).
            _libraryGameMenu.DismissAndReturnTween().onComplete += () =>
            {
                UserBadge.Instance.HandleAccountButtonPressed();
            };
        }
        else
        {
            // A game with no levels only gets a label change: the buttons stay enabled and nothing
            // is saved.
            if (game.levels.Count < 1)
            {
                buttonText.text = "No Rooms";
                return;
            }

            // Both buttons are disabled before the save starts, so a further press cannot begin a
            // second save or leave the menu while the save runs.
            interactable = false;
            DismissButton.Instance.interactable = false;

            PopupMaster.Instance.ShowLoadingIndicator();

            // The flag goes with the server copy; SaveToServer saves the local copy (with the
            // server's id) only once the server has it, so a failure leaves it unpublished.
            game.published = true;
            game.SetOwner(UserStateManager.Instance.currentUser, false);
            game.SaveToServer((didSave, output) =>
            {
                if (!didSave)
                {
                    game.published = false;
                    PopupMaster.Instance.HideLoadingIndicator();
                    // The label is updated and the menu dismissed only when Init supplied a menu.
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
