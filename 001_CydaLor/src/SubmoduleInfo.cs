/*
 * Groups a submodule's identification texts with its communication channel and submodule ID as one
 * value.
 */
namespace CydaLor
{
    // -------
    public struct SubmoduleInfo
    {
        public string OrderCode;
        public string ProductVersion;
        public string SerialNumber;
        public string PortLabel;
        public CommChannel CommunicationChannel;
        public byte SubmoduleId;
    }
}
