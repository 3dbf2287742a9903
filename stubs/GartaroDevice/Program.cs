using System;
using System.Threading;

namespace GartaroDevice
{
    /// <summary>
    /// GartaroDevice [--port N | N]: plays a GARTARO node (gateway head node, IO-Link master in slot 1) on
    /// 127.0.0.1, port 16717 unless given, until Ctrl+C or termination.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = DeviceServer.DefaultPort;
            for (int i = 0; i < args.Length; i++)
            {
                var text = args[i] == "--port" && i + 1 < args.Length ? args[++i] : args[i];
                if (!int.TryParse(text, out port) || port < 0 || port > 65535)
                {
                    Console.Error.WriteLine("usage: GartaroDevice [--port N]");
                    return 2;
                }
            }

            var server = DeviceServer.CreateDefault();
            server.Start(port);
            Console.WriteLine($"GartaroDevice listening on 127.0.0.1:{server.Port}");

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
