using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace SolvoTra.Common.WPF.CommunicationServerConfigurationParser
{
    /// <summary>
    /// Reads the options of a communication server (STCS) from the option description that the
    /// server prints when started with <see cref="DescriptionArgument"/>. One option a line:
    /// <code>
    /// -letter "Name" TYPE [values] default=value depends=letter=value, letter=value
    /// </code>
    /// TYPE and values:
    /// ENUM    [0, "USB"], [1, "SPI", "additional description"]  (actual value, display text, description)
    /// SPECIAL [COMPORTS]  (a SpecialValue_t.SpecialValues name)
    /// VALUE   [min, max]  or [] for a free value
    /// "default=" (a value with blanks in quotes) and "depends=" are optional; other lines are skipped.
    /// </summary>
    public static class ConfigurationParser_t
    {
        /// <summary>
        /// Argument that makes the server print its option description and end.
        /// </summary>
        public const string DescriptionArgument = "-?";

        private const int TimeoutInMs = 10000;

        private static readonly Regex OptionLine = new Regex(
            @"^\s*-(?<letter>\w)\s+""(?<name>[^""]*)""\s+(?<type>ENUM|SPECIAL|VALUE)\s+\[(?<values>.*)\]" +
            @"(\s+default=(""(?<default>[^""]*)""|(?<default>\S*)))?(\s+depends=(?<dependencies>.+?))?\s*$");

        /// <summary>
        /// Starts the server with <see cref="DescriptionArgument"/> and reads its options.
        /// </summary>
        /// <param name="csPath">Path of the server's executable.</param>
        /// <param name="configurations">The options, in the order of the description.</param>
        /// <returns>False when the server cannot be run, fails or describes an option wrongly.</returns>
        public static bool TryParse(string csPath, out List<Configuration_t> configurations)
        {
            configurations = null;
            if (string.IsNullOrEmpty(csPath) || !File.Exists(csPath))
            {
                return false;
            }

            try
            {
                string description = ReadDescription(csPath);
                if (description == null)
                {
                    return false;
                }
                configurations = Parse(description);
                return true;
            }
            catch (Exception)
            {
                configurations = null;
                return false;
            }
        }

        private static string ReadDescription(string csPath)
        {
            var startInfo = new ProcessStartInfo(csPath, DescriptionArgument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(TimeoutInMs))
                {
                    process.Kill();
                    return null;
                }
                return process.ExitCode == 0 ? output.Result : null;
            }
        }

        private static List<Configuration_t> Parse(string description)
        {
            var valueFactory = new ValueFactory_t();
            var configurations = new List<Configuration_t>();
            foreach (var line in description.Split('\n'))
            {
                var match = OptionLine.Match(line.TrimEnd('\r'));
                if (!match.Success)
                {
                    continue;
                }

                var type = (ConfigurationTypes)Enum.Parse(typeof(ConfigurationTypes), match.Groups["type"].Value);
                var dependencies = new List<Dependency_t>();
                if (match.Groups["dependencies"].Success)
                {
                    foreach (var dependency in Regex.Split(match.Groups["dependencies"].Value.Trim(), @"\s+"))
                    {
                        dependencies.Add(new Dependency_t(dependency));
                    }
                }

                configurations.Add(new Configuration_t(
                    match.Groups["letter"].Value,
                    match.Groups["name"].Value,
                    type,
                    valueFactory.Create(type, match.Groups["values"].Value),
                    match.Groups["default"].Success ? match.Groups["default"].Value : "",
                    dependencies));
            }
            return configurations;
        }
    }
}
