// Stand-in for the STCS communication server (an IO-Link master's server program), which is not available here.
// 006's ConfigurationParser_t starts it with "-?" and reads the option description it prints; the lines are made
// from its own option table below, in the format ConfigurationParser_t documents.
// Started any other way, it exits with code 1.
using System;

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
            return 1;
        }
    }
}
