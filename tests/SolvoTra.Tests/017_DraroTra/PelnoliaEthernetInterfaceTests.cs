/*
 * Runs the Pelnolia Ethernet driver against a DeviceServer that starts on a port the OS picks. Its
 * configuration text has the form "address:port:slot", here slot 1. xUnit builds a new class
 * instance for each test, so every test gets its own server and a freshly connected driver, and
 * Dispose disconnects and stops them; changes to ports or parameters do not carry over. The
 * private helpers assert that the driver service succeeded and return only the data or device
 * error code, keeping service failures apart from device errors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DraroTra;
using PortMode = SolvoTra.ControlTool.SDK.Enumerations.PortMode;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Classes;
using DeviceServer = GartaroDevice.DeviceServer;
using Xunit;

namespace SolvoTra.Tests.Pelnolia
{
    /// <summary>
    /// The Pelnolia Ethernet driver against the stand-in node (stubs/GartaroDevice) started on a free port,
    /// connected to its IO-Link master in slot 1
    /// </summary>
    public class PelnoliaEthernetInterfaceTests : IDisposable
    {
        private readonly DeviceServer device = DeviceServer.CreateDefault();
        private readonly PelnoliaEthernetInterface driver = new PelnoliaEthernetInterface();
        private readonly MasterIdentification_t master;

        public PelnoliaEthernetInterfaceTests()
        {
            // Port 0 lets the OS choose a free port; device.Port gives the chosen one for the
            // connection text.
            device.Start(0);
            driver.ConnectionConfiguration = Settings($"127.0.0.1:{device.Port}:1");
            // Connect fills the master identification that
            // ConnectsIdentifiesTheMasterAndReconnects checks.
            Assert.Equal(Result_t.SuccessResult, driver.Connect(out master));
        }

        public void Dispose()
        {
            driver.Disconnect();
            device.Stop();
        }

        /// <summary>
        /// Also used by ConfigurationJobTests. Deserialize throws FormatException on text without
        /// three parts.
        /// </summary>
        internal static PelnoliaEthernetConnectionConfiguration Settings(string text)
        {
            var settings = new PelnoliaEthernetConnectionConfiguration();
            settings.Deserialize(text);
            return settings;
        }

        private PortStatus_t Status(byte port, out List<Event_t> events)
        {
            Assert.Equal(Result_t.SuccessResult, driver.GetPortStatus(port, out PortStatus_t status, out events));
            return status;
        }

        /// <summary>
        /// The driver call must succeed; the returned code is the device's answer, with 0 meaning
        /// the write was accepted.
        /// </summary>
        private ushort Write(byte port, ushort index, byte subindex, params byte[] data)
        {
            Assert.Equal(Result_t.SuccessResult, driver.WriteParameter(port, index, subindex, data, out ushort errorCode));
            return errorCode;
        }

        /// <summary>
        /// A refused read still returns SuccessResult from the driver, so callers pass the device
        /// error they expect.
        /// </summary>
        private byte[] Read(byte port, ushort index, byte subindex, ushort expectedError = 0)
        {
            Assert.Equal(Result_t.SuccessResult, driver.ReadParameter(port, index, subindex, out byte[] data, out ushort errorCode));
            Assert.Equal(expectedError, errorCode);
            return data;
        }

        [Fact]
        public void ConnectsIdentifiesTheMasterAndReconnects()
        {
            Assert.True(driver.IsConnected);
            Assert.Equal((0x05A1, 0x00042110u, (byte)4, MasterType.AccordingToV113, true),
                (master.VendorId, master.MasterId, master.NumberOfPorts, master.MasterType, master.PortPowerOnOff));
            // Ports 1 to 3 are class A with power switching and port 4 is class B, which decides
            // the Pin2 check in PortConfigurationIsWrittenAndReadBack.
            Assert.Equal(new[] { PortType.ClassAWithPowerOnOff, PortType.ClassAWithPowerOnOff, PortType.ClassAWithPowerOnOff, PortType.ClassB },
                master.PortCapabilities.Select(p => p.PortType));
            Assert.Equal(new[] { "04211IO04", "1.0.0", "10000002", "1.0.0" }, master.AdditionalProperties.Select(p => p.Value));

            // The same driver instance must connect again after Disconnect, and port 1 is back in
            // Operate.
            driver.Disconnect();
            Assert.False(driver.IsConnected);
            Assert.Equal(Result_t.SuccessResult, driver.Connect(out _));
            Assert.Equal(StatusInfo.Operate, Status(1, out _).PortStatus);
        }

        [Fact]
        public void ConnectRefusesAMissingSlotAndAnUnreachableNode()
        {
            // The node has no master in slot 2, so Connect fails even though the node is
            // reachable.
            var other = new PelnoliaEthernetInterface { ConnectionConfiguration = Settings($"127.0.0.1:{device.Port}:2") };
            Assert.Equal(ServiceResult.Failed, other.Connect(out _).ServiceResult);

            // Starting and stopping a listener yields a loopback port that nothing listens on;
            // Connect there fails and leaves the identification null.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            other.ConnectionConfiguration = Settings($"127.0.0.1:{closedPort}:1");
            Assert.Equal(ServiceResult.Failed, other.Connect(out MasterIdentification_t none).ServiceResult);
            Assert.Null(none);
        }

        [Fact]
        public void PortConfigurationIsWrittenAndReadBack()
        {
            var configuration = new PortConfiguration_t
            {
                PortMode = PortMode.IoLinkManual,
                ValidationAndBackup = ValidationAndBackupMode.TypeCompatibleDeviceV11,
                Pin2Configuration = Pin2Configuration.DigitalInput,
                CycleTime = 4000,
                VendorId = 888,
                DeviceId = 0x0A0001
            };
            Assert.Equal(Result_t.SuccessResult, driver.SetPortConfiguration(1, configuration));
            Assert.Equal(Result_t.SuccessResult, driver.GetPortConfiguration(1, out PortConfiguration_t read));
            Assert.Equal((PortMode.IoLinkManual, ValidationAndBackupMode.TypeCompatibleDeviceV11, Pin2Configuration.DigitalInput, 4000u, (ushort)888, 0x0A0001u),
                (read.PortMode, read.ValidationAndBackup, read.Pin2Configuration, read.CycleTime, read.VendorId, read.DeviceId));
            // The port status reports the configured 4000, in place of the 2000 seen without a
            // configuration.
            Assert.Equal(4000u, Status(1, out _).MasterCycleTime);

            configuration.Pin2Configuration = Pin2Configuration.PortPower2;
            // PortPower2 on Pin 2 is refused on class A port 1 and accepted on class B port 4.
            Assert.Equal(ServiceResult.GeneralError, driver.SetPortConfiguration(1, configuration).ServiceResult);   // class A port
            Assert.Equal(Result_t.SuccessResult, driver.SetPortConfiguration(4, configuration));
        }

        [Fact]
        public void PortStatusShowsTheDeviceAndThePortEvents()
        {
            PortStatus_t status = Status(1, out List<Event_t> events);
            // Port 1 holds a device with vendor 888, 3 bytes of process input and 1 byte of
            // output.
            Assert.Equal((StatusInfo.Operate, IOLinkRevision.V11, TransmissionRate.COM2, 2000u, (byte)3, (byte)1, (ushort)888, 0x0A0001u),
                (status.PortStatus, status.Revision, status.Bitrate, status.MasterCycleTime, status.ProcessDataInputLength,
                 status.ProcessDataOutputLength, status.VendorId, status.DeviceId));
            Assert.Empty(events);

            // Port 4 has no device; the status call returns exactly one master event, marked as
            // appearing and as an error.
            Assert.Equal(StatusInfo.NoDevice, Status(4, out events).PortStatus);
            Event_t noDevice = events.Single();
            Assert.Equal(((ushort)0x1800, EventMode.Appears, EventType.Error, EventSource.Master), (noDevice.Code, noDevice.Mode, noDevice.Type, noDevice.Source));

            // The device on port 1 has vendor 888, so validation against vendor 999 turns the port
            // status to PortDiagnosis with one master event.
            var wrongVendor = new PortConfiguration_t { PortMode = PortMode.IoLinkManual, ValidationAndBackup = ValidationAndBackupMode.TypeCompatibleDeviceV11, VendorId = 999, DeviceId = 0x0A0001 };
            Assert.Equal(Result_t.SuccessResult, driver.SetPortConfiguration(1, wrongVendor));
            Assert.Equal(StatusInfo.PortDiagnosis, Status(1, out events).PortStatus);
            Assert.Equal(((ushort)0x1802, EventSource.Master), (events.Single().Code, events.Single().Source));
        }

        [Fact]
        public void ProcessDataAndCq()
        {
            // The third argument marks the output valid, which is reflected in output.IsValid.
            Assert.Equal(Result_t.SuccessResult, driver.SetProcessDataOutput(1, new byte[] { 0x5A }, true));
            Assert.Equal(Result_t.SuccessResult, driver.GetProcessData(1, out ProcessDataInput_t input, out ProcessData_t output));
            // The device's 3-byte input shows the written output byte in its first byte.
            Assert.Equal(new byte[] { 0x5A, 0, 0 }, input.Data);
            Assert.Equal(new byte[] { 0x5A }, output.Data);
            Assert.Equal((true, (byte)0xA0, true), (input.IsValid, input.PortQualifierInformation, output.IsValid));

            // Port 2 is switched to digital output first; the CQ value then reads back as true on
            // both the output and the input.
            Assert.Equal(Result_t.SuccessResult, driver.SetPortConfiguration(2, new PortConfiguration_t { PortMode = PortMode.DigitalOutput }));
            Assert.Equal(Result_t.SuccessResult, driver.SetCQOutput(2, true));
            Assert.Equal(Result_t.SuccessResult, driver.GetCQOutput(2, out bool cqOut));
            Assert.Equal(Result_t.SuccessResult, driver.GetCQInput(2, out bool cqIn));
            Assert.True(cqOut && cqIn);
            Assert.Equal(StatusInfo.DigitalOutput, Status(2, out _).PortStatus);
        }

        [Fact]
        public void IsduWritesAndReadsParameters()
        {
            Assert.Equal(0, Write(1, 0x40, 0, 0x01, 0xF4));
            Assert.Equal(new byte[] { 0x01, 0xF4 }, Read(1, 0x40, 0));
            driver.GetProcessData(1, out ProcessDataInput_t input, out _);
            // The value written to index 0x40 appears in bytes 1 and 2 of port 1's process input.
            Assert.Equal(new byte[] { 0, 0x01, 0xF4 }, input.Data);

            Assert.Equal(0, Write(1, 0x41, 2, 1));
            // Writing subindex 2 changes the second byte of the record read whole through subindex
            // 0.
            Assert.Equal(new byte[] { 0, 1 }, Read(1, 0x41, 0));
            Assert.Equal("Acme IO Hub 8", System.Text.Encoding.UTF8.GetString(Read(1, 0x12, 0)));

            var memo = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray();   // large SMI both ways (blobs 0x4000, 0x4001)
            Assert.Equal(0, Write(1, 0x42, 0, memo));
            Assert.Equal(memo, Read(1, 0x42, 0));
        }

        [Fact]
        public void IsduErrorsComeBackAsTheirErrorType()
        {
            // Index 0x99 is unknown to the device: the driver call succeeds and returns the device
            // error 0x8011.
            Read(1, 0x99, 0, 0x8011);

            // Without a device on port 4 the driver call itself fails, and the error code comes
            // back as 0x1000.
            Assert.Equal(ServiceResult.GeneralError, driver.ReadParameter(4, 0x10, 0, out _, out ushort errorCode).ServiceResult);   // no device
            Assert.Equal(0x1000, errorCode);
        }

        [Fact]
        public void IsduHandlerWritesReadsAndGivesTheDevicesErrorAsIsduResponse()
        {
            // The handler serializes requests on port 1 through the mutex it is given; 0x0258
            // written here reads back unchanged.
            var isdu = new IsduHandler_t(1, driver, new Mutex());
            Assert.True(isdu.IssueRequest(RequestFactory.CreateWriteRequest(0x40, new byte[] { 0x02, 0x58 })).IsSuccess);
            IIsduResponse read = isdu.IssueRequest(RequestFactory.CreateReadRequest(0x40));
            Assert.True(read.IsSuccess);
            Assert.Equal(new byte[] { 0x02, 0x58 }, read.Data);

            IIsduResponse refused = isdu.IssueRequest(RequestFactory.CreateWriteRequest(0x40, new byte[] { 0x03, 0xE9 }));   // 1001 > 1000
            // A refused write still counts as finished, carries error 0x80 with additional code
            // 0x30 and the text Helper gives for them, and leaves the earlier 0x0258 in place.
            Assert.True(refused.IsRequestFinished);
            Assert.False(refused.IsSuccess);
            Assert.Equal(((byte)0x80, (byte)0x30, Helper.GetErrorDescription(0x80, 0x30)), (refused.ErrorCode, refused.AdditionalErrorCode, refused.ErrorMessage));
            Assert.Equal(new byte[] { 0x02, 0x58 }, isdu.IssueRequest(RequestFactory.CreateReadRequest(0x40)).Data);
        }

        [Fact]
        public void PortPowerSwitchesThePortOffAndOn()
        {
            Assert.Equal(Result_t.SuccessResult, driver.SetPowerMode(1, false));
            // Switching power off shows as PortPowerOff, and switching it on returns port 1 to
            // Operate.
            Assert.Equal(StatusInfo.PortPowerOff, Status(1, out _).PortStatus);
            Assert.Equal(Result_t.SuccessResult, driver.SetPowerMode(1, true));
            Assert.Equal(StatusInfo.Operate, Status(1, out _).PortStatus);
        }

        [Fact]
        public void PqiToggleIntervalPortMappingAndMasterParameterCommands()
        {
            Assert.Equal(Result_t.SuccessResult, driver.DisablePQI());
            // The results of EnablePQI and IsPQIEnabled are not checked; only the reported flag
            // is.
            driver.IsPQIEnabled(out bool enabled);
            Assert.False(enabled);
            driver.EnablePQI();
            driver.IsPQIEnabled(out enabled);
            Assert.True(enabled);

            Assert.Equal(Result_t.SuccessResult, driver.SetToggleBitInterval(250));
            Assert.Equal(Result_t.SuccessResult, driver.GetToggleBitInterval(out uint interval));
            Assert.Equal(250u, interval);

            // The arguments are port, input offset, input length, output offset and output length,
            // in the order GetPortMapping returns them.
            Assert.Equal(Result_t.SuccessResult, driver.SetPortMapping(2, 16, 4, 16, 2));
            Assert.Equal(Result_t.SuccessResult, driver.GetPortMapping(2, out byte offsetIn, out byte lengthIn, out byte offsetOut, out byte lengthOut));
            Assert.Equal((16, 4, 16, 2), (offsetIn, lengthIn, offsetOut, lengthOut));

            Assert.Equal(Result_t.SuccessResult, driver.MasterParameterCmd(1));   // start
            // Command 4 is refused by the master with GeneralError.
            Assert.Equal(ServiceResult.GeneralError, driver.MasterParameterCmd(4).ServiceResult);
        }

        [Fact]
        public void ModeSwitchLocateAndDiagnosisEntries()
        {
            Assert.Equal(Result_t.SuccessResult, driver.GetSupportedModes(out List<OperateMode_t> modes));
            // The master reports exactly one supported mode, used here as the commissioning mode.
            byte commissioning = modes.Single().Mode;
            Assert.Equal(Result_t.SuccessResult, driver.SetMode(commissioning));
            driver.CheckMode(commissioning, out bool active);
            Assert.True(active);
            Assert.Equal(Result_t.SuccessResult, driver.ClearMode(commissioning));
            driver.CheckMode(commissioning, out active);
            Assert.False(active);

            Assert.Equal(Result_t.SuccessResult, driver.Locate(5));
            Assert.Equal(Result_t.SuccessResult, driver.GetDiagEntries(out List<DiagEntry_t> entries));
            // The last expected entry carries ParamA 5, the value passed to Locate.
            Assert.Equal(new[] { (0x0001, 0), (0x0010, 0x20), (0x0011, 0x20), (0x0020, 5) }, entries.Select(e => ((int)e.EventId, (int)e.ParamA)));
        }

        [Fact]
        public void DeviceEventReachesEventOccurred()
        {
            // A blocking collection takes events from whatever thread raises EventOccurred so the
            // test can wait for them.
            var received = new BlockingCollection<(ushort, Event_t)>();
            driver.EventOccurred += (port, e) => received.Add((port, e));
            Assert.Equal(0, Write(1, 0x0002, 0, 0x05));   // ParamDownloadStore: the device asks for a data storage upload

            (ushort, Event_t) occurred = default;
            // Events with other codes are skipped. If none arrives within 5 seconds, TryTake
            // leaves occurred at its default and the assertion below fails.
            while (received.TryTake(out occurred, 5000) && occurred.Item2.Code != 0xFF91)
            {
            }
            Event_t evt = occurred.Item2;
            Assert.Equal(((ushort)1, (ushort)0xFF91, EventMode.SingleShot, EventType.Notification, EventSource.Device, EventInstance.Application),
                (occurred.Item1, evt.Code, evt.Mode, evt.Type, evt.Source, evt.Instance));
        }

        [Fact]
        public void StoppedNodeRaisesCommunicationLost()
        {
            var lost = new ManualResetEventSlim();
            driver.CommunicationLost += () => lost.Set();
            // Stopping the node under a connected driver makes the next call fail;
            // CommunicationLost must follow within 15 seconds and leave the driver disconnected.
            device.Stop();

            Assert.NotEqual(Result_t.SuccessResult, driver.GetPortStatus(1, out _, out _));
            Assert.True(lost.Wait(15000));
            Assert.False(driver.IsConnected);
        }
    }

    public class PelnoliaEthernetConnectionConfigurationTests
    {
        [Fact]
        public void SettingsAreParsedAndValidated()
        {
            var settings = new PelnoliaEthernetConnectionConfiguration();
            // Serialize gives back the same text, with the port and slot taken from its second and
            // third parts.
            settings.Deserialize("127.0.0.1:16717:1");
            Assert.True(settings.Validate(out _));
            Assert.Equal(("127.0.0.1:16717:1", (ushort)16717, (byte)1), (settings.Serialize(), settings.GetIpPort(), settings.GetSlot()));

            // Slot 65, octet 300 and a non-numeric port all deserialize without error; only
            // Validate refuses them, with "not valid" in the message.
            foreach (var bad in new[] { "127.0.0.1:16717:65", "127.0.0.300:16717:1", "127.0.0.1:x:1" })
            {
                settings.Deserialize(bad);
                Assert.False(settings.Validate(out string message), bad);
                Assert.Contains("not valid", message);
            }
            // Text with only two parts fails already in Deserialize.
            Assert.Throws<FormatException>(() => settings.Deserialize("127.0.0.1:16717"));
        }
    }
}
