/*
 * Adapts the master's interface to a single port: each port-bound method passes the stored port
 * number and the caller's arguments to the master and returns the master's Result_t unchanged.
 * Every call except GetMasterIdentification goes through one of three Forward overloads, picked by
 * how many out values the service returns. The lambda handed to Forward writes straight into the
 * caller's out arguments. The master and port are fixed at construction and are the only state.
 */
using System;
using System.Collections.Generic;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Enumerations;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;

namespace ControlToolHost
{
    /// <summary>
    /// The host's <see cref="IPortHandler"/> of one port: each service goes to the master's driver for this port. A service
    /// the driver does not implement (it throws <see cref="NotImplementedException"/>: data storage, IQ, batch, events, ...)
    /// is answered with <see cref="Result_t.ServiceNotSupportedResult"/>, so that the plugin can say so.
    /// </summary>
    public sealed class PortHandler_t : IPortHandler
    {
        /// <summary>
        /// Func and Action cannot declare out parameters, so these delegates let a lambda with out
        /// parameters be passed to Forward and fill the caller's outputs.
        /// </summary>
        private delegate Result_t Out<T>(out T value);
        private delegate Result_t Out<T1, T2>(out T1 value1, out T2 value2);

        /// <summary>
        /// Program builds one handler per port around the same master instance, so calls from
        /// different ports reach one shared object.
        /// </summary>
        private readonly IWiredCommunication _master;
        private readonly byte _port;

        public PortHandler_t(byte port, IWiredCommunication master)
        {
            _port = port;
            _master = master;
        }

        /// <summary>
        /// The byte port is widened, so port 3 is reported as 3 and the value never exceeds 255.
        /// </summary>
        public ushort PortNumber => _port;

        /// <summary>
        /// This call bypasses Forward, so a NotImplementedException from the master reaches the
        /// caller instead of becoming ServiceNotSupportedResult.
        /// </summary>
        public MasterIdentification_t GetMasterIdentification() => _master.GetMasterIdentification();

        /// <summary>
        /// No port is passed here: the master's own list is returned whatever this handler's port
        /// is.
        /// </summary>
        public Result_t GetSupportedServices(out List<Service> supportedServices) => Forward(out supportedServices, (out List<Service> v) => _master.GetSupportedServices(out v));

        public Result_t SetPowerMode(bool powerOn) => Forward(() => _master.SetPowerMode(_port, powerOn));

        public Result_t GetPowerState(out bool isPowerOn) => Forward(out isPowerOn, (out bool v) => _master.GetPowerState(_port, out v));

        /// <summary>
        /// Two outputs use the two-value Forward, so both are defaulted together when the service
        /// is unsupported.
        /// </summary>
        public Result_t GetPortStatus(out PortStatus_t portStatus, out List<Event_t> diagEntries) => Forward(out portStatus, out diagEntries, (out PortStatus_t v1, out List<Event_t> v2) => _master.GetPortStatus(_port, out v1, out v2));

        public Result_t GetPortConfiguration(out PortConfiguration_t portConfiguration) => Forward(out portConfiguration, (out PortConfiguration_t v) => _master.GetPortConfiguration(_port, out v));

        public Result_t SetPortConfiguration(AbstractPortConfiguration_t portConfiguration) => Forward(() => _master.SetPortConfiguration(_port, portConfiguration));

        public Result_t ReadParameter(ushort index, byte subindex, out byte[] data, out ushort errorCode) => Forward(out data, out errorCode, (out byte[] v1, out ushort v2) => _master.ReadParameter(_port, index, subindex, out v1, out v2));

        /// <summary>
        /// Only errorCode comes back, so the one-value Forward is used even though this is a write.
        /// </summary>
        public Result_t WriteParameter(ushort index, byte subindex, byte[] data, out ushort errorCode) => Forward(out errorCode, (out ushort v) => _master.WriteParameter(_port, index, subindex, data, out v));

