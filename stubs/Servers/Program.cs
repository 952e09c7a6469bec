// The stand-in servers' command line: dotnet run --project stubs/Servers [-- --port 5080 --data DIR --client-version 1.0]
using System;
using System.IO;
using System.Threading;

namespace Servers
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 5080;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameServers");
            string version = "1.0";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--client-version": version = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Servers [--port 5080] [--data DIR] [--client-version 1.0]"); return;
                }
            }
            var standIn = StandIn.Start(data, port, version);
            Console.WriteLine("GAME_SERVER_URL=" + standIn.Url + "  GAME_SHEET_URL=" + standIn.SheetUrl + "  GAME_BUCKET_URL=" + standIn.BucketUrl + "  data " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
