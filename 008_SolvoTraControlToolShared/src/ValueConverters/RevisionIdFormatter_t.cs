/*
 * Formats a revision id for display: text that parses as a byte, 0 to 255, is passed to
 * Helper.GetRevision, and other text comes back unchanged. ConvertBack always throws
 * NotSupportedException.
 */
using System;
using SolvoTra.ControlTool.Shared.Classes;
using SolvoTra.ControlTool.Shared.Interfaces;

namespace SolvoTra.ControlTool.Shared.ValueConverters
{
    [Serializable]
    public class RevisionIdFormatter_t : IValueFormatter
    {
        public string ConvertBack(string value)
        {
            throw new NotSupportedException();
        }

        public string FormatValue(string value)
        {
            if (Byte.TryParse(value, out Byte revisionId))
            {
                return Helper.GetRevision(revisionId);
            }
            else
            {
                return value;
            }
        }
    }
}