        public Result_t GetProcessData(out ProcessDataInput_t processDataInput, out ProcessData_t processDataOutput) => Forward(out processDataInput, out processDataOutput, (out ProcessDataInput_t v1, out ProcessData_t v2) => _master.GetProcessData(_port, out v1, out v2));

        public Result_t GetProcessDataInput(out ProcessDataInput_t processDataInput) => Forward(out processDataInput, (out ProcessDataInput_t v) => _master.GetProcessDataInput(_port, out v));

        public Result_t SetProcessDataOutput(byte[] data, bool validity) => Forward(() => _master.SetProcessDataOutput(_port, data, validity));

        public Result_t GetCQInput(out bool state) => Forward(out state, (out bool v) => _master.GetCQInput(_port, out v));

        public Result_t GetCQOutput(out bool state) => Forward(out state, (out bool v) => _master.GetCQOutput(_port, out v));

        public Result_t SetCQOutput(bool state) => Forward(() => _master.SetCQOutput(_port, state));

        public Result_t GetIQInput(out byte[] data) => Forward(out data, (out byte[] v) => _master.GetIQInput(_port, out v));

        public Result_t GetIQOutput(out byte[] data) => Forward(out data, (out byte[] v) => _master.GetIQOutput(_port, out v));

        public Result_t SetIQOutput(byte[] data) => Forward(() => _master.SetIQOutput(_port, data));

        public Result_t GetDataStorage(out DataStorageHeader_t dataStorageHeader, out byte[] data) => Forward(out dataStorageHeader, out data, (out DataStorageHeader_t v1, out byte[] v2) => _master.GetDataStorage(_port, out v1, out v2));

        public Result_t SetDataStorage(DataStorageHeader_t dataStorageHeader, byte[] data) => Forward(() => _master.SetDataStorage(_port, dataStorageHeader, data));

        public Result_t ReadBatch(List<Index_t> indexList, out List<ReadBatchObject_t> batchObjects) => Forward(out batchObjects, (out List<ReadBatchObject_t> v) => _master.ReadBatch(_port, indexList, out v));

        public Result_t WriteBatch(List<WriteBatchObject_t> batchObjects) => Forward(() => _master.WriteBatch(_port, batchObjects));

        public Result_t GetEvents(out List<Event_t> events) => Forward(out events, (out List<Event_t> v) => _master.GetEvents(_port, out v));

        /// <summary>
        /// Raw data to the master (not bound to the port: the SDK's TransferData has none).
        /// </summary>
        public Result_t TransferData(byte[] send, out byte[] received) => Forward(out received, (out byte[] v) => _master.TransferData(send, out v));

        private static Result_t Forward(Func<Result_t> service)
        {
            try
            {
                // Only NotImplementedException is caught; any other exception from the master
                // propagates to the caller.
                return service();
            }
            catch (NotImplementedException)
            {
                return Result_t.ServiceNotSupportedResult;
            }
        }

        private static Result_t Forward<T>(out T value, Out<T> service)
        {
            try
            {
                // When the service returns normally it has already assigned value. The catch must
                // assign it because C# requires every out parameter to be set on every normal
                // exit.
                return service(out value);
            }
            catch (NotImplementedException)
            {
                // The default is null for arrays, lists and classes, false for bool and 0 for
                // ushort. For example, an unsupported GetCQInput yields state false with
                // ServiceNotSupportedResult, so the result must be checked before the false is
                // trusted.
                value = default;
                return Result_t.ServiceNotSupportedResult;
            }
        }

        private static Result_t Forward<T1, T2>(out T1 value1, out T2 value2, Out<T1, T2> service)
        {
            try
            {
                return service(out value1, out value2);
            }
            catch (NotImplementedException)
            {
                // Both outputs are reset, even if the service had assigned one before it threw, so
                // a partial value never escapes.
                value1 = default;
                value2 = default;
                return Result_t.ServiceNotSupportedResult;
            }
        }
    }
}
