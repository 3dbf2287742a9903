/*
 * Carries a single master parameter command. The command code is the one payload byte at offset 8:
 * it is read when a received array is parsed and written into the header buffer by GetBytes. The
 * built form addresses port 0 with a void partner block.
 */
namespace DraroTra
{
    public class SmiMasterParameterCmd : SmiMessage
    {
        public MasterParameterCommands ParameterCmd { get; }

        public SmiMasterParameterCmd(byte[] data) : base(data)
        {
            ParameterCmd = (MasterParameterCommands) data[8];
        }

        public SmiMasterParameterCmd(byte clientId, MasterParameterCommands masterParamCmd) : base(
            clientId,
            0,
            SMIArgBlockID.MasterParamCmd,
            SMIArgBlockID.VoidBlock,
            1)
        {
            ParameterCmd = masterParamCmd;
        }

        public override byte[] GetBytes()
        {
            var ret = GetHeaderBytes();
            ret[8] = (byte) ParameterCmd;
            return ret;
        }
    }
}
