/*
 * Logging contract taking a message and title, with an overload that also carries
 * mapping-validation flags.
 */
using static Ixbeza.AdvancedModuleAccessPlugin.Models.Enumerations;

namespace Ixbeza.AdvancedModuleAccessPlugin
{
    public interface ILogger
    {
        void LogMessage(string message, string title);
        void LogMessage(string message, string title, ValidateMappingsBranchFlags MappingValidationFlag);
    }
}
