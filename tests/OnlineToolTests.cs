using System.IO;
using System.Linq;
using System.Threading;
using GarvaRio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class OnlineToolTests : OnlineTest
{
    // Frames in step with the wall clock, for replies from the stand-in.
    static bool Await(System.Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
        {
            Player.Step();
            Thread.Sleep(10);
        }
        return done();
    }

    [Fact]
    public void TheSheetRefreshGivesTheHeroTheOnlineSheetsJump()
    {
        PlayStory(1495125859);
        MovementConfig Han() => Object.FindObjectOfType<CharacterSwapController>().characterControllers[(int)CharacterOption.Han].movement;
        Assert.Equal(2.8f, Han().jumpHeight);
        // The sheet online (the stand-in's copy, which the boot fetched): Han's jump height, the sixth column, raised to 5.
        string path = ServerFolder + "/character-sheet.txt";
        File.WriteAllLines(path, File.ReadAllLines(path).Select(row => row.StartsWith("Han,") ? string.Join(",", row.Split(',').Select((v, i) => i == 5 ? "5" : v)) : row));
        Click("RefreshParamsButton");
        Assert.True(Await(() => Han().jumpHeight == 5f));
        Assert.False(GameObject.Find("FetchingOverlay")?.activeInHierarchy ?? false);
    }
}
