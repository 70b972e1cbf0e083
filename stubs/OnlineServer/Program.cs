// Stand-in for the online-game community server: starts OnlineServer on 127.0.0.1 at the port given.
using System;
using System.Threading;

namespace OnlineServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new OnlineServer(args.Length > 0 ? int.Parse(args[0]) : 9000).Start();
            Console.WriteLine("OnlineServer on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
