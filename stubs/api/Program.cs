// Stands in for the maker's web API service: starts the replacement on 127.0.0.1.
// Usage: mono Brimemex.Stubs.Api.exe [port (default 5080)] [data directory holding brimemex.db (default: beside the exe)]
using System;
using System.IO;
using System.Threading;

namespace Brimemex.Stubs.Api
{
    public static class Program
    {
        public const int DefaultPort = 5080;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: Brimemex.Stubs.Api.exe [port] [data directory]");
                return 2;
            }
            if (args.Length > 1)
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", Path.GetFullPath(args[1]));
            }

            // The Core code the routes call (Helpers.CreateDictionary) opens DatabaseContext itself, which
            // takes Session.ConnectionString when the DBEndPoint setting is absent.
            Brimemex.Core.Entities.Session.ConnectionString = ServerDatabase.ConnectionString;

            using (var server = new ApiServer(port))
            {
                server.Start();
                Console.WriteLine($"Brimemex web API replacement listening on {server.BaseAddress}");
                Console.WriteLine($"Database: {ServerDatabase.ConnectionString}");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
            return 0;
        }
    }
}
