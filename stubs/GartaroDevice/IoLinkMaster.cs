// Stand-in for the IO-Link master of the Pelnolia Ethernet module (slot 1 of the stand-in GARTARO node), which is
// not available here. It answers the SMI jobs (IO-Link Interface Spec, Annex E: ArgBlocks, big-endian) that a
// client tunnels through the module's objects 0x4000-0x4003, from the state of its ports and devices.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;

namespace GartaroDevice
{
    /// <summary>
    /// Refuses an SMI job: the master answers with a JobError ArgBlock carrying the ErrorType
    /// (the master's own codes below, or a device's ISDU error)
    /// </summary>
    public class JobErrorException : Exception
    {
        public const ushort CommunicationError = 0x1000;
        public const ushort ServiceNotSupported = 0x4001;
        public const ushort PortNumberInvalid = 0x4011;
        public const ushort ValueOutOfRange = 0x4030;
        public const ushort ArgBlockLengthInvalid = 0x4033;
        public const ushort ArgBlockInconsistent = 0x4034;
        public const ushort ServiceTemporarilyUnavailable = 0x4036;

        public ushort ErrorType { get; }

        public JobErrorException(ushort errorType) : base($"JobError 0x{errorType:X4}")
        {
            ErrorType = errorType;
        }
    }

    /// <summary>
    /// The IO-Link master of a module. An SMI message is [client][port][expected (request) or referenced (response)
    /// ArgBlock ID, UInt16][length = ArgBlock + 2, UInt16][ArgBlock ID, UInt16][ArgBlock]. A request is written to
    /// 0x4002 sub 1 (up to 128 bytes) or as a blob to 0x4000; the responses queue up and 0x4003 sub 1 reads the next
    /// one (empty when none is pending), or, for one longer than 128 bytes, a LargeSmi header (0xE0FF) while the
    /// response waits in the blob 0x4001. 0x4002 sub 0 holds the number of ports.
    /// Jobs: master identification (0x0001), port configuration (0x8000) and status (0x9000), process data in
    /// (0x1001), in and out (0x1003) and out (0x1002), ISDU read (0x3001 -> 0x3000) and write (0x3000), port power
    /// (0x7003), PQI (0xB000), toggle interval (0xB001), port mapping (0xB010) and master parameter commands (0xB020:
    /// 1 start, 2 finish, 3 cancel: a cancel puts back the master's settings as they were at the start). Events of
    /// ports and devices go out as notifications 0x1300 (A = port, B = event qualifier, C = event code).
    /// A factory reset of the module sets the master's settings back and switches every port's power on.
    /// </summary>
    public class IoLinkMaster
    {
        public const ushort LargeRequest = 0x4000;
        public const ushort LargeResponse = 0x4001;
        public const ushort SmallRequest = 0x4002;
        public const ushort SmallResponse = 0x4003;
        public const int MaxSmallMessage = 128;
        public const ushort NotificationEvent = 0x1300;
        public const int ProcessImageSize = 32;

        public const ushort MasterIdent = 0x0001;
        public const ushort PdIn = 0x1001;
        public const ushort PdOut = 0x1002;
        public const ushort PdInOut = 0x1003;
        public const ushort OnRequestWrite = 0x3000;
        public const ushort OnRequestRead = 0x3001;
        public const ushort PortPower = 0x7003;
        public const ushort PortConfig = 0x8000;
        public const ushort PortStatus = 0x9000;
        public const ushort PqiEnable = 0xB000;
        public const ushort ToggleInterval = 0xB001;
        public const ushort PortMapping = 0xB010;
        public const ushort MasterParamCmd = 0xB020;
        public const ushort LargeSmi = 0xE0FF;
        public const ushort VoidBlock = 0xFFF0;
        public const ushort JobError = 0xFFFF;

        private readonly Module module;
        private readonly List<IoLinkPort> ports = new List<IoLinkPort>();
        private readonly Queue<byte[]> responses = new Queue<byte[]>();
        private readonly BlobObject largeResponse = new BlobObject(LargeResponse, () => false);
        private readonly Action defaults;
        private Action parameterStart;
        private bool pqiEnabled = true;
        private uint toggleInterval = 1000;

        public ushort VendorId { get; } = 0x05A1;
        public uint MasterId { get; } = 0x00042110;

