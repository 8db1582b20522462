// The stand-in game server's start: `dotnet run --project stubs/GameServer -- <port> [--key KEY]
// [--data FOLDER]`. It stands in for the game's own server (not rebuilt) and listens on 127.0.0.1
// only. The signing key comes from --key or the GAME_SERVER_KEY environment setting (empty by
// default, as the game's ConstantsNetwork.ServerKey); FOLDER holds what the server serves (see
// ServerHost). It runs until Enter is pressed or the process is stopped.
using System;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string key = Environment.GetEnvironmentVariable("GAME_SERVER_KEY") ?? string.Empty;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--key" && i + 1 < args.Length) key = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (!int.TryParse(args[i], out port))
                {
                    Console.Error.WriteLine("usage: GameServer <port> [--key KEY] [--data FOLDER]");
                    return 2;
                }
            }
            using (var host = ServerHost.Start(port, key, data))
            {
                Console.WriteLine("Stand-in game server on " + host.BaseUrl);
                var quit = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                new Thread(() => { if (Console.ReadLine() != null) quit.Set(); }) { IsBackground = true }.Start();
                quit.WaitOne();
            }
            return 0;
        }
    }
}
