/*
 * Tests GartaroNode over TCP against a GartaroDevice DeviceServer on the loopback address. xUnit
 * builds a new class instance for each test, so every test gets its own server on a free port and
 * a node already connected to it. Dispose then tears both down. The tests cover identity and
 * submodule info, typed SDO access and its error codes, object descriptions, device modes, blob
 * and firmware transfers, the diagnosis buffer and notifications. The last tests use bare
 * TcpListeners instead of the server, to reach a closed port and a peer that never answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using CydaLor;
using CydaLor.Connection;
using CydaLor.Frame;
using DeviceServer = GartaroDevice.DeviceServer;
using Xunit;

namespace SolvoTra.Tests.Gartaro
{
    /// <summary>
    /// GartaroNode against the stand-in node (stubs/GartaroDevice) started on a free port
    /// </summary>
    public class GartaroNodeTests : IDisposable
    {
        /// <summary>
        /// The default device has exactly one submodule, in slot 1; the submodule and slot
        /// assertions below depend on that layout.
        /// </summary>
        private readonly DeviceServer device = DeviceServer.CreateDefault();
        private readonly GartaroNode node;

        public GartaroNodeTests()
        {
            // Port 0 lets the OS pick a free port, so parallel or repeated runs don't collide;
            // device.Port then reports the port actually bound, which the next line connects to.
            device.Start(0);
            node = new GartaroNode(new ConnectionTcp(IPAddress.Loopback, device.Port));
            node.Connect();
        }

        public void Dispose()
        {
            // Runs after each test: the node is disconnected before the server it talks to is
            // stopped.
            node.Disconnect(true);
            device.Stop();
        }

        [Fact]
        public void ConnectsAndReadsIdentityAndSubmodules()
        {
            Assert.True(node.Connected());
            NodeInfo info = node.GetInfo();
            Assert.Equal(("04201GW01", "10000001", "1.0.0", "A1"), (info.OrderCode, info.SerialNumber, info.ProductVersion, info.HwRevision));

            Assert.Equal(1, node.GetSubmoduleCount());
            SubmoduleInfo sub = node.GetSubmoduleInfo(1);
            Assert.Equal(("04211IO04", CommChannel.SLICEBUS, (byte)1), (sub.OrderCode, sub.CommunicationChannel, sub.SubmoduleId));
            Assert.Equal("04211IO04", node.SubModules.Single().GetInfo().OrderCode);
            // The device has only one submodule, so index 2 is out of range and must throw rather
            // than return empty info.
            Assert.Throws<InvalidSubmoduleIndexException>(() => node.GetSubmoduleInfo(2));
        }

        [Fact]
        public void NodeManagerSharesTheConnectionPerSlotAndRefusesMissingSlots()
        {
            // The last argument is the slot. A second call with the same endpoint and slot returns
            // the same instance, and slot 2 has no submodule, so it throws InvalidNodeException.
            GartaroNode master = NodeManager.CreateGartaroNodeTcp(IPAddress.Loopback, device.Port, 1000, 1);
            Assert.Same(master, NodeManager.CreateGartaroNodeTcp(IPAddress.Loopback, device.Port, 1000, 1));
            // Through the slot-1 node, object 0x2018 subindex 3 yields the submodule's order code,
            // not the head's "04201GW01" seen in the previous test.
            Assert.Equal("04211IO04", master.SdoReadString(0x2018, 3));
            Assert.Throws<InvalidNodeException>(() => NodeManager.CreateGartaroNodeTcp(IPAddress.Loopback, device.Port, 1000, 2));

            NodeManager.Disconnect(master);
            Assert.False(master.Connected());
        }

        [Fact]
        public void WritesAndReadsBackTypedValues()
        {
            // Each subindex gets a different CLR type, so the overload chosen by the argument type
            // sets the encoding. Reading back with the matching typed method exposes size or sign
            // errors; for example, (sbyte)-5 must come back as -5, not 251.
            node.SdoWrite(0x3000, 1, (sbyte)-5);
            node.SdoWrite(0x3000, 4, (ushort)0xBEEF);
            node.SdoWrite(0x3000, 5, -123456);
            node.SdoWrite(0x3000, 8, 0x0123456789ABCDEFUL);
            node.SdoWrite(0x3000, 9, true);
            node.SdoWrite(0x3000, 10, "Line 4");
            node.SdoWrite(0x3000, 11, new byte[] { 1, 2, 3 });

            Assert.Equal(-5, node.SdoReadSByte(0x3000, 1));
            Assert.Equal(0xBEEF, node.SdoReadUInt16(0x3000, 4));
            Assert.Equal(-123456, node.SdoReadInt32(0x3000, 5));
            Assert.Equal(0x0123456789ABCDEFUL, node.SdoReadUInt64(0x3000, 8));
            Assert.True(node.SdoReadBool(0x3000, 9));
            Assert.Equal("Line 4", node.SdoReadString(0x3000, 10));
            Assert.Equal(new byte[] { 1, 2, 3 }, node.SdoReadBytes(0x3000, 11));
        }

        [Fact]
        public void RefusedAccessesThrowTheSdoErrorWithItsCode()
        {
            // 0x5555 is not an object of the device, so the SDO error carries the code, the
            // requested index and the read service.
            var missing = Assert.Throws<SdoErrorException>(() => node.SdoReadUInt32(0x5555, 1));
            Assert.Equal((GartaroErrorCode.AMAERR_OBJ_NOT_EXIST, (ushort)0x5555, SdoService.SVC_READ), (missing.ErrorCode, missing.ObjIdx, missing.Service));
            // A description request on the same missing object fails through a different exception
            // type, InfoErrorException, but with the same error code.
            Assert.Equal(GartaroErrorCode.AMAERR_OBJ_NOT_EXIST, Assert.Throws<InfoErrorException>(() => node.GetObjectDescription(0x5555)).ErrorCode);
        }

        [Fact]
        public void ListsAndDescribesObjects()
        {
            Assert.Contains((ushort)0x2018, node.GetObjectList());
            ObjectDescription ident = node.GetObjectDescription(0x2018);
            Assert.Equal((ObjCode.AMAOBJC_RECORD, (byte)5), (ident.ObjCode, ident.MaxSubIndex));
            SubindexDescription label = node.GetSubindexDescription(0x2018, 4);
            Assert.Equal((Datatype.AMADT_VISIBLESTRING, AccessType.AMAACC_RW), (label.Datatype, label.Access));
            // Subindex 4 of 0x2018 is a writable string, while 0x2004 subindex 10 is a read-only
            // 4-byte unsigned value. Datatype, length and access are reported per subindex.
            SubindexDescription mode = node.GetSubindexDescription(0x2004, 10);
            Assert.Equal((Datatype.AMADT_UNSIGNED32, (ushort)4, AccessType.AMAACC_RO), (mode.Datatype, mode.Length, mode.Access));
        }

        [Fact]
        public void ModesLocateAndFactoryReset()
        {
            node.ActivateDiagnosisMode();
            node.ActivateDebugMode();
            Assert.True(node.IsModeActivated(DeviceMode.Diagnosis));
            Assert.False(node.IsModeActivated(DeviceMode.Testing));
            // Turning debug off leaves exactly the Diagnosis value, so each deactivation removes
            // only its own mode.
            node.DeactivateDebugMode();
            Assert.Equal((uint)DeviceMode.Diagnosis, node.GetDeviceMode());

            node.DoLocate(30);
            // Locating is read back from 0x2004 subindex 2; the range 29 to 30 allows one second
            // to pass between the two calls.
            Assert.InRange(node.SdoReadUInt32(0x2004, 2), 29u, 30u);

            node.DoFactoryReset();   // the node refuses a wrong magic value
        }

        [Fact]
        public void BlobsAndFirmwareUpdate()
        {
            // 2500 bytes whose values wrap from 255 back to 0, so a dropped or reordered chunk
            // changes the read-back.
            var data = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
            node.BlobWrite(0x2020, data);
            Assert.Equal(data, node.BlobRead(0x2020));

            // Subindexes 1 and 2 of 0x2020 are written directly to leave a transfer open. After
            // BlobAbort, the same chunk write is refused with AMAERR_DATA_NOT_STORED_ST.
            node.SdoWrite(0x2020, 1, 10u);
            node.SdoWrite(0x2020, 2, new byte[4]);
            node.BlobAbort(0x2020);
            Assert.Equal(GartaroErrorCode.AMAERR_DATA_NOT_STORED_ST, Assert.Throws<SdoErrorException>(() => node.SdoWrite(0x2020, 2, new byte[4])).ErrorCode);

            // An empty image fails with FwUpdatFailedException. Accepted firmware and MxUpdate
            // images can then be read back as blobs at 0x2005 and 0x2006.
            node.ActivateFwUpdateMode();
            Assert.Throws<FwUpdatFailedException>(() => node.FwUpdate(new byte[0]));
            node.FwUpdate(data);
            node.MxUpdate(new byte[] { 7 });
            Assert.Equal(data, node.BlobRead(0x2005));
            Assert.Equal(new byte[] { 7 }, node.BlobRead(0x2006));
        }

        [Fact]
        public void DiagnosisBufferListsTheNewestEntriesOldestFirst()
        {
            // A fresh device holds a single entry, event 0x0001. Twenty locates add twenty 0x0020
            // entries with ParamA equal to the seconds. Only the newest 16 of those 21 are kept,
            // so ParamA runs 5 to 20, and entries.Last() is the most recent, about now in Unix
            // seconds.
            node.GetDiagBuffer(out List<DiagEntry> entries);
            Assert.Equal(0x0001, entries.Single().EventId);

            for (uint seconds = 1; seconds <= 20; seconds++)
            {
                node.DoLocate(seconds);
            }
            node.GetDiagBuffer(out entries);
            Assert.Equal(Enumerable.Range(5, 16), entries.Select(e => (int)e.ParamA));
            Assert.All(entries, e => Assert.Equal(0x0020, e.EventId));
            Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - entries.Last().Time, 0, 5);
        }

        [Fact]
        public void NotificationOfTheNodeReachesTheQueue()
        {
            // A 60 s polling interval keeps polling from delivering within the test, so the
            // notification has to arrive through the response to the read two lines below.
            node.NotificationPollingInterval = 60000;
            node.EnableNoficationHandling();
            device.Head.RaiseNotification(0x1300, 2, 0x54, 0x8C10);
            node.SdoReadString(0x2018, 3);   // its response carries the Notify bit

            GartaroNotification notification = null;
            // Polls the queue up to 200 times at 10 ms intervals, about 2 s, before asserting.
            for (int i = 0; i < 200 && !node.NotificationEvents.TryDequeue(out notification); i++)
            {
                Thread.Sleep(10);
            }
            Assert.Equal((0x1300, 2, 0x54, 0x8C10), (notification.EventId, notification.ParamA, notification.ParamB, notification.ParamC));

            // A write to 0x2021 subindex 1 also produces a notification, with EventId 1. SpinUntil
            // waits up to 2 s for it, and TryDequeue then asserts that it arrived.
            node.SdoWrite(0x2021, 1, new byte[] { 1, 0, 2, 0, 3, 0, 4, 0 });
            SpinWait.SpinUntil(() => !node.NotificationEvents.IsEmpty, 2000);
            Assert.True(node.NotificationEvents.TryDequeue(out notification));
            Assert.Equal(1, notification.EventId);
        }

        [Fact]
        public void ConnectingWhereNothingListensFails()
        {
            // Binding and then stopping a listener yields a port where nothing listens.
            var closed = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            var lonely = new GartaroNode(new ConnectionTcp(IPAddress.Loopback, port));
            Assert.Throws<ConnectionException>(() => lonely.Connect());
            Assert.False(lonely.Connected());
            Assert.Throws<ConnectionException>(() => NodeManager.CreateGartaroNodeTcp(IPAddress.Loopback, port, 1000, 1));
        }

        [Fact]
        public void ARequestToANodeThatNeverAnswersTimesOut()
        {
            // The listener accepts the connection but never reads or replies, so Connect succeeds
            // and the request gets no answer. The read runs on a task so Wait(5000) fails the test
            // instead of hanging the run; finally stops the listener even when an assertion fails.
            var silent = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var mute = new GartaroNode(new ConnectionTcp(IPAddress.Loopback, ((IPEndPoint)silent.LocalEndpoint).Port)) { ResponseTimeout = 200 };
                mute.Connect();
                var read = System.Threading.Tasks.Task.Run(() => Assert.Throws<ResponseTimeoutException>(() => mute.SdoReadBytes(0x1000, 0)));
                Assert.True(read.Wait(5000), "the request waits for ever");
                mute.Disconnect(true);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
