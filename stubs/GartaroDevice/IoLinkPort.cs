// Part of the stand-in GARTARO node: a port of the stand-in IO-Link master (IoLinkMaster.cs).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;

namespace GartaroDevice
{
    /// <summary>
    /// One port of the IO-Link master: its configuration (the PortConfigList ArgBlock), its process data mapping,
    /// its power, the outputs it holds and the device plugged into it (none = null). Its status, process data and
    /// events are computed from that state.
    /// </summary>
    public class IoLinkPort
    {
        public const byte ModeDeactivated = 0;
        public const byte ModeIoLinkManual = 1;
        public const byte ModeIoLinkAutostart = 2;
        public const byte ModeDigitalInput = 3;
        public const byte ModeDigitalOutput = 4;

        public const byte StatusNoDevice = 0;
        public const byte StatusDeactivated = 1;
        public const byte StatusPortDiagnosis = 2;
        public const byte StatusOperate = 4;
        public const byte StatusDigitalInput = 5;
        public const byte StatusDigitalOutput = 6;
        public const byte StatusPowerOff = 0xFE;

        /// <summary>
        /// Port events (source master): no device, wrong vendor ID, wrong device ID
        /// </summary>
        public const ushort EventNoDevice = 0x1800;
        public const ushort EventWrongVendorId = 0x1802;
        public const ushort EventWrongDeviceId = 0x1803;
        public const byte QualifierAppearsError = 0xF8;
        public const byte QualifierDisappearsError = 0xB8;

        private readonly Action<byte, ushort> raiseEvent;
        private byte[] outputs = new byte[0];
        private bool outputsEnabled;
        private bool powerOff;
        private List<ushort> events = new List<ushort>();

        public byte Number { get; }

        /// <summary>
        /// Port type as the master identification lists it (0 class A, 1 class A with power off/on, 2 class B)
        /// </summary>
        public byte PortType { get; }

        public IoLinkDevice Device { get; }

