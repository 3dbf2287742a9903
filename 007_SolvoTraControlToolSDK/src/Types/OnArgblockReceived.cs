/*
 * Callback carrying one received argblock; it types ITransportLayer's SMI_Ind event.
 */
namespace SolvoTra.ControlTool.SDK.Types
{
    public delegate void OnArgblockReceived(byte[] argblock);
}
