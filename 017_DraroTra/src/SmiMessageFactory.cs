/*
 * Turns a received frame into the message subclass chosen by the big-endian block id at bytes 6
 * and 7. Each subclass constructor reads the common header through SmiMessage and then its own
 * payload from offset 8. Ids without a case fall through to SmiMessageUnknown; these include
 * OnRequestRead, DSData, DeviceParBatch, DeviceEvent, PortEvent and the IQ process data blocks.
 */
namespace DraroTra
{
    class SmiMessageFactory
    {
        public static SmiMessage GetMessage(byte[] data)
        {
            SmiMessage msg;
            // The frame must hold at least 8 bytes, because bytes 6 and 7 are read here before any
            // constructor runs.
            switch ((SMIArgBlockID)ByteArrayHelper.GetBigEndian16(data, 6))
            {

                case SMIArgBlockID.MasterIdentification:
                    msg = new SmiMessageMasterIdent(data);
                    break;

                case SMIArgBlockID.PDIn:
                    msg = new SmiMessagePDIn(data);
                    break;

                case SMIArgBlockID.PDOut:
                    msg = new SmiMessagePDOut(data);
                    break;

                case SMIArgBlockID.PDInOut:
                    msg = new SmiMessagePDInOut(data);
                    break;

                case SMIArgBlockID.PortPowerOffOn:
                    msg = new SmiMessagePortPower(data);
                    break;

                case SMIArgBlockID.PortConfigList:
                    msg = new SmiMessagePortConfigList(data);
                    break;

                case SMIArgBlockID.PortStatusList:
                    msg = new SmiMessagePortStatusList(data);
                    break;

                case SMIArgBlockID.OnRequestWrite:
                    msg = new SmiMessageOnRequestData(data);
                    break;

                // GetService later takes the service of a void message from its partner id.
                case SMIArgBlockID.VoidBlock:
                    msg = new SmiMessageVoid(data);
                    break;

                case SMIArgBlockID.PortMapping:
                    msg = new SmiMessagePortMapping(data);
                    break;

                // For JobError frames GetService casts to SmiMessageJobError, so this case must
                // build that type.
                case SMIArgBlockID.JobError:
                    msg = new SmiMessageJobError(data);
                    break;

                case SMIArgBlockID.LargeSmi:
                    msg = new SmiMessageLargeSmi(data);
                    break;

                case SMIArgBlockID.PqiEnable:
                    msg = new SmiMessagePqiEnable(data);
                    break;

                case SMIArgBlockID.ToggleInterval:
                    msg = new SmiMessageToggleInterval(data);
                    break;

                default:
                    msg = new SmiMessageUnknown(data);
                    break;
            }

            return msg;
        }
    }
}
