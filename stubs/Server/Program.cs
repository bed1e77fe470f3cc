// Stand-in for the platform's server, which cannot be had: a small HTTP server on HttpListener that
// answers the API the client calls (see ServerHost). Start: MarketingPlatform.Server.exe [port | prefix]
using System;
using System.Threading;

namespace MarketingPlatform.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = "http://localhost:5080/";
            if (args.Length > 0)
            {
                int port;
                prefix = int.TryParse(args[0], out port) ? string.Format("http://localhost:{0}/", port) : args[0];
            }
            var host = new ServerHost();
            host.Start(prefix);
            Console.WriteLine("Listening on {0} (data file {1})", host.Prefix, host.DataFile);
            new ManualResetEvent(false).WaitOne();
        }
    }
}
