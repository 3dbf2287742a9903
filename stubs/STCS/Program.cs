// Stand-in for the STCS communication server (an IO-Link master's server program), which is not available here.
// 006's ConfigurationParser_t starts it with "-?" and reads the option description it prints; the lines are made
// from its own option table below, in the format ConfigurationParser_t documents.
// Started with an argument line ("-i 0 -h 127.0.0.1 -p 49850 ..."), it checks each option against that table
// (exit code 1 on an unknown letter or a value outside its values) and then listens on the chosen host and port,
// accepting and closing connections (it speaks no protocol), until its standard input closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace STCS
{
    public static class Program
    {
        private sealed class Option
        {
            public char Letter;
            public string Name;
            public string Type;
            public string Values;
            public string Default;
            public string Depends;
        }

        private static readonly Option[] Options =
        {
            new Option { Letter = 'i', Name = "Interface", Type = "ENUM", Values = "[0, \"USB\"], [1, \"SPI\", \"FTDI adapter\"], [2, \"Serial\"]", Default = "0" },
            new Option { Letter = 'c', Name = "SPI channel", Type = "SPECIAL", Values = "[FTDI_Channels]", Default = "0", Depends = "i=1" },
            new Option { Letter = 's', Name = "COM port", Type = "SPECIAL", Values = "[COMPORTS]", Depends = "i=2" },
            new Option { Letter = 'h', Name = "Host IP address", Type = "SPECIAL", Values = "[HOST_IPADDRESS]", Default = "127.0.0.1" },
            new Option { Letter = 'p', Name = "Listening port", Type = "SPECIAL", Values = "[AVAILABLE_PORT]", Default = "49850" },
            new Option { Letter = 't', Name = "Response timeout (ms)", Type = "VALUE", Values = "[10, 5000]", Default = "1000", Depends = "i=1, i=2" },
            new Option { Letter = 'l', Name = "Log file", Type = "SPECIAL", Values = "[FILE]", Default = "\"\"" },
        };

        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "-?")
            {
                Console.WriteLine("STCS communication server (stand-in). Options:");
                foreach (var option in Options)
                {
                    Console.WriteLine($"-{option.Letter} \"{option.Name}\" {option.Type} {option.Values}" +
                        (option.Default != null ? " default=" + option.Default : "") +
                        (option.Depends != null ? " depends=" + option.Depends : ""));
                }
                return 0;
            }

            var chosen = Options.Where(option => option.Default != null && option.Depends == null)
                                .ToDictionary(option => option.Letter, option => option.Default.Trim('"'));
            for (int i = 0; i < args.Length; i++)
            {
                var option = args[i].Length == 2 && args[i][0] == '-' ? Options.FirstOrDefault(o => o.Letter == args[i][1]) : null;
                string value = i + 1 < args.Length ? args[++i] : null;
                if (option == null || value == null || !IsAllowed(option, value))
                {
                    Console.Error.WriteLine($"Invalid option: {args[i - (value == null ? 0 : 1)]} {value}");
                    return 1;
                }
                chosen[option.Letter] = value;
            }

            var listener = new TcpListener(IPAddress.Parse(chosen['h']), int.Parse(chosen['p']));
            listener.Start();
            Console.WriteLine($"Listening on {chosen['h']}:{chosen['p']}");
            AcceptLoop(listener);
            while (Console.In.ReadLine() != null)
            {
            }
            listener.Stop();
            return 0;
        }

        private static bool IsAllowed(Option option, string value)
        {
            switch (option.Values.Trim('[', ']'))
            {
                case "FTDI_Channels":
                    return value == "0" || value == "1";
                case "HOST_IPADDRESS":
                    return IPAddress.TryParse(value, out _);
                case "AVAILABLE_PORT":
                    return ushort.TryParse(value, out ushort port) && port > 0;
                case "COMPORTS":
                case "FILE":
                    return value.Length > 0;
            }
            if (option.Type == "ENUM")
            {
                return option.Values.Split("], [").Any(item => item.Trim('[', ']').Split(',')[0].Trim() == value);
            }
            var bounds = option.Values.Trim('[', ']').Split(',').Select(ulong.Parse).ToArray();
            return ulong.TryParse(value, out ulong number) && number >= bounds[0] && number <= bounds[1];
        }

        private static async void AcceptLoop(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }
    }
}
