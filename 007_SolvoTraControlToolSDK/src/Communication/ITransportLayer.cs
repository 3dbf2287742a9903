/*
 * Byte-level link: it is opened and closed, sends an argblock one-way with SMI_Req or as a
 * request/response pair with SMI_Sync, and delivers incoming argblocks through SMI_Ind.
 */
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface ITransportLayer
    {
        bool IsConnected { get; }
        IConnectionConfiguration ConnectionConfiguration { get; }

        event OnCommunicationLost CommunicationLost;
        event OnLogRequired LogMessage;
        event OnArgblockReceived SMI_Ind;

        bool Open();

        bool Close();

        bool SMI_Req(byte[] argblock);
        bool SMI_Sync(in byte[] request, out byte[] response);
    }
}
