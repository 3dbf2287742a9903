/*
 * Single-member version byte; only 0x01 is named.
 */
namespace SolvoTra.ControlTool.SDK.Enumerations
{
    public enum ProtVersion : byte
    {
        CurrentProtocolVersion   = 0x01
    }
}