        /// <summary>
        /// The master with its ports in the module: ports 1 to n-1 class A with power off/on, port n class B; a device
        /// (vendor 888, device ID 0x0A0001) on each port but the last
        /// </summary>
        public IoLinkMaster(Module module, int portCount = 4)
        {
            this.module = module;
            for (byte number = 1; number <= portCount; number++)
            {
                var device = number < portCount ? new IoLinkDevice(888, 0x0A0001, $"AIO{number:D5}") : null;
                byte port = number;
                ports.Add(new IoLinkPort(number, (byte)(number < portCount ? 1 : 2), device,
                    (qualifier, code) => module.RaiseNotification(NotificationEvent, port, qualifier, code)));
            }
            module.Register(new BlobObject(LargeRequest, null, Receive));
            module.Register(largeResponse);
            module.Register(new OdObject(SmallRequest, ObjCode.Record)
                .Add(0, Entry.Constant(Datatype.Unsigned8, new[] { (byte)portCount }))
                .Add(1, new Entry(Datatype.Domain, null, WriteSmallRequest)));
            module.Register(new OdObject(SmallResponse, ObjCode.Record)
                .Add(1, new Entry(Datatype.Domain, ReadResponse, null)));
            defaults = Settings();
            module.FactoryReset += () =>
            {
                defaults();
                parameterStart = null;
                responses.Clear();
                ports.ForEach(p => p.Reset());
            };
        }

        private void WriteSmallRequest(byte[] request)
        {
            if (request.Length > MaxSmallMessage)
            {
                throw new SdoAbortException(SdoError.LengthTooHigh);
            }
            Receive(request);
        }

        private byte[] ReadResponse()
        {
            if (responses.Count == 0)
            {
                return new byte[0];
            }
            var response = responses.Dequeue();
            if (response.Length <= MaxSmallMessage)
            {
                return response;
            }
            largeResponse.Content = response;
            return Message(response[0], response[1], U16(response, 2), LargeSmi, new byte[0]);
        }

        /// <summary>
        /// Runs the job of an SMI request and queues its response (a JobError when the job is refused)
        /// </summary>
        private void Receive(byte[] request)
        {
            if (request.Length < 8)
            {
                throw new SdoAbortException(SdoError.LengthTooShort);
            }
            byte client = request[0];
            byte port = request[1];
            ushort expected = U16(request, 2);
            ushort id = U16(request, 6);
            var argBlock = request.Skip(8).ToArray();
            try
            {
                if (U16(request, 4) != request.Length - 6)
                {
                    throw new JobErrorException(JobErrorException.ArgBlockLengthInvalid);
                }
                var (responseId, response) = Run(port, id, expected, argBlock);
                responses.Enqueue(Message(client, port, id, responseId, response));
            }
            catch (Exception e) when (e is JobErrorException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                var errorType = (e as JobErrorException)?.ErrorType ?? JobErrorException.ArgBlockLengthInvalid;
                var error = new byte[4];
                BinaryPrimitives.WriteUInt16BigEndian(error, expected);
                BinaryPrimitives.WriteUInt16BigEndian(error.AsSpan(2), errorType);
                responses.Enqueue(Message(client, port, id, JobError, error));
            }
        }

        private (ushort, byte[]) Run(byte port, ushort id, ushort expected, byte[] argBlock)
        {
            switch (id)
            {
                case VoidBlock:
                    return (expected, Read(port, expected));
                case OnRequestRead:
                    return (OnRequestWrite, argBlock.Take(3).Concat(Port(port).IsduRead(U16(argBlock, 0), argBlock[2])).ToArray());
                case OnRequestWrite:
                    Port(port).IsduWrite(U16(argBlock, 0), argBlock[2], argBlock.Skip(3).ToArray());
                    break;
                case PortConfig:
                    Port(port).Configure(Length(argBlock, 10));
                    break;
                case PdOut:
                    Port(port).WriteOutputs(argBlock[0], argBlock.Skip(2).Take(argBlock[1]).ToArray());
                    break;
                case PortPower:
                    Port(port).Power(argBlock[0]);
                    break;
                case PqiEnable:
                    pqiEnabled = argBlock[0] != 0;
                    break;
                case ToggleInterval:
                    toggleInterval = BinaryPrimitives.ReadUInt32BigEndian(argBlock);
                    break;
                case PortMapping:
                    Map(Port(port), Length(argBlock, 4));
                    break;
                case MasterParamCmd:
                    ParameterCommand(argBlock[0]);
                    break;
                default:
                    throw new JobErrorException(JobErrorException.ServiceNotSupported);
            }
            return (VoidBlock, new byte[0]);
        }

