// Part of the stand-in GARTARO node: a module (head node or submodule) with its object dictionary and state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GartaroDevice
{
    /// <summary>
    /// One module of the node (the head node or a submodule in a slot): its object dictionary and its state.
    /// It holds the standard objects: device name and versions (0x1008-0x100A), notification (0x2001), control
    /// with modes, locate and factory reset (0x2004), firmware and MX blobs (0x2005, 0x2006), diagnosis buffer
    /// (0x2009, 0x200A), identity (0x2018), test blob and test notification (0x2020, 0x2021) and application
    /// parameters of each basic type (0x3000). Further objects are registered with Register.
    /// </summary>
    public class Module
    {
        public const ushort DevName = 0x1008;
        public const ushort HwVersion = 0x1009;
        public const ushort SwVersion = 0x100A;
        public const ushort Notify = 0x2001;
        public const ushort Maintenance = 0x2004;
        public const ushort FirmwareBlob = 0x2005;
        public const ushort MxBlob = 0x2006;
        public const ushort DiagBuffer = 0x2009;
        public const ushort DiagAdditional = 0x200A;
        public const ushort Ident = 0x2018;
        public const ushort TestBlob = 0x2020;
        public const ushort TestNotification = 0x2021;
        public const ushort ApplicationParameters = 0x3000;

        /// <summary>
        /// Value to write to 0x2004 sub 1 for a factory reset
        /// </summary>
        public const uint FactoryResetMagic = 0x02C0FFEE;

        /// <summary>
        /// Mode bits: testing, firmware update, calibration, diagnosis, debug, commissioning
        /// </summary>
        public const uint FwUpdateMode = 0x02;
        public const uint AllModes = 0x3F;

        /// <summary>
        /// Event IDs of the entries the node writes to its diagnosis buffer
        /// </summary>
        public const ushort DiagPowerOn = 0x0001;
        public const ushort DiagModeActivated = 0x0010;
        public const ushort DiagModeDeactivated = 0x0011;
        public const ushort DiagLocate = 0x0020;
        public const ushort DiagFactoryReset = 0x0030;
        public const ushort DiagFirmwareUpdated = 0x0040;
        public const ushort DiagMxUpdated = 0x0041;

        public const int DiagCapacity = 16;

        private readonly SortedDictionary<ushort, OdObject> objects = new SortedDictionary<ushort, OdObject>();
        private readonly Queue<byte[]> notifications = new Queue<byte[]>();
        private readonly List<Action> resetActions = new List<Action>();
        private readonly byte[][] diagEntries = new byte[DiagCapacity][];
        private int diagCount;
        private int diagPosition;
        private DateTime locateUntil = DateTime.MinValue;

        /// <summary>
        /// Lock held while a request is answered; hold it too when changing the state from elsewhere
        /// </summary>
        public object Sync { get; } = new object();

        public string OrderCode { get; }
        public string SerialNumber { get; }
        public string ProductVersion { get; }
        public string Label { get; private set; }

        /// <summary>
        /// Communication channel reported in the head's submodule list (1 = SliceBus)
        /// </summary>
        public const uint CommChannel = 1;

        /// <summary>
        /// Active mode bits (0x2004 sub 10)
        /// </summary>
        public uint Modes { get; private set; }

        /// <summary>
        /// Raised (under Sync) when a factory reset was written; objects registered later reset their state here
        /// </summary>
        public event Action FactoryReset;

        public Module(string orderCode, string productName, string serialNumber, string productVersion = "1.0.0", string hwRevision = "A1")
        {
            OrderCode = orderCode;
            SerialNumber = serialNumber;
            ProductVersion = productVersion;
            Label = string.Empty;

            Register(new OdObject(DevName, ObjCode.Var).Add(0, Entry.Text(productName)));
            Register(new OdObject(HwVersion, ObjCode.Var).Add(0, Entry.Text(hwRevision)));
            Register(new OdObject(SwVersion, ObjCode.Var).Add(0, Entry.Text(productVersion)));
            Register(new OdObject(Ident, ObjCode.Record)
                .Add(1, Entry.Text(serialNumber))
                .Add(2, Entry.Text(productVersion))
                .Add(3, Entry.Text(orderCode))
                .Add(4, new Entry(Datatype.VisibleString, () => Value.Text(Label), data => Label = Value.ToText(data)))
                .Add(5, Entry.Text(hwRevision)));
            resetActions.Add(() => Label = string.Empty);

            Register(new OdObject(Maintenance, ObjCode.Record)
                .Add(1, new Entry(Datatype.Unsigned32, null, WriteFactoryReset))
                .Add(2, new Entry(Datatype.Unsigned32, ReadLocate, WriteLocate))
                .Add(10, new Entry(Datatype.Unsigned32, () => Value.U32(Modes), null))
                .Add(11, new Entry(Datatype.Unsigned32, null, data => ChangeModes(Value.ToU32(data), true)))
                .Add(12, new Entry(Datatype.Unsigned32, null, data => ChangeModes(Value.ToU32(data), false))));

            Register(new BlobObject(FirmwareBlob, () => (Modes & FwUpdateMode) != 0, data => AcceptImage(data, DiagFirmwareUpdated)));
            Register(new BlobObject(MxBlob, () => (Modes & FwUpdateMode) != 0, data => AcceptImage(data, DiagMxUpdated)));
            var testBlob = new BlobObject(TestBlob);
            Register(testBlob);
            resetActions.Add(() => testBlob.Content = new byte[0]);

            Register(new ArrayObject(DiagBuffer, () => diagCount, sub => Entry.Constant(Datatype.Domain, diagEntries[sub - 1])));
            Register(new OdObject(DiagAdditional, ObjCode.Record)
                .Add(1, new Entry(Datatype.Unsigned8, () => new[] { (byte)diagPosition }, null)));

            Register(new OdObject(Notify, ObjCode.Record)
                .Add(1, new Entry(Datatype.Notification, () => notifications.Count > 0 ? notifications.Dequeue() : new byte[0], null))
                .Add(2, new Entry(Datatype.Unsigned8, () => new[] { (byte)Math.Min(notifications.Count, 255) }, null)));
            Register(new OdObject(TestNotification, ObjCode.Record)
                .Add(1, new Entry(Datatype.Notification, null, data => notifications.Enqueue(data))));
            resetActions.Add(() => notifications.Clear());

            var parameters = new OdObject(ApplicationParameters, ObjCode.Record);
            ushort[] types = { Datatype.Integer8, Datatype.Unsigned8, Datatype.Integer16, Datatype.Unsigned16, Datatype.Integer32,
                Datatype.Unsigned32, Datatype.Integer64, Datatype.Unsigned64, Datatype.Boolean, Datatype.VisibleString, Datatype.OctetString };
            for (byte sub = 1; sub <= types.Length; sub++)
            {
                parameters.Add(sub, Variable(types[sub - 1], new byte[Datatype.Length(types[sub - 1])]));
            }
            Register(parameters);

            AddDiagEntry(DiagPowerOn, 0, 0, 0);
        }

        /// <summary>
        /// Adds or replaces an object of the dictionary
        /// </summary>
        public void Register(OdObject obj)
        {
            objects[obj.Index] = obj;
        }

        public OdObject Find(ushort index)
        {
            return objects.TryGetValue(index, out var obj) ? obj : null;
        }

        public IEnumerable<ushort> Indexes => objects.Keys.ToList();

        /// <summary>
        /// An entry holding a value that can be read and written, set back to initial by a factory reset
        /// </summary>
        public Entry Variable(ushort datatype, byte[] initial)
        {
            var value = initial;
            resetActions.Add(() => value = initial);
            return new Entry(datatype, () => value, data => value = data);
        }

        /// <summary>
        /// Queues a notification; while one is pending every response carries the Notify bit
        /// </summary>
        public void RaiseNotification(ushort eventId, ushort paramA, ushort paramB, ushort paramC)
        {
            lock (Sync)
            {
                notifications.Enqueue(Record(eventId, paramA, paramB, paramC));
            }
        }

        public int PendingNotifications
        {
            get
            {
                lock (Sync)
                {
                    return notifications.Count;
                }
            }
        }

        /// <summary>
        /// Writes an entry to the diagnosis buffer (a ring of DiagCapacity entries: time UInt32 seconds since 1970,
        /// then event ID and three parameters, UInt16 each; 0x200A sub 1 holds the subindex of the newest entry)
        /// </summary>
        public void AddDiagEntry(ushort eventId, ushort paramA, ushort paramB, ushort paramC)
        {
            lock (Sync)
            {
                var time = Value.U32((uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                diagPosition = diagPosition % DiagCapacity + 1;
                diagEntries[diagPosition - 1] = time.Concat(Record(eventId, paramA, paramB, paramC)).ToArray();
                diagCount = Math.Min(diagCount + 1, DiagCapacity);
            }
        }

        private static byte[] Record(ushort eventId, ushort paramA, ushort paramB, ushort paramC)
        {
            return Value.U16(eventId).Concat(Value.U16(paramA)).Concat(Value.U16(paramB)).Concat(Value.U16(paramC)).ToArray();
        }

        private void WriteFactoryReset(byte[] data)
        {
            if (Value.ToU32(data) != FactoryResetMagic)
            {
                throw new SdoAbortException(SdoError.InvalidValue);
            }
            Modes = 0;
            locateUntil = DateTime.MinValue;
            resetActions.ForEach(reset => reset());
            FactoryReset?.Invoke();
            AddDiagEntry(DiagFactoryReset, 0, 0, 0);
        }

        private byte[] ReadLocate()
        {
            var remaining = Math.Ceiling((locateUntil - DateTime.UtcNow).TotalSeconds);
            return Value.U32((uint)Math.Max(remaining, 0));
        }

        private void WriteLocate(byte[] data)
        {
            var seconds = Value.ToU32(data);
            locateUntil = DateTime.UtcNow.AddSeconds(seconds);
            AddDiagEntry(DiagLocate, (ushort)Math.Min(seconds, ushort.MaxValue), 0, 0);
        }

        private void ChangeModes(uint modes, bool activate)
        {
            if ((modes & ~AllModes) != 0)
            {
                throw new SdoAbortException(SdoError.InvalidValue);
            }
            Modes = activate ? Modes | modes : Modes & ~modes;
            AddDiagEntry(activate ? DiagModeActivated : DiagModeDeactivated, (ushort)modes, 0, 0);
        }

        private void AcceptImage(byte[] image, ushort diagEvent)
        {
            if (image.Length == 0)
            {
                throw new SdoAbortException(SdoError.DataNotStored);
            }
            AddDiagEntry(diagEvent, (ushort)image.Length, (ushort)(image.Length >> 16), 0);
        }
    }
}
