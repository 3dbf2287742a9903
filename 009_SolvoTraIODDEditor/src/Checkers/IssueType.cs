/*
 * Ranks how severe a checker issue is, and is written to JSON by name rather than by number
 * through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SolvoTra.IODD_Editor.Checkers
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum IssueType
    {
        Disabled,
        Notification,
        Warning,
        Error
    }
}
