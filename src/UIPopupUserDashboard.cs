/*
 * Provides a dashboard popup with four tabs, each paired with a menu object, and every tab press
 * goes through activateMenu. Subclasses extend Start and call base.Start first, because the tab
 * subscriptions are made there. Until a tab is pressed, the menus keep the scales set in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UIPopupUserDashboard : UIPopupMenu
{
    public UIButton gameDashboardTab;
    public UIButton followersTab;
    public UIButton followingTab;
    public UIButton favoritesTab;
    public GameObject gameDashboardMenu;
    public GameObject followersMenu;
    public GameObject followingMenu;
    public GameObject favoritesMenu;
    protected override void Start()
    {
        base.Start();
        gameDashboardTab.OnClick += HandleGameDashboardTabPressed;
        followersTab.OnClick += HandleFollowersTabPressed;
        followingTab.OnClick += HandleFollowingTabPressed;
        favoritesTab.OnClick += HandleFavoritesTabPressed;
    }

    void HandleGameDashboardTabPressed()
    {       
        activateMenu(gameDashboardMenu, gameDashboardTab);
    }

    void HandleFollowersTabPressed()
    {
        activateMenu(followersMenu, followersTab);
    }

    void HandleFollowingTabPressed()
    {
        activateMenu(followingMenu, followingTab);
    }

    void HandleFavoritesTabPressed()
    {
        activateMenu(favoritesMenu, favoritesTab);
    }

    /// <summary>
    /// Hides all four menus by zero scale and greys all four tabs, then shows the chosen menu and
    /// gives its tab the highlight colour. As a result, only the chosen menu stays visible whatever
    /// was open before.
    /// </summary>
    public void activateMenu(GameObject menu, UIButton tab)
    {
        gameDashboardMenu.transform.localScale = Vector3.zero;
        followersMenu.transform.localScale = Vector3.zero;
        followingMenu.transform.localScale = Vector3.zero;
        favoritesMenu.transform.localScale = Vector3.zero;
        menu.transform.localScale = Vector3.one;
        gameDashboardTab.transform.GetComponent<Image>().color = Color.grey;
        followersTab.transform.GetComponent<Image>().color = Color.grey;
        followingTab.transform.GetComponent<Image>().color = Color.grey;
        favoritesTab.transform.GetComponent<Image>().color = Color.grey;
        tab.transform.GetComponent<Image>().color = new Color(0.384f, 0.694f, 0.906f);
    }
}
