/*
 * Extends the wired command set with master-level operations: locating, factory reset, firmware
 * update from an image byte array, PQI enable and query, mode set, clear and check by byte,
 * per-port in/out offset and length mapping, a toggle-bit interval and a diagnosis list. Each call
 * reports its outcome as Result_t and hands read values back through out parameters, so a caller
 * checks the result before using them.
 */
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Types;

namespace SolvoTra.ControlTool.SDK.Communication
{
    public interface IGartaroCommunication : IWiredCommunication
    {
        Result_t Locate(ushort active);
        Result_t MasterFactoryReset();
        Result_t MasterFirmwareUpdate(byte[] updateImage);
        Result_t IsPQIEnabled(out bool enable);
        Result_t EnablePQI();
        Result_t DisablePQI();
        Result_t GetSupportedModes(out List<OperateMode_t> modes);
        Result_t SetMode(byte mode);
        Result_t ClearMode(byte mode);
        Result_t CheckMode(byte mode, out bool enabled);
        Result_t SetPortMapping(byte portNumber, byte offsetIn, byte lengthIn, byte offsetOut, byte lengthOut);
        Result_t GetPortMapping(byte portNumber, out byte offsetIn, out byte lengthIn, out byte offsetOut, out byte lengthOut);
        Result_t MasterParameterCmd(byte masterParamCmd);
        Result_t SetToggleBitInterval(uint interval);
        Result_t GetToggleBitInterval(out uint interval);
        Result_t GetDiagEntries(out List<DiagEntry_t> diagEntries);
    }
}
