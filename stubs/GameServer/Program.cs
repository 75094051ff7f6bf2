// Runs the stand-in game server alone: dotnet run --project stubs/GameServer [http://127.0.0.1:8900/]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 0 ? args[0] : "http://127.0.0.1:8900/");
            server.Start();
            Console.WriteLine("Stand-in game server at " + server.Prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
