/*
 * Callback with a ushort port and the event that occurred.
 */
namespace SolvoTra.ControlTool.SDK.Types
{
    public delegate void OnEventOccured(ushort port, Event_t occurredEvent);
}
