/*
 * Shows another user's dashboard: Start runs the base dashboard's tab wiring first, then
 * subscribes the follow and report buttons to their handlers.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIPopupOtherDashboard : UIPopupUserDashboard
{

    public UIButton followButton;
    public UIButton reportUserButton;
    public GameObject reportUserPopup;
    protected override void Start()
    {
        base.Start();
        followButton.OnClick += HandleFollowButtonButtonPressed;
        reportUserButton.OnClick += HandleReportUserButtonButtonPressed;
    }

    void HandleFollowButtonButtonPressed()
    {
        
    }

    void HandleReportUserButtonButtonPressed()
    {
        
    }
}
