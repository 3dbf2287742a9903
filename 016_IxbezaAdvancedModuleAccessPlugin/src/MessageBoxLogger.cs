using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using static Ixbeza.AdvancedModuleAccessPlugin.Models.Enumerations;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    /// <summary>
    /// Logger of the plugin's tab pages: shows the message to the user in a message box.
    /// </summary>
    internal class MessageBoxLogger : ILogger
    {
        /// <summary>
        /// Shows the message with the given title.
        /// </summary>
        public void LogMessage(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, title == "Error" ? MessageBoxImage.Error : MessageBoxImage.Information);
        }

        /// <summary>
        /// Shows the message of a failed mapping validation, headed by the descriptions of the failed checks.
        /// </summary>
        public void LogMessage(string message, string title, ValidateMappingsBranchFlags MappingValidationFlag)
        {
            string checks = string.Join(Environment.NewLine, Enum.GetValues(typeof(ValidateMappingsBranchFlags))
                .Cast<ValidateMappingsBranchFlags>()
                .Where(flag => flag != ValidateMappingsBranchFlags.None && MappingValidationFlag.HasFlag(flag))
                .Select(flag => typeof(ValidateMappingsBranchFlags).GetField(flag.ToString()).GetCustomAttribute<DescriptionAttribute>().Description));
            LogMessage(checks + Environment.NewLine + Environment.NewLine + message, title);
        }
    }
}
