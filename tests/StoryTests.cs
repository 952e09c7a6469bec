/*
 * Seeds saved coins, opens the Story scene and checks what the planet scroller shows: the title,
 * each side's completion text, the tint of a locked planet and the hidden planet-info panel.
 * Clicking a locked planet shows its panel by giving it a non-zero scale.
 */
using System.Linq;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class StoryTests : PlayTest
{
    [Fact]
    public void StoryGreysLockedPlanetsShowsEachSidesProgressAndALockedPlanetsPanel()
    {
        BootHome();
        // Three of Mos Eisley light's nine coins, as its last checkpoint saved them.
        Game mosEisleyLight = AssetManager.StoryGames.First(g => g.id == 1495125859);
        PlayerPrefs.SetString("inventory_" + mosEisleyLight.id, JsonUtility.ToJson(new InventoryModel { Coins = 3 }));
        Open("Story");

        Assert.Equal("Mos Eisley", GameObject.Find("LevelTitle").GetComponent<TMPro.TextMeshProUGUI>().text);
        // Three of nine coins gives 33%. The dark side has no saved inventory, so it shows 0%.
        Assert.Equal("33% Complete", Object.FindObjectOfType<PlanetScrollController>().lSCompletionText.text);
        Assert.Equal("0% Complete", Object.FindObjectOfType<PlanetScrollController>().dSCompletionText.text);
        Assert.Equal(Color.white, GameObject.Find("MosEisley").GetComponent<Image>().color);
        Assert.NotEqual(Color.white, GameObject.Find("EchoBase").GetComponent<Image>().color);
        Assert.Equal(Vector3.zero, GameObject.Find("PlanetInfo").transform.localScale);
        Assert.False(Pointer.Click(GameObject.Find("UnlockButton")), "a zero scale leaves the panel no area");

        Click("EchoBase");
        Player.Run(1f);
        Assert.Equal("Echo Base", GameObject.Find("LevelTitle").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.NotEqual(Vector3.zero, GameObject.Find("PlanetInfo").transform.localScale);
    }
}