        /// <summary>
        /// PortConfigList: mode, validation and backup, IQ behaviour, cycle time code, vendor ID (UInt16), device ID (UInt32), big-endian
        /// </summary>
        public byte[] Config { get; private set; } = { ModeIoLinkAutostart, 0, 0, 0, 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Process data mapping: offset and length of the inputs, offset and length of the outputs in the process image
        /// </summary>
        public byte[] Mapping { get; set; }

        public IoLinkPort(byte number, byte portType, IoLinkDevice device, Action<byte, ushort> raiseEvent)
        {
            Number = number;
            PortType = portType;
            Device = device;
            this.raiseEvent = raiseEvent;
            Mapping = new byte[] { (byte)((number - 1) * 8), 8, (byte)((number - 1) * 8), 8 };
            if (device != null)
            {
                device.EventRaised += raiseEvent;
            }
            events = CurrentEvents();
        }

        private byte Mode => Config[0];

        private bool Powered => !powerOff;

        private bool Mismatch(out bool vendor, out bool device)
        {
            vendor = BinaryPrimitives.ReadUInt16BigEndian(Config.AsSpan(4)) != Device.VendorId;
            device = BinaryPrimitives.ReadUInt32BigEndian(Config.AsSpan(6)) != Device.DeviceId;
            return Mode == ModeIoLinkManual && Config[1] != 0 && (vendor || device);
        }

        public byte Status
        {
            get
            {
                if (!Powered)
                {
                    return StatusPowerOff;
                }
                switch (Mode)
                {
                    case ModeDeactivated:
                        return StatusDeactivated;
                    case ModeDigitalInput:
                        return StatusDigitalInput;
                    case ModeDigitalOutput:
                        return StatusDigitalOutput;
                    default:
                        return Device == null ? StatusNoDevice : Mismatch(out _, out _) ? StatusPortDiagnosis : StatusOperate;
                }
            }
        }

        /// <summary>
        /// Takes a PortConfigList; refuses unknown modes, validations and IQ behaviours, Power 2 on a class A port
        /// and cycle time codes without a time base
        /// </summary>
        public void Configure(byte[] config)
        {
            byte iq = config[2];
            if (config[0] > ModeDigitalOutput || config[1] > 4 || (iq > 2 && iq != 5) || (iq == 5 && PortType != 2) || config[3] >> 6 == 3)
            {
                throw new JobErrorException(JobErrorException.ValueOutOfRange);
            }
            if (config[0] != Mode)
            {
                outputs = new byte[0];
                outputsEnabled = false;
            }
            Config = config.Take(10).ToArray();
            UpdateEvents();
        }

        /// <summary>
        /// PortPowerOffOn: 1 = off; 2 = on (the only modes 017 sends)
        /// </summary>
        public void Power(byte mode)
        {
            if (mode < 1 || mode > 2)
            {
                throw new JobErrorException(JobErrorException.ValueOutOfRange);
            }
            powerOff = mode == 1;
            UpdateEvents();
        }

        public void Reset()
        {
            Power(2);
        }

        /// <summary>
        /// PortStatusList: status, port quality info, revision, transmission rate, master cycle time, input and output
        /// length, vendor ID, device ID, then the pending events (qualifier, code)
        /// </summary>
        public byte[] StatusList()
        {
            var status = Status;
            var list = new byte[14 + 3 * events.Count];
            list[0] = status;
            list[1] = (byte)((InputsValid ? 0 : 1) | (OutputsValid ? 0 : 2));
            if (Device != null && (status == StatusOperate || status == StatusPortDiagnosis))
            {
                list[2] = Device.Revision;
                list[3] = Device.TransmissionRate;
                list[4] = CycleTime();
                list[5] = Device.PdInLength;
                list[6] = Device.PdOutLength;
                BinaryPrimitives.WriteUInt16BigEndian(list.AsSpan(7), Device.VendorId);
                BinaryPrimitives.WriteUInt32BigEndian(list.AsSpan(9), Device.DeviceId);
            }
            list[13] = (byte)events.Count;
            for (int i = 0; i < events.Count; i++)
            {
                list[14 + 3 * i] = QualifierAppearsError;
                BinaryPrimitives.WriteUInt16BigEndian(list.AsSpan(15 + 3 * i), events[i]);
            }
            return list;
        }

        private bool InputsValid => Status == StatusOperate || Status == StatusDigitalInput || Status == StatusDigitalOutput;

        private bool OutputsValid => outputsEnabled && (Status == StatusOperate || Status == StatusDigitalOutput);

        /// <summary>
        /// Port qualifier information: bit 7 inputs valid, bit 6 events pending, bit 5 device communication
        /// </summary>
        private byte Pqi => (byte)((InputsValid ? 0x80 : 0) | (events.Count > 0 ? 0x40 : 0) | (Status == StatusOperate ? 0x20 : 0));

        private byte[] Inputs
        {
            get
            {
                switch (Status)
                {
                    case StatusOperate:
                        return Device.Inputs(outputs, outputsEnabled);
                    case StatusDigitalInput:
                        return new byte[1];
                    case StatusDigitalOutput:
                        return new[] { (byte)(OutputsValid && outputs.Length > 0 ? outputs[0] & 1 : 0) };
                    default:
                        return new byte[0];
                }
            }
        }

        /// <summary>
        /// PDIn: PQI, length, inputs
        /// </summary>
        public byte[] PdIn()
        {
            var inputs = Inputs;
            return new[] { Pqi, (byte)inputs.Length }.Concat(inputs).ToArray();
        }

        /// <summary>
        /// PDInOut: PQI, output enable, input length, inputs, output length, outputs
        /// </summary>
        public byte[] PdInOut()
        {
            var inputs = Inputs;
            return new[] { Pqi, (byte)(outputsEnabled ? 1 : 0), (byte)inputs.Length }.Concat(inputs)
                .Concat(new[] { (byte)outputs.Length }).Concat(outputs).ToArray();
        }

        /// <summary>
        /// PDOut: output enable and the outputs; the device's length in operate, one byte (C/Q) as digital output
        /// </summary>
        public void WriteOutputs(byte outputEnable, byte[] data)
        {
            var status = Status;
            if (status != StatusOperate && status != StatusDigitalOutput)
            {
                throw new JobErrorException(JobErrorException.ServiceTemporarilyUnavailable);
            }
            if (data.Length != (status == StatusOperate ? Device.PdOutLength : 1))
            {
                throw new JobErrorException(JobErrorException.ArgBlockInconsistent);
            }
            outputs = data;
            outputsEnabled = (outputEnable & 1) != 0;
        }

        public byte[] IsduRead(ushort index, byte subindex)
        {
            return Operating().Read(index, subindex);
        }

        public void IsduWrite(ushort index, byte subindex, byte[] data)
        {
            Operating().Write(index, subindex, data);
        }

        private IoLinkDevice Operating()
        {
            return Status == StatusOperate ? Device : throw new JobErrorException(JobErrorException.CommunicationError);
        }

        /// <summary>
        /// The cycle time code the port runs: the configured one, but not faster than the device allows (0 = as fast as possible)
        /// </summary>
        private byte CycleTime()
        {
            return Microseconds(Config[3]) < Microseconds(Device.MinCycleTime) ? Device.MinCycleTime : Config[3];
        }

        private static uint Microseconds(byte code)
        {
            uint raster = code & 0x3Fu;
            switch (code >> 6)
            {
                case 0:
                    return 100 * raster;
                case 1:
                    return 6400 + 400 * raster;
                default:
                    return 32000 + 1600 * raster;
            }
        }

        private List<ushort> CurrentEvents()
        {
            var current = new List<ushort>();
            if (Powered && (Mode == ModeIoLinkManual || Mode == ModeIoLinkAutostart))
            {
                if (Device == null)
                {
                    current.Add(EventNoDevice);
                }
                else if (Mismatch(out bool vendor, out bool device))
                {
                    current.AddRange(new[] { vendor ? EventWrongVendorId : (ushort)0, device ? EventWrongDeviceId : (ushort)0 }.Where(code => code != 0));
                }
            }
            return current;
        }

        /// <summary>
        /// Raises the port events that appeared or disappeared with a change of configuration or power
        /// </summary>
        private void UpdateEvents()
        {
            var current = CurrentEvents();
            events.Except(current).ToList().ForEach(code => raiseEvent(QualifierDisappearsError, code));
            current.Except(events).ToList().ForEach(code => raiseEvent(QualifierAppearsError, code));
            events = current;
        }
    }
}
