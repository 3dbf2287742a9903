/*
 * Runs the stub communication server program through the configuration parser and checks the
 * options it reports. A second test shows that a missing file, or a file that cannot be run, makes
 * parsing fail with a null result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolvoTra.Common.WPF.CommunicationServerConfigurationParser;
using Xunit;

namespace SolvoTra.Tests.CommonWPF
{
    public class ConfigurationParserTests
    {
        [Fact]
        public void TryParse_ReadsTheServersOptionDescription()
        {
            Assert.True(ConfigurationParser_t.TryParse(TestPaths.Stub("STCS"), out List<Configuration_t> configurations));

            // The options come back in the order the program lists them, one per letter, so the
            // indexes below are i=0, c=1, s=2, h=3, p=4, t=5, l=6.
            Assert.Equal("i c s h p t l", string.Join(" ", configurations.Select(c => c.Letter)));
            var interfaces = configurations[0];
            Assert.Equal(("Interface", ConfigurationTypes.ENUM, "0"), (interfaces.Name, interfaces.Type, interfaces.DefaultValue));
            var items = ((EnumValues_t)interfaces.Values).EnumValues;
            Assert.Equal(new[] { "0", "1", "2" }, items.Select(item => item.ActualValue));
            Assert.Equal(("SPI", "FTDI adapter"), (items[1].DisplayValue, items[1].AdditionalDescription));
            // An enum item without an extra description keeps null, not an empty string.
            Assert.Null(items[0].AdditionalDescription);

            Assert.Equal(SpecialValue_t.SpecialValues.FTDI_Channels, ((SpecialValue_t)configurations[1].Values).SpecialValue);
            Assert.Equal(SpecialValue_t.SpecialValues.AVAILABLE_PORT, ((SpecialValue_t)configurations[4].Values).SpecialValue);
            Assert.Equal(("", "49850"), (configurations[2].DefaultValue, configurations[4].DefaultValue));
            Assert.Equal("", configurations[6].DefaultValue);

            var timeout = configurations[5];
            Assert.Equal((ConfigurationTypes.VALUE, 10UL, 5000UL), (timeout.Type, ((RangeValue_t)timeout.Values).Min, ((RangeValue_t)timeout.Values).Max));
            // Each dependency pairs another option's letter with one of its values. Here the
            // timeout lists the interface option twice, with values 1 and 2.
            Assert.Equal(new[] { "i=1", "i=2" }, timeout.Dependencies.Select(d => d.Letter + "=" + d.Value));
            Assert.Empty(configurations[3].Dependencies);
        }

        [Fact]
        public void TryParse_FailsWithoutARunnableServer()
        {
            string notAProgram = Path.Combine(TestPaths.TempFolder(), "STCS.txt");
            File.WriteAllText(notAProgram, "-i \"Interface\" ENUM [0, \"USB\"]");

            Assert.False(ConfigurationParser_t.TryParse(notAProgram + ".missing", out var missing));
            // The text file holds an option line, yet parsing fails, so TryParse gets its input by
            // running the file rather than by reading it.
            Assert.False(ConfigurationParser_t.TryParse(notAProgram, out var configurations));
            Assert.Null(configurations);
        }
    }
}
