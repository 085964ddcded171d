// Entry point of the Alnevio server stand-in: AlnevioServer.exe [port] [api key] [secret] [data file];
// serves until Ctrl+C or until the process is ended.
using System;
using System.Threading;

namespace AlnevioStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5188;
            var key = args.Length > 1 ? args[1] : "demo-key";
            var secret = args.Length > 2 ? args[2] : "demo-secret";
            var dataFile = args.Length > 3 ? args[3] : AlnevioServer.DefaultDataFile;

            var server = new AlnevioServer(port, key, secret, dataFile);
            server.Start();
            Console.WriteLine("Alnevio stand-in listening on http://127.0.0.1:{0}/api (data {1})", port, dataFile);
            // Ctrl+C or kill ends the process; Console.CancelKeyPress is not used because under Mono
            // it sets up the terminal, which stops a job started in the background of a shell.
            new ManualResetEvent(false).WaitOne();
        }
    }
}
