// Stand-in for a GARTARO node (a Gartaro/Pelnolia device reached over TCP, port 16717), which is not
// available here. It plays the node on 127.0.0.1: it answers each frame in lock-step from the object
// dictionaries of its modules (head node = submodule 0, submodules in slots 1..n), with error frames for
// what they do not hold. Frame: [submodule][prot: bit0 response, bits1-3 service, bit5 notify, bit6 busy,
// bit7 error][...]; numbers little-endian.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GartaroDevice
{
    /// <summary>
    /// The node: its modules and the TCP server answering their frames
    /// </summary>
    public class DeviceServer
    {
        public const int DefaultPort = 16717;
        public const int MaxFrame = 4096;

        private const byte SvcRead = 0;
        private const byte SvcWrite = 1;
        private const byte SvcInfo = 2;
        private const byte InfoObjList = 1;
        private const byte InfoObjDesc = 2;
        private const byte InfoSubDesc = 3;

        private readonly SortedDictionary<byte, Module> modules = new SortedDictionary<byte, Module>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;
        private Thread acceptThread;
        private volatile bool running;

        /// <summary>
        /// The port the node listens on (known after Start)
        /// </summary>
        public int Port { get; private set; }

        public Module Head => modules[0];

        public DeviceServer(Module head)
        {
            modules[0] = head;
        }

        /// <summary>
        /// The node as the Pelnolia Ethernet master comes: a gateway head node with the IO-Link master in slot 1 (see IoLinkMaster)
        /// </summary>
        public static DeviceServer CreateDefault()
        {
            var server = new DeviceServer(new Module("04201GW01", "Gartaro Ethernet gateway", "10000001"));
            new IoLinkMaster(server[server.AddSubmodule(new Module("04211IO04", "Pelnolia IO-Link master 4 ports", "10000002"))]);
            return server;
        }

        /// <summary>
        /// The module in the slot (0 = head node), null if there is none
        /// </summary>
        public Module this[byte slot] => modules.TryGetValue(slot, out var module) ? module : null;

        /// <summary>
        /// Puts the module into the next slot and lists it in the head's submodule list (0x2040-0x2045)
        /// </summary>
        public byte AddSubmodule(Module module)
        {
            lock (Head.Sync)
            {
                var slot = (byte)modules.Count;
                modules[slot] = module;
                if (Head.Find(0x2040) == null)
                {
                    Func<byte, Module> sub = s => modules[s];
                    Func<int> count = () => modules.Count - 1;
                    Head.Register(new ArrayObject(0x2040, count, s => Entry.Text(sub(s).OrderCode)));
                    Head.Register(new ArrayObject(0x2041, count, s => Entry.Text(sub(s).ProductVersion)));
                    Head.Register(new ArrayObject(0x2042, count, s => Entry.Text(sub(s).SerialNumber)));
                    Head.Register(new ArrayObject(0x2043, count, s => Entry.Text(sub(s).Label)));
                    Head.Register(new ArrayObject(0x2044, count, s => Entry.Constant(Datatype.Unsigned32, Value.U32(Module.CommChannel))));
                    Head.Register(new ArrayObject(0x2045, count, s => Entry.Constant(Datatype.Unsigned8, new[] { s })));
                }
                return slot;
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port, see Port)
        /// </summary>
        public void Start(int port = DefaultPort)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(Accept) { Name = "GartaroDevice accept", IsBackground = true };
            acceptThread.Start();
        }

        public void Stop()
        {
            running = false;
            listener?.Stop();
            lock (clients)
            {
                clients.ForEach(client => client.Close());
                clients.Clear();
            }
            acceptThread?.Join();
        }

        private void Accept()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                lock (clients)
                {
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { Name = "GartaroDevice client", IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            var buffer = new byte[MaxFrame];
            try
            {
                var stream = client.GetStream();
                int length;
                while (running && (length = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    var reply = Answer(buffer.Take(length).ToArray());
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
            }
        }

        /// <summary>
        /// The response to one request frame: the request's header echoed (submodule, prot with the response bit,
        /// index and subindex or info service and its arguments), then the data or, with the error bit, the error code
        /// </summary>
        private byte[] Answer(byte[] request)
        {
            byte subModule = request.Length > 0 ? request[0] : (byte)0;
            byte service = request.Length > 1 ? (byte)((request[1] >> 1) & 0x07) : (byte)0;
            int echo = service != SvcInfo ? 3 : request.Length < 3 ? 1 : request[2] == InfoObjDesc ? 3 : request[2] == InfoSubDesc ? 4 : 1;
            var module = this[subModule];
            byte[] body;
            uint error = 0;
            try
            {
                if (request.Length < 2 + echo || service > SvcInfo)
                {
                    throw new SdoAbortException(SdoError.CommandUnknown);
                }
                if (module == null)
                {
                    throw new SdoAbortException(SdoError.NoObjectDictionary);
                }
                lock (module.Sync)
                {
                    body = service == SvcInfo ? Info(module, request) : Sdo(module, service, request);
                }
            }
            catch (SdoAbortException e)
            {
                error = e.Code;
                body = Value.U32(error);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GartaroDevice: " + e);
                error = SdoError.GeneralError;
                body = Value.U32(error);
            }

            bool notify = module != null && module.PendingNotifications > 0;
            var prot = (byte)(1 | service << 1 | (notify ? 0x20 : 0) | (error != 0 ? 0x80 : 0));
            return new[] { subModule, prot }.Concat(request.Skip(2).Take(echo)).Concat(body).ToArray();
        }

        private static byte[] Sdo(Module module, byte service, byte[] request)
        {
            var entry = FindEntry(module, Value.ToU16(request, 2), request[4]);
            if (service == SvcRead)
            {
                if (entry.Read == null)
                {
                    throw new SdoAbortException(SdoError.WriteOnly);
                }
                return entry.Read();
            }

            if (entry.Write == null)
            {
                throw new SdoAbortException(SdoError.ReadOnly);
            }
            var data = request.Skip(5).ToArray();
            var length = Datatype.Length(entry.Datatype);
            if (length > 0 && data.Length != length)
            {
                throw new SdoAbortException(data.Length > length ? SdoError.LengthTooHigh : SdoError.LengthTooShort);
            }
            entry.Write(data);
            return new byte[0];
        }

        private static byte[] Info(Module module, byte[] request)
        {
            switch (request[2])
            {
                case InfoObjList:
                    return module.Indexes.SelectMany(Value.U16).ToArray();
                case InfoObjDesc:
                {
                    var obj = FindObject(module, Value.ToU16(request, 3));
                    return new[] { obj.MaxSubIndex, obj.ObjCode };
                }
                case InfoSubDesc:
                {
                    var entry = FindEntry(module, Value.ToU16(request, 3), request[5]);
                    return Value.U16(entry.Datatype).Concat(Value.U16(Datatype.Length(entry.Datatype))).Concat(Value.U16(entry.Access)).ToArray();
                }
                default:
                    throw new SdoAbortException(SdoError.CommandUnknown);
            }
        }

        private static OdObject FindObject(Module module, ushort index)
        {
            return module.Find(index) ?? throw new SdoAbortException(SdoError.ObjectMissing);
        }

        private static Entry FindEntry(Module module, ushort index, byte subIdx)
        {
            return FindObject(module, index).Find(subIdx) ?? throw new SdoAbortException(SdoError.SubindexMissing);
        }
    }
}