        private byte[] Read(byte port, ushort expected)
        {
            switch (expected)
            {
                case MasterIdent:
                    return Identification();
                case PortConfig:
                    return Port(port).Config;
                case PortStatus:
                    return Port(port).StatusList();
                case PdIn:
                    return Port(port).PdIn();
                case PdInOut:
                    return Port(port).PdInOut();
                case PqiEnable:
                    return new[] { (byte)(pqiEnabled ? 1 : 0) };
                case ToggleInterval:
                    var interval = new byte[4];
                    BinaryPrimitives.WriteUInt32BigEndian(interval, toggleInterval);
                    return interval;
                case PortMapping:
                    return Port(port).Mapping;
                default:
                    throw new JobErrorException(JobErrorException.ServiceNotSupported);
            }
        }

        /// <summary>
        /// MasterIdent: vendor ID, master ID, master type (2: according to V1.1.3), features 1 (port power off/on),
        /// features 2, number of ports, the port types
        /// </summary>
        private byte[] Identification()
        {
            var ident = new byte[10 + ports.Count];
            BinaryPrimitives.WriteUInt16BigEndian(ident, VendorId);
            BinaryPrimitives.WriteUInt32BigEndian(ident.AsSpan(2), MasterId);
            ident[6] = 2;
            ident[7] = 0x04;
            ident[9] = (byte)ports.Count;
            ports.ForEach(p => ident[9 + p.Number] = p.PortType);
            return ident;
        }

        private static void Map(IoLinkPort port, byte[] mapping)
        {
            if (mapping[0] + mapping[1] > ProcessImageSize || mapping[2] + mapping[3] > ProcessImageSize)
            {
                throw new JobErrorException(JobErrorException.ValueOutOfRange);
            }
            port.Mapping = mapping;
        }

        private void ParameterCommand(byte command)
        {
            if (command < 1 || command > 3)
            {
                throw new JobErrorException(JobErrorException.ValueOutOfRange);
            }
            if ((command == 1) != (parameterStart == null))
            {
                throw new JobErrorException(command == 1 ? JobErrorException.ServiceTemporarilyUnavailable : JobErrorException.ArgBlockInconsistent);
            }
            if (command == 3)
            {
                parameterStart();
            }
            parameterStart = command == 1 ? Settings() : null;
        }

        /// <summary>
        /// The master's settings as they stand now, as an action that puts them back
        /// </summary>
        private Action Settings()
        {
            var pqi = pqiEnabled;
            var interval = toggleInterval;
            var configs = ports.Select(p => p.Config).ToList();
            var mappings = ports.Select(p => p.Mapping).ToList();
            return () =>
            {
                pqiEnabled = pqi;
                toggleInterval = interval;
                ports.ForEach(p => p.Configure(configs[p.Number - 1]));
                ports.ForEach(p => p.Mapping = mappings[p.Number - 1]);
            };
        }

        private IoLinkPort Port(byte port)
        {
            return port >= 1 && port <= ports.Count ? ports[port - 1] : throw new JobErrorException(JobErrorException.PortNumberInvalid);
        }

        private static byte[] Length(byte[] argBlock, int length)
        {
            return argBlock.Length == length ? argBlock : throw new JobErrorException(JobErrorException.ArgBlockLengthInvalid);
        }

        private static byte[] Message(byte client, byte port, ushort partner, ushort argBlockId, byte[] argBlock)
        {
            var message = new byte[8 + argBlock.Length];
            message[0] = client;
            message[1] = port;
            BinaryPrimitives.WriteUInt16BigEndian(message.AsSpan(2), partner);
            BinaryPrimitives.WriteUInt16BigEndian(message.AsSpan(4), (ushort)(argBlock.Length + 2));
            BinaryPrimitives.WriteUInt16BigEndian(message.AsSpan(6), argBlockId);
            argBlock.CopyTo(message, 8);
            return message;
        }

        private static ushort U16(byte[] data, int offset)
        {
            return BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(offset));
        }
    }
}
