using System;
using System.IO;
using Servers;

/// <summary>
/// A play test with the stand-in servers on a free port over a temp folder, the game's settings pointing at them.
/// </summary>
public abstract class OnlineTest : PlayTest, IDisposable
{
    protected readonly string ServerFolder = Directory.CreateTempSubdirectory().FullName;
    protected readonly StandIn Server;

    protected OnlineTest()
    {
        Server = StandIn.Start(ServerFolder);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        Environment.SetEnvironmentVariable("GAME_SHEET_URL", Server.SheetUrl);
        Environment.SetEnvironmentVariable("GAME_BUCKET_URL", Server.BucketUrl);
    }

    // Frames stepped until done, for at most the seconds of wall clock given: the stand-in answers on its own thread.
    protected static bool Until(Func<bool> done, double seconds = 5)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < seconds)
        {
            UnityEngine.StandIn.Player.Step();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }

    // Re-implements IDisposable so xunit's Dispose stops the servers before GameDataTest's cleanup.
    public new void Dispose()
    {
        Server.Dispose();
        foreach (string setting in new[] { "GAME_SERVER_URL", "GAME_SHEET_URL", "GAME_BUCKET_URL" })
            Environment.SetEnvironmentVariable(setting, null);
        Directory.Delete(ServerFolder, true);
        base.Dispose();
    }
}
