// The account's social popups that nothing in the game opens, each a scene opened by name on the start's command line:
// "SelfDashboard" (the signed-in user's dashboard: its name, the four tabs, the followers' follow buttons, the followed
// users' unfollow buttons, and edit profile), "OtherDashboard" (another user's: the tabs and tiles, follow and report),
// "UploadGame" (the upload button and its popup of selectable game tiles) and "FeaturedAssetPack" (view the assets, and
// the download buttons that close it). Each holds the persistent prefab when no earlier scene left one, as the popups
// need the overlay's popup parts and the signed-in user. Only what the scripts read is built.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static class DashboardScenes
{
    public const string UploadGamePath = "UI/UploadGame";

    public static void Register()
    {
        Player.RegisterPrefab(UploadGamePath, UploadGamePopup);
        Player.RegisterScene("SelfDashboard", () =>
        {
            var self = Dashboard<UIPopupSelfDashboard>("SelfDashboard");
            self.usernameText = Prefabs.Label("Username", self.transform, "");
            self.editProfileButton = Prefabs.Button<UIButton>("EditProfileButton", self.transform);
            self.editProfilePopup = Player.Prefab(Prefabs.EditProfilePath);
        });
        Player.RegisterScene("OtherDashboard", () =>
        {
            var other = Dashboard<UIPopupOtherDashboard>("OtherDashboard");
            other.followButton = Prefabs.Button<UIButton>("FollowUserButton", other.transform);
            other.reportUserButton = Prefabs.Button<UIButton>("ReportUserButton", other.transform);
        });
        Player.RegisterScene("UploadGame", () =>
            Prefabs.Button<UploadGameButton>("UploadGameButton", Canvas()).uploadGamePopup = Player.Prefab(UploadGamePath));
        Player.RegisterScene("FeaturedAssetPack", () =>
        {
            GameObject root = Scenes.UI("FeaturedAssetPack", Canvas(), typeof(UIPopupFeaturedAssetPack));
            var pack = root.GetComponent<UIPopupFeaturedAssetPack>();
            pack.menuPanels = new List<UIMenuPanel>();
            pack.titlePanel = Prefabs.Panel("TitlePanel", root.transform, pack, false).GetComponent<UIMenuPanel>();
            pack.viewAssetsButton = Prefabs.Button<UIButton>("ViewAssetsButton", pack.titlePanel.transform);
            pack.downloadPackOne = Prefabs.Button<UIButton>("DownloadPackOneButton", pack.titlePanel.transform);
            pack.viewAssetsPanel = Prefabs.Panel("ViewAssetsPanel", root.transform, pack, true).GetComponent<UIMenuPanel>();
            pack.downloadPackTwo = Prefabs.Button<UIButton>("DownloadPackTwoButton", pack.viewAssetsPanel.transform);
        });
    }

    // The scene's canvas and event system, with the persistent prefab if the scene opens first.
    static Transform Canvas()
    {
        if (PersistController.Instance == null) Object.Instantiate(Player.Prefab(Prefabs.Persistent));
        new GameObject("EventSystem", typeof(EventSystem));
        return Scenes.UI("Canvas", null, typeof(Canvas)).transform;
    }

    // On its panel (where the popup's setup puts the shared background and dismiss button), the tabs over their menus (the
    // games' menu shown): the followers, each with a follow button, and the users followed, each with an unfollow button.
    static T Dashboard<T>(string name) where T : UIPopupUserDashboard
    {
        var dashboard = Scenes.UI(name, Canvas(), typeof(T)).GetComponent<T>();
        dashboard.menuPanels = new List<UIMenuPanel>();
        Transform root = Prefabs.Panel("DashboardPanel", dashboard.transform, dashboard, false).transform;
        GameObject Menu(string menu, bool shown)
        {
            GameObject go = Scenes.UI(menu, root);
            go.transform.localScale = shown ? Vector3.one : Vector3.zero;
            return go;
        }
        (dashboard.gameDashboardTab, dashboard.gameDashboardMenu) = (Prefabs.Button<UIButton>("GamesTab", root), Menu("GamesMenu", true));
        (dashboard.followersTab, dashboard.followersMenu) = (Prefabs.Button<UIButton>("FollowersTab", root), Menu("FollowersMenu", false));
        (dashboard.followingTab, dashboard.followingMenu) = (Prefabs.Button<UIButton>("FollowingTab", root), Menu("FollowingMenu", false));
        (dashboard.favoritesTab, dashboard.favoritesMenu) = (Prefabs.Button<UIButton>("FavoritesTab", root), Menu("FavoritesMenu", false));
        for (int i = 1; i <= 2; i++)
        {
            var follower = Scenes.UI("Follower" + i, dashboard.followersMenu.transform, typeof(FollowerTile)).GetComponent<FollowerTile>();
            follower.followButton = Prefabs.Button<UIButton>("FollowButton" + i, follower.transform);
            var following = Scenes.UI("Following" + i, dashboard.followingMenu.transform, typeof(FollowingTile)).GetComponent<FollowingTile>();
            following.unfollowButton = Prefabs.Button<UIButton>("UnfollowButton" + i, following.transform);
        }
        return dashboard;
    }

    // The player's games as three tiles, each with its selection border (off until the tile is picked).
    static GameObject UploadGamePopup()
    {
        GameObject root = Scenes.UI("UploadGame", null, typeof(UIPopupUploadGame));
        var upload = root.GetComponent<UIPopupUploadGame>();
        upload.menuPanels = new List<UIMenuPanel>();
        GameObject panel = Prefabs.Panel("UploadGamePanel", root.transform, upload, false);
        for (int i = 1; i <= 3; i++)
        {
            var tile = Prefabs.Button<UIButton>("GameTile" + i, panel.transform).gameObject.AddComponent<SelectableTile>();
            tile.selfButton = tile.GetComponent<UIButton>();
            tile.border = Scenes.Image("Border", tile.transform, 1f).GetComponent<Image>();
            tile.border.enabled = false;
        }
        return root;
    }
}
