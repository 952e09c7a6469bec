/*
 * Plays through the online features against the servers that OnlineTest starts in ServerFolder,
 * and checks their effects as files in that folder or as objects in the scene. Each answer arrives
 * on another thread, so every wait uses Until, which steps frames against a wall-clock limit
 * rather than a frame count. The tests cover three features: refreshing character parameters from
 * the sheet, uploading training data and an image to the bucket, and saving the current game's
 * image so it can be reopened from the games list.
 */
using System.IO;
using System.Linq;
using System.Threading;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class OnlineToolTests : OnlineTest
{
    [Fact]
    public void TheSheetRefreshGivesTheHeroTheOnlineSheetsJump()
    {
        PlayStory(1495125859);
        // As a local function, this looks up the controller and its movement config again on every
        // call. That lets the wait below see values written after the refresh.
        MovementConfig Han() => Object.FindObjectOfType<CharacterSwapController>().characterControllers[(int)CharacterOption.Han].movement;
        Assert.Equal(2.8f, Han().jumpHeight);
        // The sheet online (the stand-in's copy, which the boot fetched): Han's jump height, the sixth column, raised to 5.
        string path = ServerFolder + "/character-sheet.txt";
        Assert.True(Until(() => File.Exists(path)));
        // Only the row starting with "Han," changes: its value at index 5 becomes 5, while every
        // other row and column is written back unchanged.
        File.WriteAllLines(path, File.ReadAllLines(path).Select(row => row.StartsWith("Han,") ? string.Join(",", row.Split(',').Select((v, i) => i == 5 ? "5" : v)) : row));
        Click("RefreshParamsButton");
        Assert.True(Until(() => Han().jumpHeight == 5f));
        Assert.False(GameObject.Find("FetchingOverlay")?.activeInHierarchy ?? false);
    }

    [Fact]
    public void TrainingDataAndAnImageGoUpToTheBucketAndComeBackInItsList()
    {
        Boot();
        Open("SVMTraining");
        Click("LoadModelButton");
        Assert.True(Until(() => Object.FindObjectOfType<SVMCapture.SVMController>().model != null));
        Click("SaveDataButton");
        Click("SaveImageButton");
        Assert.True(Until(() => Directory.Exists(ServerFolder + "/bucket/Images")));
        Click("ListButton");
        var list = Object.FindObjectOfType<LoadWireframes>();
        Assert.True(Until(() => Object.FindObjectOfType<UIWireframeLoader>() != null));
        Assert.Equal(ToolScenes.TrainingSample, list.bucket.items.Single(i => i.Key.StartsWith("Data/")).txt);
        Assert.Equal(64, Object.FindObjectOfType<UIWireframeLoader>().bucketItem.png.width);
    }

    [Fact]
    public void TheGamesListSavesTheCurrentGamesImageToTheBucketAndListsIt()
    {
        PlayStory(1495125859);
        Click("SaveCurrentGameButton");
        Assert.True(Until(() => Directory.Exists(ServerFolder + "/bucket") && Directory.GetFiles(ServerFolder + "/bucket", "*.png").Length == 1));
        Click("OpenGamesListButton");
        Assert.True(Until(() => Object.FindObjectOfType<UIWireframeLoader>() != null));
        var thumb = Object.FindObjectOfType<UIWireframeLoader>();
        Assert.Equal(169, thumb.bucketItem.png.width);
        Assert.False(GameObject.Find("LoadingText")?.activeInHierarchy ?? false);
        Assert.True(Pointer.Click(thumb.gameObject));
        Player.Step(2);
        Assert.Null(GameObject.Find("GamesListContainer"));
    }
}
