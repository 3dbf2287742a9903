/*
 * Adapts an IO-Link master reached over TCP to the SDK's master-communication interface, so that
 * each service call becomes either a direct call on a CydaLor GartaroNode or an SMI request queued
 * on a worker SmiThread. Connect must succeed first: it creates the node, checks its order code
 * and boot state, and then starts the SMI thread and enables notifications. Most port services
 * build an SmiMessage, hand it to DoRequest, wait for the job's response and switch on its runtime
 * type. A matching type gives success, and any other type goes through HandleJobError. Mode,
 * locate, reset, firmware and diagnosis-buffer services talk to the node directly instead.
 * CommLost and Disconnect stop the SMI thread before the node is released.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using DraroTra.Interfaces;
using SolvoTra.ControlTool.SDK;
using CydaLor;
using CydaLor.Connection;
using CydaLor.Frame;

namespace DraroTra
{
    /// <summary>
    /// Holds one node connection and one SMI worker per instance. The connection configuration must
    /// be set before Connect. Every SMI request carries the fixed client id 1.
    /// </summary>
    public class PelnoliaEthernetInterface : IGartaroCommunication, IEventInterface
    {
        /// <summary>
        /// Default wait in milliseconds used by DoRequest for the short SMI services that do not
        /// pass their own timeout.
        /// </summary>
        public const int DEFAULT_JOB_TIMEOUT = 1000;
        /// <summary>
        /// Longer wait in milliseconds, passed only by ReadParameter and WriteParameter for
        /// on-request data jobs.
        /// </summary>
        public const int ONREQUEST_JOB_TIMEOUT = 20000;
        // Beispiel für Trace initialisieren: um Logs für alle Projektbestandteile einheitlich zu lösen, Aufruf von InitTrace in einer unserer Core-Klassen
        static bool TraceInitialized =false;
        /// <summary>
        /// Starts as a fresh default instance, so the getter and Connect always have an object to
        /// read even if no configuration was ever assigned.
        /// </summary>
        private PelnoliaEthernetConnectionConfiguration m_connectionConfiguration = new PelnoliaEthernetConnectionConfiguration();
        /// <summary>
        /// Set once in the constructor and copied into every SmiMessage built below; the ClientId
        /// setter cannot change it.
        /// </summary>
        private readonly byte m_clientId;
        /// <summary>
        /// Created once per instance and reused across connections. Connect starts it, and
        /// Disconnect, CommLost and the failing-identification path in Connect terminate it.
        /// </summary>
        private readonly SmiThread m_smiHandler;
        /// <summary>
        /// Stays null until Connect succeeds in creating a node. Apart from IsConnected, the
        /// members that use it directly do not check for null, so they expect Connect to have run.
        /// </summary>
        GartaroNode m_IolinkMasterNode = null;

        public PelnoliaEthernetInterface()
        {
            // Runs before the first Trace call below so the creation message reaches the file
            // listener; later instances return early from InitTrace.
            InitTrace();
            Trace.WriteLine($"Create {this}");
            m_clientId = (byte)1;
            // Passes this instance to the worker, which can then reach back into the public
            // callbacks of this class.
            m_smiHandler = new SmiThread(this);
        }

        /// <summary>
        /// Initialisiert den Tracekanal, so daß die Klasse ohne weitere Voraussetzung direkt genutzt werden kann.
        /// Sollten mehrere Klassen in diesem Projekt Trace verwenden, so sind diese in einer der Klassen zu initialisieren und dann von deren Kontruktor aus oder von einer nachfolgenden Instanzenerzeugung aus InitTrace aufzurufen.
        /// </summary>
        public static void InitTrace()
        {
            // The static flag makes the listener setup happen once per process, so creating
            // several instances does not add duplicate file listeners.
            if (TraceInitialized) return;
            // The log lives in the user's temp folder under a fixed name, so every instance in the
            // process writes to the same file.
            string logPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DraroTra.trace.log");
            try
            {
                // Opening with FileMode.Truncate empties an existing log at start-up. It throws if
                // the file does not exist yet or is locked, and the catch below ignores that,
                // after which the listener creates or appends to the file.
                System.IO.File.Open(logPath, System.IO.FileMode.Truncate).Close();
            }
            catch (Exception)
            {
                // Log file büsy
            }
            System.Diagnostics.TextWriterTraceListener w = new System.Diagnostics.TextWriterTraceListener(logPath, "DraroTra");
            System.Diagnostics.Trace.Listeners.Add(w);
            // Removing the "Default" listener leaves the file listener as the only one added here,
            // so trace output goes to the file rather than to the debugger channel.
            System.Diagnostics.Trace.Listeners.Remove("Default");
            // AutoFlush writes each line immediately, so the log is complete even if the process
            // ends abruptly.
            System.Diagnostics.Trace.AutoFlush = true;
            System.Diagnostics.Trace.WriteLine("Trace initialized");
            TraceInitialized = true;
        }

        public bool IsConnected
        {
            get
            {
                // Checks null first so the property can be read safely before Connect. All three
                // conditions must hold: the node exists, the node reports connected, and its
                // client connection reports connected.
                return m_IolinkMasterNode!=null && m_IolinkMasterNode.Connected() && m_IolinkMasterNode.ClientConnection.Connected();
            }
        }

        public byte ClientId
        {
            set
            {
                throw new NotImplementedException("set ClientId");
            }

            get
            {
                return m_clientId;
            }
        }

        public IConnectionConfiguration ConnectionConfiguration
        {
            get
            {
                // The hash code is logged in hex, which lets the trace tell apart different
                // configuration instances that print alike.
                Trace.WriteLine($"ConnectionConfiguration.get: connectionConfiguration {m_connectionConfiguration} {m_connectionConfiguration?.GetHashCode():X8}");
                return m_connectionConfiguration;
            }
            set
            {
                // Only the Pelnolia Ethernet configuration type is accepted. A null value or any
                // other implementation fails the pattern test and leaves the previous
                // configuration in place.
                if (value is PelnoliaEthernetConnectionConfiguration connectionConfiguration)
                {
                    Trace.WriteLine($"ConnectionConfiguration.set: connectionConfiguration {m_connectionConfiguration} {connectionConfiguration.IpAddress}");
                    m_connectionConfiguration = connectionConfiguration;
                }
                else
                {
                    // This goes through Log rather than only Trace, so subscribers to LogMessage
                    // also see the rejected assignment as an error.
                    Log($"Set ConnectionConfiguration failed, unknown type", MessageType.Error);
                }
            }
        }

        public string Name
        {
            get { throw new NotImplementedException("reference Name"); }
        }

        /// <summary>
        /// The numeric values run from Normal = 0 to Commissioning = 6, in declaration order.
        /// SetMode, ClearMode and CheckMode cast their byte argument straight to this enum, so the
        /// byte values must follow this order.
        /// </summary>
        private enum GartaroMode
        {
            Normal,
            Testing,
            FirmwareUpdate,
            Calibration,
            Diagnosis,
            Debug,
            Commissioning,
        }

        public event OnEventOccured EventOccurred;
        public event OnCommunicationLost CommunicationLost;
        public event OnLogRequired LogMessage;
        /// <summary>
        /// Writes to the trace file first and then raises LogMessage, if anyone subscribed. The
        /// severity defaults to Error when the caller gives none.
        /// </summary>
        public void Log(string msg, MessageType msgType = MessageType.Error)
        {
            Trace.WriteLine(msg);
            LogMessage?.Invoke(new LogItem_t(msgType, msg));
        }
        /// <summary>
        /// Reads the address, port and slot again only for the warning text. It then stops the SMI
        /// worker, disconnects the node, and only after that raises CommunicationLost, so handlers
        /// see an already torn-down connection.
        /// </summary>
        public void CommLost()
        {
            IPAddress ipAddr = m_connectionConfiguration.GetIpAddress();
            ushort ipPort = m_connectionConfiguration.GetIpPort();
            byte slot = m_connectionConfiguration.GetSlot();
            Log($"Communication lost {ipAddr} {ipPort} {slot}", MessageType.Warning);
            m_smiHandler.Terminate();
            NodeManager.Disconnect(m_IolinkMasterNode);

            CommunicationLost?.Invoke();
        }

        /// <summary>
        /// Logs each event as a notification, showing the code in hex, and then forwards the same
        /// port and event to EventOccurred subscribers unchanged.
        /// </summary>
        public void EventOccured(byte port, Event_t evt)
        {
            Log($"Event occured on port {port} code 0x{evt.Code:X} {evt.Mode}", MessageType.Notification);
            EventOccurred?.Invoke(port, evt);
        }

        /// <summary>
        /// Returns false unless the order-code read succeeds and matches. An SDO error or an
        /// invalid node is traced and also counts as false; other exceptions are not caught here.
        /// </summary>
        private bool IsIoLinkMaster()
        {
            bool isIoLinkMaster = false;
            try
            {
                string orderCode = m_IolinkMasterNode.SdoReadString(0x2018, 3);
                Trace.WriteLine("Ordercode of node: " + orderCode);
                // Regex.Match searches anywhere in the string. The pattern needs "042", any one
                // character, a digit, "IO" and two digits, so "x042Z7IO45y" matches while
                // "042Z7IO4" does not.
                isIoLinkMaster = Regex.Match(orderCode, @"042.\dIO\d\d").Success;
            }
            catch (SdoErrorException e)
            {
                Trace.WriteLine($"isIoLinkMaster SDO error: 0x{(UInt32)e.ErrorCode:x8}");
            }
            catch (InvalidNodeException e)
            {
                Trace.WriteLine("isIoLinkMaster " + e.Message);
            }
            return isIoLinkMaster;
        }

        /// <summary>
        /// Starts from true, so the master counts as being in boot mode unless the read below
        /// completes. Any SDO error or invalid-node exception therefore reports boot mode.
        /// </summary>
        private bool IsIoLinkMasterInBootmode()
        {
            bool bootMode = true;
            try
            {
                m_IolinkMasterNode.SdoReadByte(0x4002, 0); // NumberOfIOLinkPorts is not supported in boot mode
                bootMode = false;
            }
            catch (SdoErrorException e)
            {
                Trace.WriteLine($"isIoLinkMaster SDO error: 0x{(UInt32)e.ErrorCode:x8}");
            }
            catch (InvalidNodeException e)
            {
                Trace.WriteLine($"isIoLinkMaster {e.Message}");
            }
            return bootMode;
        }

        /// <summary>
        /// masterIdentification is null on every failure path and also on the boot-mode success
        /// path. Only a full normal-mode connect fills it from GetMasterIdentification.
        /// </summary>
        public Result_t Connect(out MasterIdentification_t masterIdentification)
        {
            IPAddress ipAddr = m_connectionConfiguration.GetIpAddress();
            ushort ipPort = m_connectionConfiguration.GetIpPort();
            byte slot = m_connectionConfiguration.GetSlot();
            Trace.WriteLine($"Connect to {ipAddr} {ipPort} {slot}");
            masterIdentification = null;

            try
            {
                // acquire connected IO-Link Master 
                // IO-Link Master must be configured and connected with CANopen
                Trace.WriteLine($"Connect NodeManager.CreateGartaroNodeTcp {ipAddr} {ipPort} {slot}");
                // Replaces any earlier node reference. The slot from the configuration selects the
                // module behind the TCP endpoint.
                m_IolinkMasterNode = NodeManager.CreateGartaroNodeTcp(ipAddr, (int)ipPort, 5000, slot);
            }
            catch (ConnectionException)
            {
                Log($"Failed to connect to {ipAddr} {ipPort} {slot}");
                // A connection failure is logged and returned as Failed with a readable message,
                // rather than thrown to the caller.
                return new Result_t(ServiceResult.Failed, $"The device {ipAddr} is not reachable");
            }
            catch (InvalidNodeException e)
            {
                Trace.WriteLine("isIoLinkMaster " + e.Message);
                return new Result_t(ServiceResult.Failed, $"The device {ipAddr} slot {slot} is not valid");
            }
            catch(Exception ex)
            {
                Log($"Failed to connect to {ipAddr} {ipPort} {slot} {ex.Message}");
                Trace.WriteLine($"{ex.GetType()}:\n{ex.StackTrace}");
                // For unexpected exceptions the caller receives only the exception type name; the
                // message and stack trace go to the log and the trace.
                return new Result_t(ServiceResult.Failed, $"{ex.GetType()}");
            }

            // Check is module is an IOLink-Master
            Trace.WriteLine($"Check if a IOLink-Master {ipAddr} {ipPort} {slot}");
            if (!IsIoLinkMaster())
            {
                Trace.WriteLine($"Module is not aa IOLink-Master {ipAddr} {ipPort} {slot}");
                // The node was created but is the wrong module type, so it is released before
                // returning and the next Connect starts clean.
                NodeManager.Disconnect(m_IolinkMasterNode);
                return new Result_t(ServiceResult.Failed, $"Device {ipAddr} slot {slot} is not an IOLink master");
            }

            if (IsIoLinkMasterInBootmode())
            {
                Trace.WriteLine($"IOLink-Master is in boot mode {ipAddr} {ipPort} {slot}");
                // Boot mode returns success without starting the SMI worker or enabling
                // notifications. SMI services called afterwards will therefore wait out their
                // timeout, and masterIdentification stays null.
                return Result_t.SuccessResult;
            }

            Trace.WriteLine($"IOLink-Master is in normal mode {ipAddr} {ipPort} {slot}");
            Log($"Connected to {m_IolinkMasterNode.Id.Id()}", MessageType.Notification);
            // The worker must be running before GetMasterIdentification below, because that call
            // queues an SMI job and waits for the worker to answer it.
            m_smiHandler.Start(m_IolinkMasterNode);
            m_IolinkMasterNode.EnableNoficationHandling();
            // A null result means the identification job timed out or returned an unexpected
            // response, which is treated as a failed connection.
            masterIdentification = GetMasterIdentification();
            if (masterIdentification == null)
            {
                Log("Connect failed, no master connection ", MessageType.Error);
                // Teardown follows the same order as Disconnect: stop the worker first, then
                // release the node.
                m_smiHandler.Terminate();
                NodeManager.Disconnect(m_IolinkMasterNode);
                return new Result_t(ServiceResult.Failed, "no master connection");
            }

            return Result_t.SuccessResult;
        }

        public Result_t Disconnect()
        {
            // Reads the node id for logging, which requires a node created by an earlier Connect.
            Trace.WriteLine($"Disconnect {m_IolinkMasterNode.Id.Id()}");
            Thread.Sleep(250);
            // The worker is terminated before the node is disconnected, the same order used in
            // CommLost.
            m_smiHandler.Terminate();
            NodeManager.Disconnect(m_IolinkMasterNode);
            // The node id is read again after disconnecting, only for the notification text.
            Log($"Disconnected to {m_IolinkMasterNode.Id.Id()}", MessageType.Notification);
            return Result_t.SuccessResult;
        }

        /// <summary>
        /// Each request is wrapped in its own SmiJob and queued on the worker. The caller thread
        /// blocks until the worker marks the job done or the timeout elapses. true means
        /// job.Response holds whatever the worker received, and false means nothing usable arrived
        /// in time.
        /// </summary>
        private bool DoRequest(SmiMessage request, out SmiJob job, int jobTimeout = DEFAULT_JOB_TIMEOUT)
        {
            job = new SmiJob(request);
            m_smiHandler.AddJob(job);
            if (job.WaitDone(jobTimeout))
                return true;
            job.Done(); // given up: the SMI thread stops waiting for its response
            return false;
        }

        /// <summary>
        /// The port argument defaults to byte.MaxValue, which marks a request with no port and
        /// leaves the port out of the log text and the message. The result is always GeneralError.
        /// </summary>
        private Result_t HandleJobError(string prefix, SmiMessage response, out ushort errorCode, byte port = byte.MaxValue)
        {
            string errMsg = $"{prefix} failed";
            switch (response)
            {
                case SmiMessageJobError jobError:
                    if (port == byte.MaxValue)
                        LogJobError(prefix, jobError);
                    else
                    {
                        LogJobError(prefix, jobError, port);
                        errMsg = $"{errMsg} on {port}";
                    }
                    // Packs the error into one 16-bit value, high byte ErrorCode and low byte
                    // AdditionalCode. For example ErrorCode 0x80 and AdditionalCode 0x11 give 0x80
                    // * 256 + 0x11 = 0x8011.
                    errorCode = (UInt16)(jobError.ErrorCode * 256 + jobError.AdditionalCode);
                    return new Result_t(ServiceResult.GeneralError, errMsg);
                default:
                    if (port == byte.MaxValue)
                        LogUnknownResponse(prefix);
                    else
                        LogUnknownResponse(prefix, port);
                    // A response that is not a job error has no codes to pack, so a fixed value of
                    // 42 is returned together with a GeneralError whose message is null.
                    errorCode = 42;
                    return new Result_t(ServiceResult.GeneralError, null); ;
            }
        }
        /// <summary>
        /// Overload for callers that do not need the packed error code; the value is computed and
        /// then dropped.
        /// </summary>
        private Result_t HandleJobError(string prefix, SmiMessage response, byte port = byte.MaxValue)
        {
            return HandleJobError(prefix, response, out UInt16 errorCode, port);
        }

        private void LogJobError(string prefix, SmiMessageJobError jobError)
        {
            Log($"{prefix} failed {jobError.ErrorCode:X} {jobError.AdditionalCode:X}");
        }

        private void LogJobError(string prefix, SmiMessageJobError jobError, byte port)
        {
            // The port is folded into the prefix, so the logged line reads "<prefix> on port N
            // failed ...".
            LogJobError($"{prefix} on port {port}", jobError);
        }

        private void LogUnknownResponse(string prefix)
        {
            Log($"{prefix} failed, unknown response type");
        }

        private void LogUnknownResponse(string prefix, byte port)
        {
            LogUnknownResponse($"{prefix} on port {port}");
        }

        /// <summary>
        /// state stays false on every non-success path, so callers must check the result before
        /// trusting it.
        /// </summary>
        public Result_t GetCQInput(byte port, out bool state)
        {
            state = false;
            SmiMessage request = new SmiMessageVoid(m_clientId, port, SMIArgBlockID.PDIn);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePDIn pdIn:
                        // Only bit 0 of the first input byte counts. For example 0x03 gives true
                        // and 0x02 gives false, and an empty payload reads as false instead of
                        // throwing.
                        state = pdIn.Payload.Data.Length < 1 ? false : (pdIn.Payload.Data[0] & 0x01) != 0x00;
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetCQInput", job.Response, port);
                }
            }
            else
            {
                Log($"Get CQInput failed port {port} , service timeout");
                return new Result_t(ServiceResult.ServiceTimeout, null);
            }
        }

        public Result_t GetCQOutput(byte port, out bool state)
        {
            state = false;
            // Asks for the combined in/out block rather than the input block, because the current
            // output value is taken from its Outputs part.
            SmiMessage request = new SmiMessageVoid(m_clientId, port, SMIArgBlockID.PDInOut);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePDInOut pdInOut:
                        ProcessData_t output = pdInOut.Outputs;
                        // Same bit-0 rule as the input, applied to the first output byte; empty
                        // output data gives false.
                        state = output.Data.Length < 1 ? false : (output.Data[0] & 0x01) != 0x00;
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetCQOutput", job.Response, port);
                }
            }
            else
            {
                Log($"Get GetCQOutput failed port {port} , service timeout");
                return new Result_t(ServiceResult.ServiceTimeout, null);
            }
        }

        /// <summary>
        /// Returns null when the job times out or yields any response other than MasterIdent, and
        /// Connect treats that null as a failed connection. The request uses port 0, since it
        /// concerns the master itself.
        /// </summary>
        public MasterIdentification_t GetMasterIdentification()
        {
            MasterIdentification_t masterIdentification = null;
            Trace.WriteLine("GetMasterIdentification");
            SmiMessage request = new SmiMessageVoid(m_clientId, 0, SMIArgBlockID.MasterIdentification);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageMasterIdent masterIdent:
                        // The payload object is used directly and extended below with four
                        // properties, so the result carries both the SMI identification and node
                        // information.
                        masterIdentification = masterIdent.Payload;
                        NodeInfo nodeInfo = m_IolinkMasterNode.GetInfo();
                        masterIdentification.AdditionalProperties.Add(new MasterInfoProperty_t("Order code", nodeInfo.OrderCode));
                        masterIdentification.AdditionalProperties.Add(new MasterInfoProperty_t("Product version", nodeInfo.ProductVersion));
                        masterIdentification.AdditionalProperties.Add(new MasterInfoProperty_t("Serial number", nodeInfo.SerialNumber));
                        // This SDO read and GetInfo above are not inside a try, so their
                        // exceptions propagate out of GetMasterIdentification and out of Connect.
                        string firmwareVersion = m_IolinkMasterNode.SdoReadString(0x100A, 0);
                        masterIdentification.AdditionalProperties.Add(new MasterInfoProperty_t("Firmware version", firmwareVersion));
                        Trace.WriteLine($"Get master identification client ID {masterIdent.ClientId} port {masterIdent.PortNumber} {nodeInfo.OrderCode} {firmwareVersion}");
                        break;
                    default:
                        HandleJobError("GetMasterIdentification", job.Response);
                        break;
                }
            }
            return masterIdentification;
        }

        /// <summary>
        /// portConfiguration is null unless the response is a PortConfigList. The timeout path
        /// returns ServiceTimeout without logging anything.
        /// </summary>
        public Result_t GetPortConfiguration(byte port, out PortConfiguration_t portConfiguration)
        {
            portConfiguration = null;
            Trace.WriteLine($"GetPortConfiguration port {port}");
            SmiMessage request = new SmiMessageVoid(m_clientId, port, SMIArgBlockID.PortConfigList);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePortConfigList portConfigList:
                        portConfiguration = portConfigList.Payload;
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetPortConfiguration", job.Response, port);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t GetPortStatus(byte port, out PortStatus_t portStatus, out List<Event_t> diagEntries)
        {
            portStatus = null;
            // diagEntries is always a non-null list, left empty on timeout or error, so callers
            // can iterate it without a null check.
            diagEntries = new List<Event_t>();
            SmiMessage request = new SmiMessageVoid(m_clientId, (byte)port, SMIArgBlockID.PortStatusList);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePortStatusList portStatusList:
                        portStatus = portStatusList.PortStatus;
                        // The entries are copied into the new list rather than keeping the
                        // response's own collection.
                        diagEntries.AddRange(portStatusList.DiagEntries);
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetPortStatus", job.Response, port);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// Both outputs start null and stay null when the matching data block is empty. A caller
        /// can therefore tell "no data" from "zero-length data" only by a null check.
        /// </summary>
        public Result_t GetProcessData(byte port, out ProcessDataInput_t processDataInput, out ProcessData_t processDataOutput)
        {
            processDataInput = null;
            processDataOutput = null;
            SmiMessage request = new SmiMessageVoid(m_clientId, port, SMIArgBlockID.PDInOut);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePDInOut pdInOut:
                        if (pdInOut.Inputs.Data.Length > 0)
                            processDataInput = pdInOut.Inputs;
                        if (pdInOut.Outputs.Data.Length > 0)
                            processDataOutput = pdInOut.Outputs;
                        return Result_t.SuccessResult;
                    // A PDIn-only response fills just the input side and leaves processDataOutput
                    // null.
                    case SmiMessagePDIn pdIn:
                        processDataInput = pdIn.Payload;
                        return Result_t.SuccessResult;
                    case SmiMessageJobError jobError:
                        // Only the exact pair ErrorCode 0x40 with AdditionalCode 0x05 is kept out
                        // of the log. Any other pair is logged, and both cases still return
                        // GeneralError.
                        if (jobError.ErrorCode != 0x40 || jobError.AdditionalCode != 0x05)
                            // IQ communication error tends to appear when used by this adapter because of polling mechanism
                            LogJobError("GetProcessData", jobError, port);
                        return new Result_t(ServiceResult.GeneralError, null);
                    default:
                        LogUnknownResponse("GetProcessData", port);
                        return new Result_t(ServiceResult.GeneralError, null);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t GetSupportedServices(out List<Service> supportedServices)
        {
            // Builds a new fixed list of eleven services on every call. The connection is not
            // queried, so the result does not depend on the connected master.
            supportedServices = new List<Service>()
            {
                Service.Validation,
                Service.SendCmd,
                Service.ReadParameter,
                Service.ReadRAData,
                Service.WriteParameter,
                Service.SubscribeEvent,
                Service.UnsubscribeEvent,
                Service.GetCycleQualityIndicator,
                Service.GetPortStatus,
                Service.SetAutostart,
                Service.GetMasterIdentification
            };
            return Result_t.SuccessResult;
        }

        /// <summary>
        /// Uses the long on-request timeout. On success data holds the response bytes and errorCode
        /// is 0.
        /// </summary>
        public Result_t ReadParameter(byte port, UInt16 index, byte subindex, out byte[] data, out UInt16 errorCode)
        {
            data = null;
            errorCode = 0;
            Trace.WriteLine($"ReadParameter port {port} 0x{index:X4} {subindex}");
            SmiMessage request = new SmiMessageOnRequestDataRead(m_clientId, port, index, subindex);
            if (DoRequest(request, out SmiJob job, ONREQUEST_JOB_TIMEOUT))
            {
                switch (job.Response)
                {
                    case SmiMessageOnRequestData data200:
                        data = data200.Data;
                        return Result_t.SuccessResult;
                    case SmiMessageJobError jobError:
                        switch (jobError.ErrorCode)
                        {
                            // Error codes 0x80 and 0x81 are reported as success with the packed
                            // code in errorCode. For example 0x81 with AdditionalCode 0x02 gives
                            // (0x81 << 8) + 0x02 = 0x8102, so callers must check errorCode even
                            // when the result is success, and data stays null.
                            case 0x80:
                            case 0x81:
                                errorCode = (ushort)(jobError.ErrorCode << 8);
                                errorCode = (ushort)(errorCode + jobError.AdditionalCode);
                                return Result_t.SuccessResult;
                            default:
                                // Every other job error becomes GeneralError, and its code is
                                // packed by HandleJobError in the same high/low byte layout.
                                return HandleJobError("ReadParameter", job.Response, out errorCode, port);
                        }
                    default:
                        return HandleJobError("ReadParameter", job.Response, out errorCode, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t SetCQOutput(byte port, bool state)
        {
            Trace.WriteLine($"SetCQOutput port {port} {state}");
            // The output is sent as one byte, 0x01 for on and 0x00 for off, and the validity flag
            // is always true.
            byte[] bytes = new byte[] { (byte)(state ? 0x01 : 0x00) };
            SmiMessage request = new SmiMessagePDOut(m_clientId, port, bytes, true);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    // A void response is the write confirmation, and any other response counts as
                    // failure.
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetCQOutput", job.Response, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t SetPortConfiguration(byte port, AbstractPortConfiguration_t portConfiguration)
        {
            // The trace reads CycleTime from the argument, so portConfiguration must not be null.
            Trace.WriteLine($"SetPortConfiguration port {port} MasterCycleTime {portConfiguration.CycleTime}");
            SmiMessage request = new SmiMessagePortConfigList(m_clientId, port, portConfiguration);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetPortConfiguration", job.Response, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t SetPowerMode(byte port, bool powerOn)
        {
            Trace.WriteLine($"SetPowerMode port {port} {powerOn}");
            // The response is interpreted exactly as for the other write services: void means
            // done.
            SmiMessage request = new SmiMessagePortPower(m_clientId, port, powerOn);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetPowerMode", job.Response, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// The caller's bytes and validity flag go unchanged into the PDOut message.
        /// BitConverter.ToString in the trace needs data to be non-null.
        /// </summary>
        public Result_t SetProcessDataOutput(byte port, byte[] data, bool validity)
        {
            Trace.WriteLine($"SetProcessDataOutput port {port} data {BitConverter.ToString(data)} valid {validity}");
            SmiMessage request = new SmiMessagePDOut(m_clientId, port, data, validity);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetProcessDataOutput", job.Response, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// Follows the ReadParameter pattern with the long timeout, but success carries no data,
        /// only a possibly non-zero errorCode.
        /// </summary>
        public Result_t WriteParameter(byte port, UInt16 index, byte subindex, byte[] data, out UInt16 errorCode)
        {
            errorCode = 0;
            Trace.WriteLine($"WriteParameter port {port} {data} {index:X4} {subindex} {data}");
            SmiMessage request = new SmiMessageOnRequestData(m_clientId, port, index, subindex, data);
            if (DoRequest(request, out SmiJob job, ONREQUEST_JOB_TIMEOUT))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid conf:
                        return Result_t.SuccessResult;
                    case SmiMessageJobError jobError:
                        switch (jobError.ErrorCode)
                        {
                            // As in ReadParameter, 0x80 and 0x81 return success with errorCode
                            // packed as (ErrorCode << 8) + AdditionalCode.
                            case 0x80:
                            case 0x81:
                                errorCode = (ushort)(jobError.ErrorCode << 8);
                                errorCode = (ushort)(errorCode + jobError.AdditionalCode);
                                return Result_t.SuccessResult;
                            default:
                                return HandleJobError("WriteParameter", job.Response, out errorCode, port);
                        }
                    default:
                        return HandleJobError("WriteParameter", job.Response, out errorCode, port);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// All four outputs are 0 unless a PortMapping response arrives, so a zero length may also
        /// mean the call failed.
        /// </summary>
        public Result_t GetPortMapping(byte port, out byte offsetIn, out byte lengthIn, out byte offsetOut, out byte lengthOut)
        {
            offsetIn = 0;
            lengthIn = 0;
            offsetOut = 0;
            lengthOut = 0;
            Trace.WriteLine($"GetPortMapping port {port}");
            SmiMessage request = new SmiMessageVoid(m_clientId, port, SMIArgBlockID.PortMapping);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePortMapping portMapping:
                        offsetIn = portMapping.OffsetIn;
                        lengthIn = portMapping.LengthIn;
                        offsetOut = portMapping.OffsetOut;
                        lengthOut = portMapping.LengthOut;
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetPortMapping", job.Response, port);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t SetPortMapping(byte port, byte offsetIn, byte lengthIn, byte offsetOut, byte lengthOut)
        {
            Trace.WriteLine($"SetPortMapping port {port} offsetIn {offsetIn} lengthIn {lengthIn} offsetOut {offsetOut} lengthOut {lengthOut}");
            // The four byte values are passed straight into the message without any range check
            // here.
            SmiMessage request = new SmiMessagePortMapping(m_clientId, port, offsetIn, lengthIn, offsetOut, lengthOut);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetPortMapping", job.Response, port);
                }
            }
            else
                return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// Only Commissioning is advertised, with Mode 6, which is the value
        /// GartaroMode.Commissioning has and which SetMode, ClearMode and CheckMode accept.
        /// </summary>
        public Result_t GetSupportedModes(out List<OperateMode_t> modes)
        {
            modes = new List<OperateMode_t>() { new OperateMode_t() { Mode = 6, Name = "Commissioning" } };
            return Result_t.SuccessResult;
        }

        public Result_t SetMode(byte mode)
        {
            // The raw byte is cast without a range check. Normal (0) and any value above 6 fall
            // through to default and give GeneralError, so only values 1 to 6 reach the node.
            GartaroMode gartaroMode = (GartaroMode)mode;
            try
            {
                switch (gartaroMode)
                {
                    case GartaroMode.Commissioning:
                        m_IolinkMasterNode.ActivateCommissioningMode();
                        break;
                    case GartaroMode.Debug:
                        m_IolinkMasterNode.ActivateDebugMode();
                        break;
                    case GartaroMode.Diagnosis:
                        m_IolinkMasterNode.ActivateDiagnosisMode();
                        break;
                    case GartaroMode.FirmwareUpdate:
                        m_IolinkMasterNode.ActivateFwUpdateMode();
                        break;
                    case GartaroMode.Calibration:
                        m_IolinkMasterNode.ActivateCalibrationMode();
                        break;
                    case GartaroMode.Testing:
                        m_IolinkMasterNode.ActivateTestMode();
                        break;
                    default:
                        return Result_t.GeneralErrorResult;
                }
            }
            catch (SdoErrorException)
            {
                return Result_t.GeneralErrorResult;
            }
            catch (ResponseTimeoutException)
            {
                return Result_t.ServiceTimeoutResult;
            }

            return Result_t.SuccessResult;
        }

        public Result_t ClearMode(byte mode)
        {
            // Uses the same cast and value range as SetMode, calling the matching Deactivate
            // method instead.
            GartaroMode gartaroMode = (GartaroMode)mode;
            try
            {
                switch (gartaroMode)
                {
                    case GartaroMode.Commissioning:
                        m_IolinkMasterNode.DeactivateCommissioningMode();
                        break;
                    case GartaroMode.Debug:
                        m_IolinkMasterNode.DeactivateDebugMode();
                        break;
                    case GartaroMode.Diagnosis:
                        m_IolinkMasterNode.DeactivateDiagnosisMode();
                        break;
                    case GartaroMode.FirmwareUpdate:
                        m_IolinkMasterNode.DeactivateFwUpdateMode();
                        break;
                    case GartaroMode.Calibration:
                        m_IolinkMasterNode.DeactivateCalibrationMode();
                        break;
                    case GartaroMode.Testing:
                        m_IolinkMasterNode.DeactivateTestMode();
                        break;
                    default:
                        return Result_t.GeneralErrorResult;
                }
            }
            catch (SdoErrorException)
            {
                return Result_t.GeneralErrorResult;
            }
            catch (ResponseTimeoutException)
            {
                return Result_t.ServiceTimeoutResult;
            }

            return Result_t.SuccessResult;
        }

        /// <summary>
        /// enabled stays false on every failure path. The switch maps each GartaroMode to its
        /// DeviceMode, because the node's query uses that other enum.
        /// </summary>
        public Result_t CheckMode(byte mode, out bool enabled)
        {
            enabled = false;
            GartaroMode gartaroMode = (GartaroMode)mode;
            DeviceMode deviceMode;
            try
            {
                switch (gartaroMode)
                {
                    case GartaroMode.Commissioning:
                        deviceMode = DeviceMode.Commissioning;
                        break;
                    case GartaroMode.Debug:
                        deviceMode = DeviceMode.Debug;
                        break;
                    case GartaroMode.Diagnosis:
                        deviceMode = DeviceMode.Diagnosis;
                        break;
                    case GartaroMode.FirmwareUpdate:
                        deviceMode = DeviceMode.FwUpdate;
                        break;
                    case GartaroMode.Calibration:
                        deviceMode = DeviceMode.Calibrate;
                        break;
                    case GartaroMode.Testing:
                        deviceMode = DeviceMode.Testing;
                        break;
                    default:
                        return Result_t.GeneralErrorResult;
                }
                // The only node call in this method. It runs after the mapping, so an unsupported
                // mode never reaches the device.
                enabled = m_IolinkMasterNode.IsModeActivated(deviceMode);
            }
            catch (SdoErrorException)
            {
                return Result_t.GeneralErrorResult;
            }
            catch (ResponseTimeoutException)
            {
                return Result_t.ServiceTimeoutResult;
            }

            return Result_t.SuccessResult;
        }

        public Result_t IsPQIEnabled(out bool enable)
        {
            // enable starts as true and keeps that value on timeout or error, so callers must
            // check the result before using it.
            enable = true;
            SmiMessage request = new SmiMessageVoid(m_clientId, 0, SMIArgBlockID.PqiEnable);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessagePqiEnable pqiEnable:
                        enable = pqiEnable.PQIEnable;
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("IsPQIEnabled", job.Response);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        /// <summary>
        /// Shared by EnablePQI and DisablePQI. The message carries no port, so the switch applies
        /// to the master as a whole.
        /// </summary>
        private Result_t SwitchPQI(bool enable)
        {
            Trace.WriteLine($"SwitchPQI enable {enable}");
            SmiMessage request = new SmiMessagePqiEnable(m_clientId, enable);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SwitchPQI", job.Response);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t EnablePQI()
        {
            return SwitchPQI(true);
        }

        public Result_t DisablePQI()
        {
            return SwitchPQI(false);
        }

        /// <summary>
        /// The node call's own exceptions are not caught, so if it returns the result is always
        /// success.
        /// </summary>
        public Result_t Locate(ushort active)
        {
            m_IolinkMasterNode.DoLocate(active);
            return Result_t.SuccessResult;
        }

        public Result_t MasterFactoryReset()
        {
            // Like Locate, the node call runs unguarded and success is returned whenever it
            // completes.
            m_IolinkMasterNode.DoFactoryReset();
            return Result_t.SuccessResult;
        }
        /// <summary>
        /// The steps must run in order: enter update mode, pause 500 ms, send the image, leave
        /// update mode. An exception from FwUpdate skips the DeactivateFwUpdateMode step.
        /// </summary>
        public Result_t MasterFirmwareUpdate(byte[] updateImage)
        {
            try
            {
                m_IolinkMasterNode.ActivateFwUpdateMode();
                Thread.Sleep(500); // Wait a little bit before sending the firmware update
                m_IolinkMasterNode.FwUpdate(updateImage);
                m_IolinkMasterNode.DeactivateFwUpdateMode();
            }
            catch (FwUpdateNotSupportedException)
            {
                // Only the two update-specific exceptions are turned into results; anything else
                // from the node propagates to the caller.
                return Result_t.ServiceNotSupportedResult;
            }
            catch (FwUpdatFailedException)
            {
                return new Result_t(ServiceResult.GeneralError, "Firmwareupdate failed");
            }
            return Result_t.SuccessResult;
        }

        public Result_t MasterParameterCmd(byte masterParamCmd)
        {
            // Only commands 1 to 3 are accepted. For example 0 or 4 returns GeneralError at once,
            // without a request being sent.
            if (masterParamCmd < 1
                    || masterParamCmd > 3)
            {
                return new Result_t(ServiceResult.GeneralError, $"Invalid master parameter command: {masterParamCmd}");
            }
            // After the range check the byte is cast to MasterParameterCommands and sent with no
            // port.
            SmiMessage request = new SmiMasterParameterCmd(m_clientId, (MasterParameterCommands)masterParamCmd);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        // Errors for this service are logged under the prefix
                        // "ActivateMasterParameter", not under the method name.
                        return HandleJobError("ActivateMasterParameter", job.Response);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t SetToggleBitInterval(uint interval)
        {
            // The interval is logged in milliseconds and passed unchanged into the message.
            Trace.WriteLine($"SetToggleBitInterval {interval} ms");
            SmiMessage request = new SmiMessageToggleInterval(m_clientId, interval);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageVoid _:
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("SetToggleBitInterval", job.Response);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t GetToggleBitInterval(out uint interval)
        {
            // interval stays 0 unless a ToggleInterval response arrives.
            interval = 0;
            SmiMessage request = new SmiMessageVoid(m_clientId, 0, SMIArgBlockID.ToggleInterval);
            if (DoRequest(request, out SmiJob job))
            {
                switch (job.Response)
                {
                    case SmiMessageToggleInterval toggleInterval:
                        interval = toggleInterval.ToggleInterval;
                        Trace.WriteLine($"GetToggleBitInterval {interval} ms");
                        return Result_t.SuccessResult;
                    default:
                        return HandleJobError("GetToggleBitInterval", job.Response);
                }
            }
            return new Result_t(ServiceResult.ServiceTimeout, null);
        }

        public Result_t GetDiagEntries(out List<DiagEntry_t> diagEntries)
        {
            diagEntries = new List<DiagEntry_t>();
            // The buffer is read directly from the node, not through the SMI worker, and any
            // exception from that read propagates.
            m_IolinkMasterNode.GetDiagBuffer(out var diagList);
            foreach (CydaLor.DiagEntry diagEntry in diagList)
            {
                // Each CydaLor entry is copied field by field into the SDK's DiagEntry_t, keeping
                // the buffer's order.
                diagEntries.Add(new DiagEntry_t(diagEntry.Time, diagEntry.EventId, diagEntry.ParamA, diagEntry.ParamB, diagEntry.ParamC));
            }
            return Result_t.SuccessResult;
        }

        public Result_t GetIQInput(byte port, out byte[] data)
        {
            throw new NotImplementedException("GetDataStorage not implemented");
        }

        public Result_t GetIQOutput(byte port, out byte[] data)
        {
            throw new NotImplementedException("GetDataStorage not implemented");
        }

        public Result_t SetIQOutput(byte port, byte[] data)
        {
            throw new NotImplementedException("GetDataStorage not implemented");
        }

        public Result_t GetDataStorage(byte port, out DataStorageHeader_t dataStorageHeader, out byte[] data)
        {
            throw new NotImplementedException("GetDataStorage not implemented");
        }

        public Result_t SetDataStorage(byte port, DataStorageHeader_t dataStorageHeader, byte[] data)
        {
            throw new NotImplementedException("SetDataStorage not implemented");
        }

        public Result_t GetEvents(byte port, out List<Event_t> events)
        {
            throw new NotImplementedException("GetEvents not implemented");
        }

        public Result_t TransferData(byte[] send, out byte[] received)
        {
            throw new NotImplementedException("TransferData not implemented");
        }

        public Result_t TransferData(ICommand command, out IAnswer answer)
        {
            throw new NotImplementedException("TransferData not implemented");
        }

        public Result_t ReadBatch(byte port, List<Index_t> indexList, out List<ReadBatchObject_t> batchObjects)
        {
            throw new NotImplementedException("ReadBatch not implemented");
        }

        public Result_t WriteBatch(byte port, List<WriteBatchObject_t> batchObjects)
        {
            throw new NotImplementedException("WriteBatch not implemented");
        }
        public Result_t GetProcessDataInput(byte port, out ProcessDataInput_t processDataInput)
        {
            throw new NotImplementedException("GetProcessDataInput not implemented");
        }

        public Result_t GetPowerState(byte port, out bool isPowerOn)
        {
            throw new NotImplementedException("GetPowerState not implemented");
        }
    }
}
