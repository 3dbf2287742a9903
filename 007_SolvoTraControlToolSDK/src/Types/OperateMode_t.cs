/*
 * Pairs a mode byte with its Name; GetSupportedModes returns a list of these.
 */
namespace SolvoTra.ControlTool.SDK.Types
{
    public struct OperateMode_t
    {
        public byte Mode;
        public string Name;
    };
}
