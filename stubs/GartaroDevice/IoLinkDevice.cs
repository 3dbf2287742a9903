// Part of the stand-in GARTARO node: an IO-Link device on a port of the stand-in IO-Link master (IoLinkMaster.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GartaroDevice
{
    /// <summary>
    /// An ISDU error of the device (IO-Link ErrorType: ErrorCode 0x80 and AdditionalCode); the master answers the job
    /// with a JobError carrying it
    /// </summary>
    public class IsduErrorException : JobErrorException
    {
        public const ushort IndexNotAvailable = 0x8011;
        public const ushort SubindexNotAvailable = 0x8012;
        public const ushort AccessDenied = 0x8023;
        public new const ushort ValueOutOfRange = 0x8030;
        public const ushort LengthOverrun = 0x8033;
        public const ushort LengthUnderrun = 0x8034;
        public const ushort FunctionNotAvailable = 0x8035;

        public IsduErrorException(ushort errorType) : base(errorType)
        {
        }
    }

    /// <summary>
    /// An IO-Link device (V1.1, COM2, minimum cycle time 2 ms): a digital IO hub whose 8 inputs are wired to its
    /// 8 outputs. Process data out: 1 byte (the outputs); process data in: 3 bytes (the inputs, which read the
    /// outputs while they are enabled, then the set point, UInt16). Its parameters, read and written by ISDU
    /// (index, subindex; subindex 0 = the whole parameter):
    /// 0x0002 system command (write only: 0x05 ParamDownloadStore raises the event 0xFF91 "data storage upload
    /// request", 0x82 restores the factory settings), 0x0010 vendor name, 0x0012 product name, 0x0013 product ID,
    /// 0x0015 serial number, 0x0016 hardware and 0x0017 firmware revision (read only), 0x0018 application specific
    /// tag (1-32 bytes), 0x0040 set point (UInt16, 0-1000), 0x0041 switching record (sub 1 hysteresis 0-100,
    /// sub 2 logic 0-1, UInt8 each), 0x0042 memo (octet string, 0-200 bytes).
    /// </summary>
    public class IoLinkDevice
    {
        public const ushort SystemCommand = 0x0002;
        public const ushort SetPoint = 0x0040;
        public const byte ParamDownloadStore = 0x05;
        public const byte RestoreFactorySettings = 0x82;
        public const ushort EventDsUploadRequest = 0xFF91;

        /// <summary>
        /// Event qualifier of a single shot notification of the device's application
        /// </summary>
        public const byte QualifierSingleShotNotification = 0x54;

        private class Parameter
        {
            public byte[] Initial;
            public byte[] Value;
            public bool ReadOnly;
            public bool WriteOnly;
            public int MinLength;
            public int MaxLength;
            public int[] Fields;
            public Func<byte[], ushort> Check;
        }

        private readonly SortedDictionary<ushort, Parameter> parameters = new SortedDictionary<ushort, Parameter>();

        public ushort VendorId { get; }
        public uint DeviceId { get; }
        public byte Revision => 0x11;
        public byte TransmissionRate => 2;
        public byte MinCycleTime => 0x14;
        public byte PdInLength => 3;
        public byte PdOutLength => 1;

        /// <summary>
        /// Raised with the qualifier and code of an event the device sends
        /// </summary>
        public event Action<byte, ushort> EventRaised;

        public IoLinkDevice(ushort vendorId, uint deviceId, string serialNumber)
        {
            VendorId = vendorId;
            DeviceId = deviceId;
            Add(SystemCommand, new Parameter { WriteOnly = true, MinLength = 1, MaxLength = 1, Check = CheckCommand });
            AddText(0x0010, "Acme Sensors", true);
            AddText(0x0012, "Acme IO Hub 8", true);
            AddText(0x0013, "AIO-8", true);
            AddText(0x0015, serialNumber, true);
            AddText(0x0016, "A", true);
            AddText(0x0017, "1.2.0", true);
            AddText(0x0018, "***", false);
            Add(SetPoint, new Parameter { Initial = new byte[2], MinLength = 2, MaxLength = 2, Check = v => Range(v[0] << 8 | v[1], 1000) });
            Add(0x0041, new Parameter { Initial = new byte[2], MinLength = 2, MaxLength = 2, Fields = new[] { 1, 1 }, Check = v => (ushort)(Range(v[0], 100) | Range(v[1], 1)) });
            Add(0x0042, new Parameter { Initial = new byte[0], MinLength = 0, MaxLength = 200 });
        }

        /// <summary>
        /// Process data in for the outputs the master holds
        /// </summary>
        public byte[] Inputs(byte[] outputs, bool outputsEnabled)
        {
            var setPoint = parameters[SetPoint].Value;
            return new[] { outputsEnabled && outputs.Length > 0 ? outputs[0] : (byte)0, setPoint[0], setPoint[1] };
        }

        public byte[] Read(ushort index, byte subindex)
        {
            var parameter = Find(index);
            if (parameter.WriteOnly)
            {
                throw new IsduErrorException(IsduErrorException.AccessDenied);
            }
            var (offset, length) = Field(parameter, subindex);
            return parameter.Value.Skip(offset).Take(length).ToArray();
        }

        public void Write(ushort index, byte subindex, byte[] data)
        {
            var parameter = Find(index);
            if (parameter.ReadOnly)
            {
                throw new IsduErrorException(IsduErrorException.AccessDenied);
            }
            var (offset, length) = Field(parameter, subindex);
            int min = subindex == 0 ? parameter.MinLength : length;
            int max = subindex == 0 ? parameter.MaxLength : length;
            if (data.Length > max || data.Length < min)
            {
                throw new IsduErrorException(data.Length > max ? IsduErrorException.LengthOverrun : IsduErrorException.LengthUnderrun);
            }
            var value = subindex == 0 ? data : parameter.Value.Take(offset).Concat(data).Concat(parameter.Value.Skip(offset + length)).ToArray();
            var error = parameter.Check?.Invoke(value) ?? 0;
            if (error != 0)
            {
                throw new IsduErrorException(error);
            }
            if (!parameter.WriteOnly)
            {
                parameter.Value = value;
            }
            else if (index == SystemCommand)
            {
                Execute(value[0]);
            }
        }

        private void Execute(byte command)
        {
            if (command == ParamDownloadStore)
            {
                EventRaised?.Invoke(QualifierSingleShotNotification, EventDsUploadRequest);
            }
            else
            {
                foreach (var parameter in parameters.Values)
                {
                    parameter.Value = parameter.Initial;
                }
            }
        }

        private static ushort CheckCommand(byte[] value)
        {
            return value[0] == ParamDownloadStore || value[0] == RestoreFactorySettings ? (ushort)0 : IsduErrorException.FunctionNotAvailable;
        }

        private static ushort Range(int value, int max)
        {
            return value <= max ? (ushort)0 : IsduErrorException.ValueOutOfRange;
        }

        private void AddText(ushort index, string text, bool readOnly)
        {
            Add(index, new Parameter { Initial = Value.Text(text), ReadOnly = readOnly, MinLength = 1, MaxLength = 32 });
        }

        private void Add(ushort index, Parameter parameter)
        {
            parameter.Value = parameter.Initial;
            parameters[index] = parameter;
        }

        private Parameter Find(ushort index)
        {
            return parameters.TryGetValue(index, out var parameter) ? parameter : throw new IsduErrorException(IsduErrorException.IndexNotAvailable);
        }

        /// <summary>
        /// Offset and length of the subindex in the parameter's value (subindex 0: the whole value)
        /// </summary>
        private static (int, int) Field(Parameter parameter, byte subindex)
        {
            if (subindex == 0)
            {
                return (0, parameter.Value?.Length ?? 0);
            }
            if (parameter.Fields == null || subindex > parameter.Fields.Length)
            {
                throw new IsduErrorException(IsduErrorException.SubindexNotAvailable);
            }
            return (parameter.Fields.Take(subindex - 1).Sum(), parameter.Fields[subindex - 1]);
        }
    }
}
