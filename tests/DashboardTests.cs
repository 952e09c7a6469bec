/*
 * Drives the dashboard, upload and asset-pack popups by clicking scene objects by name, then
 * checks what they show and where they sit. Each test boots, opens one screen, clicks, and looks
 * objects up again with GameObject.Find. A renamed or removed object therefore fails with a null
 * reference rather than a clean assertion. Visibility of tab menus and panels is judged from their
 * scale alone.
 */
using System.Linq;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DashboardTests : PlayTest
{
    /// <summary>
    /// Tab menus in the order every Shown(Menus) array is compared: games, followers, following,
    /// favorites.
    /// </summary>
    static readonly string[] Menus = { "GamesMenu", "FollowersMenu", "FollowingMenu", "FavoritesMenu" };

    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// A named object counts as shown only when its local scale is exactly (1,1,1). A panel still
    /// growing, at a scale such as 0.98, reads as hidden.
    /// </summary>
    static bool[] Shown(params string[] names) => names.Select(n => Find(n).transform.localScale == Vector3.one).ToArray();

    [Fact]
    public void TheSelfDashboardShowsTheUserSwitchesTabsAndOpensEditProfile()
    {
        // Signed in on an earlier run.
        PrefsManager.Instance.currentUser = new User { _id = "u1", userName = "Rey" };
        // User and login flag are set before Boot, so the dashboard opens for a signed-in user
        // named "Rey".
        PrefsManager.Instance.isLoggedIn = true;
        Boot();
        Open("SelfDashboard");
        // Set up as a popup: under the popup layer, grown in, the shared dismiss button on its panel.
        Assert.Equal((PopupMaster.Instance.transform, Vector3.one), (Find("SelfDashboard").transform.parent, Find("SelfDashboard").transform.localScale));
        Assert.Equal(Find("DashboardPanel").transform, DismissButton.Instance.transform.parent);
        Assert.Equal("Rey", Find("Username").GetComponent<TMP_Text>().text);
        Click("FollowingTab");
        // After the Following tab click, only the third entry, FollowingMenu, is at full scale.
        Assert.Equal(new[] { false, false, true, false }, Shown(Menus));
        // The unselected Games tab turns grey while the clicked tab takes the fixed highlight
        // color.
        Assert.Equal((Color.grey, new Color(0.384f, 0.694f, 0.906f)), (Find("GamesTab").GetComponent<Image>().color, Find("FollowingTab").GetComponent<Image>().color));

        Click("EditProfileButton");
        // The dashboard is no longer in the scene once Edit Profile opens, so Find gives null
        // rather than a hidden object.
        Assert.Null(Find("SelfDashboard"));
        Assert.Equal(PopupMaster.Instance.transform, Find("EditProfile(Clone)").transform.parent);
        Assert.Equal("Rey", Find("CurrentName").GetComponent<TMP_Text>().text);
        Click("DismissButton");
        Assert.Null(Find("EditProfile(Clone)"));
    }

    [Fact]
    public void AnotherUsersDashboardsFollowButtonsToggleAndUnfollowRemovesTheTile()
    {
        Boot();
        Open("OtherDashboard");
        Click("FollowersTab");
        // Only the second entry, FollowersMenu, is at full scale.
        Assert.Equal(new[] { false, true, false, false }, Shown(Menus));
        Click("FollowButton1");
        Assert.True(Find("Follower1").GetComponent<FollowerTile>().isFollowing);
        // Following shows in the button's z rotation: 315 degrees, compared to one decimal place.
        // The second click returns it to identity within 0.1 degrees.
        Assert.Equal(315f, Find("FollowButton1").transform.localEulerAngles.z, 1);
        Click("FollowButton1");
        Assert.False(Find("Follower1").GetComponent<FollowerTile>().isFollowing);
        Assert.True(Quaternion.Angle(Quaternion.identity, Find("FollowButton1").transform.localRotation) < 0.1f);

        Click("FollowingTab");
        Click("UnfollowButton1");
        // Only the first following tile is removed; its neighbour stays.
        Assert.Null(Find("Following1"));
        Assert.NotNull(Find("Following2"));
    }

    [Fact]
    public void TheUploadButtonOpensThePopupWhereTheTileTappedIsTheOneSelected()
    {
        Boot();
        Open("UploadGame");
        Click("UploadGameButton");
        UIPopupUploadGame popup = UIPopupUploadGame.Instance;
        Assert.Equal(PopupMaster.Instance.transform, popup.transform.parent);
        Click("GameTile2");
        Click("GameTile3");
        // After two taps, only the last tile tapped is selected.
        Assert.Equal("GameTile3", popup.selectedTile.name);
        // GetComponentsInChildren returns the tiles in hierarchy order, so only the third tile's
        // border remains enabled.
        Assert.Equal(new[] { false, false, true }, popup.GetComponentsInChildren<SelectableTile>().Select(t => t.border.enabled));

        Click("DismissButton");
        Assert.Null(Find("UploadGame(Clone)"));
    }

    [Fact]
    public void TheFeaturedAssetPackShowsItsAssetsAndADownloadClosesIt()
    {
        Boot();
        Open("FeaturedAssetPack");
        Click("ViewAssetsButton");
        // The title panel is hidden and the assets panel is at full scale.
        Assert.Equal(new[] { false, true }, Shown("TitlePanel", "ViewAssetsPanel"));
        Click("DownloadPackTwoButton");
        Assert.Null(Find("FeaturedAssetPack"));
    }
}
