// Stand-in for the Normalize admin web service: the command line around NormalizeServiceHost.
using System;
using System.Threading;

namespace NormalizeService
{
    public static class Program
    {
        /// <summary>
        /// NormalizeService.exe PORT [DATAFILE]: serves until Ctrl+C.
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: NormalizeService.exe PORT [DATAFILE]");
                return 2;
            }
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            NormalizeServiceHost host = new NormalizeServiceHost();
            host.Start(port, args.Length > 1 ? args[1] : null);
            Console.WriteLine("Normalize service stand-in on http://127.0.0.1:{0}/soldera-admin/ (Ctrl+C stops it)", port);
            stop.WaitOne();
            host.Stop();
            return 0;
        }
    }
}
