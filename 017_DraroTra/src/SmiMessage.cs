/*
 * Base for all messages. It holds the header fields (client id, port, partner block id, payload
 * size and block id), either parsed from a received frame or given by a builder. GetHeaderBytes
 * writes these fields back, and each subclass then fills its payload from offset 8. GetJobIdentity
 * maps the block ids to a service, so a request and its reply yield the same client, port and
 * service and can be matched to a waiting job.
 */
namespace DraroTra
{
    public abstract class SmiMessage
    {
        private readonly byte m_clientId;
        private readonly byte m_portNumber;
        /// <summary>
        /// Used by GetService in place of the block id when the block id is VoidBlock.
        /// </summary>
        private readonly SMIArgBlockID m_partnerId;
        /// <summary>
        /// Payload size without the 8-byte header; the length field on the wire holds this value
        /// plus 2.
        /// </summary>
        private readonly ushort m_payloadSize;
        private readonly SMIArgBlockID m_argBlockId;

        public byte ClientId
        {
            get { return m_clientId; }
        }

        public byte PortNumber
        {
            get { return m_portNumber; }
        }

        protected SmiMessage(byte[] data)
        {
            m_clientId = data[0];
            m_portNumber = data[1];
            m_partnerId = (SMIArgBlockID)ByteArrayHelper.GetBigEndian16(data, 2);
            // The length field also counts the 2-byte block id, so 2 is taken off: a field of 6
            // means 4 payload bytes.
            m_payloadSize = (ushort)(ByteArrayHelper.GetBigEndian16(data, 4) - 2);
            m_argBlockId = (SMIArgBlockID)ByteArrayHelper.GetBigEndian16(data, 6);
        }

        protected SmiMessage(byte clientId, byte port, SMIArgBlockID argBlockId,
            SMIArgBlockID partnerId, ushort payloadSize)
        {
            m_clientId = clientId;
            m_portNumber = port;
            m_partnerId = partnerId;
            m_payloadSize = payloadSize;
            m_argBlockId = argBlockId;
        }

        public SmiJobIdentity GetJobIdentity(bool isRequest)
        {
            SmiJobIdentity identity;
            identity.ClientId = m_clientId;
            identity.PortNumber = m_portNumber;
            identity.Service = GetService(isRequest);

            return identity;
        }

        public abstract byte[] GetBytes();

        protected byte[] GetHeaderBytes()
        {
            // Example: a payload of 3 gives an 11-byte array with 5 in the length field. The
            // payload bytes stay zero for the subclass to fill.
            byte[] result = new byte[m_payloadSize + 8];

            result[0] = m_clientId;
            result[1] = m_portNumber;
            ByteArrayHelper.SetBigEndian16(ref result, 2, (ushort)m_partnerId);
            ByteArrayHelper.SetBigEndian16(ref result, 4, (ushort)(m_payloadSize + 2));
            ByteArrayHelper.SetBigEndian16(ref result, 6, (ushort)m_argBlockId);

            return result;
        }

