/*
 * Byte codes with no zero member, so a default ProtMode holds an unnamed value.
 */
namespace SolvoTra.ControlTool.SDK.Enumerations
{
    public enum ProtMode: byte
    {
        ProcessDataCrc16                = 0x01,
        ProcessDataCrc32                = 0x02,
        TestMirrorProcessDataCrc16      = 0xFA,
        TestMirrorProcessDataCrc32      = 0xF9
    }
}
