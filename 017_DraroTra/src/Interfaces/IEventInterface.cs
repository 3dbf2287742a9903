/*
 * Callback contract for reporting log messages (warning by default), lost communication and events
 * tagged with a port number.
 */
namespace DraroTra.Interfaces
{
    using System.Windows.Controls;
    using SolvoTra.ControlTool.SDK.Enumerations;
    using SolvoTra.ControlTool.SDK.Types;

    interface IEventInterface
    {
        void Log(string msg, MessageType msgType = MessageType.Warning);
        void CommLost();
        void EventOccured(byte port, Event_t evt);
    }
}
