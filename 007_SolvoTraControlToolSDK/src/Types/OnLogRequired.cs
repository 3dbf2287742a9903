/*
 * Callback passing one LogItem_t; it types both LogMessage events.
 */
namespace SolvoTra.ControlTool.SDK.Types
{
    public delegate void OnLogRequired(LogItem_t logItem);
}