        private SmiService GetService(bool isRequest)
        {
            SmiService service;

            SMIArgBlockID argBlockId = m_argBlockId;
            // inversed stays true when the block id comes from this message itself and turns false
            // when it is taken from the partner id. Together with isRequest, it picks the
            // direction for blocks shared by two services.
            bool inversed = true;

            // if the block is not set explictly, use the partner's one
            if (argBlockId == SMIArgBlockID.VoidBlock)
            {
                argBlockId = m_partnerId;
                inversed = false;
            }
            // if an error is received, use the block that has caused it
            else if (argBlockId == SMIArgBlockID.JobError)
            {
                // Only a SmiMessageJobError may carry this block id here; for any other type the
                // cast throws.
                argBlockId = ((SmiMessageJobError)this).OriginalId;
                // An error about a void block falls back to the partner id, as a void message
                // does.
                if (argBlockId == SMIArgBlockID.VoidBlock)
                {
                    argBlockId = m_partnerId;
                    inversed = false;
                }
            }

            switch (argBlockId)
            {
                case SMIArgBlockID.MasterIdentification:
                    service = SmiService.MasterIdentification;
                    break;

                case SMIArgBlockID.PDIn:
                    service = SmiService.PDIn;
                    break;

                case SMIArgBlockID.PDOut:
                    service = SmiService.PDOut;
                    break;

                case SMIArgBlockID.PDInOut:
                    service = SmiService.PDInOut;
                    break;

                case SMIArgBlockID.PDInIQ:
                    service = SmiService.PDInIQ;
                    break;

                case SMIArgBlockID.PDOutIQ:
                    service = SmiService.PDOutIQ;
                    break;

                case SMIArgBlockID.MasterParamCmd:
                    service = SmiService.MasterParamCmd;
                    break;

                // Example: a read request from SmiMessageOnRequestDataRead carries OnRequestRead
                // and gives DeviceRead. Its OnRequestWrite reply has inversed true and also gives
                // DeviceRead. A void reply with partner OnRequestWrite has inversed false and
                // gives DeviceWrite, the same as the write request.
                case SMIArgBlockID.OnRequestWrite:
                    // for  OnRequestWrite the request/response block id is the same
                    // so there is no way to differentiate write/read from the unique id
                    // we need to use the isRequest flag
                    if (isRequest)
                    {
                        service = SmiService.DeviceWrite;
                    }
                    else
                    {
                        // the response can be either an error or onRequestWrite
                        // the test  "inversed" determines it
                        if (inversed)
                            service = SmiService.DeviceRead;
                        else
                            service = SmiService.DeviceWrite;
                    }
                    break;

                case SMIArgBlockID.OnRequestRead:
                    service = SmiService.DeviceRead;
                    break;

                case SMIArgBlockID.DSData:
                    // The choice depends on whether isRequest equals inversed: equal gives
                    // DSToParServ, different gives ParServToDS. So a request carrying DSData and a
                    // void reply naming DSData as partner both give DSToParServ, while a void
                    // request naming it and a DSData reply both give ParServToDS.
                    if (isRequest)
                    {
                        if (inversed)
                            service = SmiService.DSToParServ;
                        else
                            service = SmiService.ParServToDS;
                    }
                    else
                    {
                        if (inversed)
                            service = SmiService.ParServToDS;
                        else
                            service = SmiService.DSToParServ;
                    }
                    break;

                case SMIArgBlockID.DeviceParBatch:
                    // Same rule: equal flags give ParamWriteBatch, different flags give
                    // ParamReadBatch.
                    if (isRequest)
                    {
                        if (inversed)
                            service = SmiService.ParamWriteBatch;
                        else
                            service = SmiService.ParamReadBatch;
                    }
                    else
                    {
                        if (inversed)
                            service = SmiService.ParamReadBatch;
                        else
                            service = SmiService.ParamWriteBatch;
                    }
                    break;

                case SMIArgBlockID.IndexList:
                    // IndexList and a DeviceParBatch block with differing flags both resolve to
                    // ParamReadBatch, so either one can match the same job.
                    service = SmiService.ParamReadBatch;
                    break;

                case SMIArgBlockID.PortPowerOffOn:
                    service = SmiService.PortPowerOffOn;
                    break;

                case SMIArgBlockID.PortConfigList:
                    // Equal flags give PortConfiguration, different flags give
                    // ReadBackConfiguration.
                    if (isRequest)
                    {
                        if (inversed)
                            service = SmiService.PortConfiguration;
                        else
                            service = SmiService.ReadBackConfiguration;
                    }
                    else
                    {
                        if (inversed)
                            service = SmiService.ReadBackConfiguration;
                        else
                            service = SmiService.PortConfiguration;
                    }
                    break;

                case SMIArgBlockID.PortStatusList:
                    service = SmiService.PortStatus;
                    break;

                case SMIArgBlockID.DeviceEvent:
                    service = SmiService.DeviceEvent;
                    break;

                case SMIArgBlockID.PortEvent:
                    service = SmiService.PortEvent;
                    break;

                case SMIArgBlockID.PqiEnable:
                    service = SmiService.PqiEnable;
                    break;

                case SMIArgBlockID.PortMapping:
                    service = SmiService.PortMapping;
                    break;

                case SMIArgBlockID.ToggleInterval:
                    // Equal flags give SetToggleInterval, different flags give GetToggleInterval.
                    if (isRequest)
                    {
                        if (inversed)
                            service = SmiService.SetToggleInterval;
                        else
                            service = SmiService.GetToggleInterval;
                    }
                    else
                    {
                        if (inversed)
                            service = SmiService.GetToggleInterval;
                        else
                            service = SmiService.SetToggleInterval;
                    }
                    break;

                default:
                    // Any other id, such as LargeSmi or a void block whose partner is also void,
                    // maps to Unknown.
                    service = SmiService.Unknown;
                    break;
            }

            return service;
        }
    }
}
