// Stand-in (a small working replacement) of the web back ends the code talks to: the console entry point.
// dotnet run --project stubs/Server -- --port 5080 --data DIR
using System;
using System.Threading;

namespace BackEnd
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string data = "server-data";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }

            var server = new BackEndServer();
            server.Start(port, data);
            Console.WriteLine("Back ends on " + server.BaseUrl + "/ with data in " + server.DataDir + " (Ctrl+C stops)");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
