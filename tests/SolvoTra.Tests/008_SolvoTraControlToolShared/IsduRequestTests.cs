/*
 * Checks how ISDU read and write requests are built from IODD parameters, from plain index numbers
 * and for system commands. It also checks how an ISDU error answer is turned into a message. The
 * error test replaces the communication layer with a DispatchProxy that answers every parameter
 * read with a chosen error code, so no device is needed.
 */
using System.Reflection;
using System.Threading;
using SolvoTra.ControlTool.SDK.Communication;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.ControlTool.Shared.Classes;
using SolvoTra.ControlTool.Shared.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Models;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.ControlToolShared
{
    /// <summary>
    /// Shares the xUnit collection of the other IODD tests, so these tests do not run in parallel
    /// with them.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class IsduRequestTests
    {
        [Fact]
        public void RequestsOfIoddParametersCarryIndexSubindexAndData()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();
            var threshold = new ParameterElement_t(new VariableModel_t(null, new VariableRef_t(iodd.VariableCollection.GetVariable("V_Threshold"))));
            Variable_t config = iodd.VariableCollection.GetVariable("V_Config");
            var filter = new ParameterElement_t(new RecordItemModel_t(null, new RecordItemRef_t(config, ((Record_t)config.Datatype).GetRecordItem(1))));

            AssertRequest(RequestFactory.CreateReadRequest(threshold), 65, 0);
            // The written data is the variable's default value in big-endian order: 1000 is
            // 0x03E8.
            AssertRequest(RequestFactory.CreateWriteRequest(threshold), 65, 0, 0x03, 0xE8);
            AssertRequest(RequestFactory.CreateReadRequest(filter), 69, 1);
            // With subindex access the write carries only the record item: the value 3 in one
            // byte.
            AssertRequest(RequestFactory.CreateWriteRequest(filter), 69, 1, 0x03);

            // Without subindex access the whole record is read and written at subindex 0.
            ((Record_t)config.Datatype).SubindexAccessSupported = false;
            AssertRequest(RequestFactory.CreateReadRequest(filter), 69, 0);
            // The whole record is two bytes: Filter's 3 first, then 0x00 for the false Inverted
            // item.
            AssertRequest(RequestFactory.CreateWriteRequest(filter), 69, 0, 0x03, 0x00);
        }

        [Fact]
        public void RequestsByNumberAndSystemCommands()
        {
            AssertRequest(RequestFactory.CreateReadRequest(0x10), 0x10, 0);
            AssertRequest(RequestFactory.CreateReadRequest(0x18, 2), 0x18, 2);
            // Without a subindex the write goes to subindex 0, and a single byte value becomes one
            // data byte.
            AssertRequest(RequestFactory.CreateWriteRequest(0x18, 0x42), 0x18, 0, 0x42);
            AssertRequest(RequestFactory.CreateWriteRequest(0x18, 3, new byte[] { 1, 2 }), 0x18, 3, 1, 2);
            // System commands are written to index 2 of the IO-Link standard, and 0x80 is its
            // Device reset command code.
            AssertRequest(RequestFactory.CreateSystemCommandWriteRequest(StandardSystemCommands.DeviceReset), 2, 0, 0x80);
        }

        [Theory]
        [InlineData(0x8101, "Teach-in failed")]
        [InlineData(0x8099, "Error: undefined error")]   // not in the IODD
        public void IsduErrorsAreDescribedFromTheIoddElseTheResources(int errorCode, string text)
        {
            var communication = DispatchProxy.Create<IUnifiedCommunication, ErrorAnsweringCommunication>();
            ((ErrorAnsweringCommunication)(object)communication).ErrorCode = (ushort)errorCode;
            var handler = new IsduHandler_t(1, communication, new Mutex()) { IoddModel = StandardDefinitionsFixture.ParseTestIodd() };

            var response = handler.IssueRequest(RequestFactory.CreateReadRequest(0x40));

            Assert.False(response.IsSuccess);
            // The response keeps only the high byte of the two-byte ISDU code, 0x81 and 0x80 in
            // these two cases.
            Assert.Equal((byte)(errorCode >> 8), response.ErrorCode);
            Assert.Contains(text, response.ErrorMessage);
        }

        private static void AssertRequest(ReadRequest_t request, ushort index, byte subindex)
        {
            Assert.Equal((index, subindex), (request.Index, request.Subindex));
        }

        private static void AssertRequest(WriteRequest_t request, ushort index, byte subindex, params byte[] data)
        {
            Assert.Equal((index, subindex), (request.Index, request.Subindex));
            Assert.Equal(data, request.Data);
        }

        /// <summary>
        /// Answers every ISDU read with the ISDU error code it is given.
        /// </summary>
        public class ErrorAnsweringCommunication : DispatchProxy
        {
            public ushort ErrorCode;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Assert.Equal(nameof(IUnifiedCommunication.ReadParameter), targetMethod.Name);
                // DispatchProxy copies changed args entries back into out parameters. These lines
                // therefore set the read data to null and hand back the error code, while the call
                // itself reports success.
                args[3] = null;
                args[4] = ErrorCode;
                return Result_t.SuccessResult;
            }
        }
    }
}
