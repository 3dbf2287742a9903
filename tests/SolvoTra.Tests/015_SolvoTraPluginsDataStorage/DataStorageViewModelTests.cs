/*
 * Runs the data storage view model through a full cycle against an in-memory port handler: read
 * the port's data storage, save it to a JSON file, clear it, open the file in a new view model and
 * write it back. The handler is a DispatchProxy whose Header and Content fields are the port's
 * data storage, so the test can check directly what each view model call read or wrote.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using SolvoTra.ControlTool.SDK.Interfaces;
using SolvoTra.ControlTool.SDK.Types;
using SolvoTra.Plugins.DataStorage.ViewModels;
using Xunit;

namespace SolvoTra.Tests.PluginsDataStorage
{
    public class DataStorageViewModelTests
    {
        [Fact]
        public void DataStorageIsReadClearedSavedOpenedAndWritten()
        {
            byte[] content = { 0x00, 0x10, 0x00, 0x02, 0xAB, 0xCD, 0x40, 0x01, 0x03, 0x01, 0x07 };
            // DispatchProxy.Create builds an IPortHandler whose calls all go to MasterPort.Invoke;
            // the cast back reaches its fields.
            var portHandler = DispatchProxy.Create<IPortHandler, MasterPort>();
            var master = (MasterPort)(object)portHandler;
            master.Header = new DataStorageHeader_t { VendorId = 888, DeviceId = 0x0A0001, ParameterChecksum = 0x1234 };
            master.Content = content;
            var viewModel = new DataStorageViewModel_t { PortHandler = portHandler };

            Assert.Equal(Result_t.SuccessResult, viewModel.ReadDataStorage());
            // The object indexes 16 and 16385 come from the content bytes, decoded as in
            // DataStorageHelperTests.
            Assert.Equal((888, "16,16385"), (viewModel.Header.VendorId, string.Join(",", viewModel.Objects.Select(x => x.Index))));
            string file = Path.Combine(TestPaths.TempFolder(), "DataStorage.json");
            viewModel.Save(file);

            Assert.Equal(Result_t.SuccessResult, viewModel.ClearDataStorage());
            Assert.Empty(viewModel.Objects);
            // Clearing writes empty content through SetDataStorage, not only in the view model.
            Assert.Empty(master.Content);

            var opened = new DataStorageViewModel_t { PortHandler = portHandler };
            Assert.True(opened.Open(file));
            Assert.Equal(Result_t.SuccessResult, opened.WriteDataStorage());
            Assert.Equal(content, master.Content);
            // The checksum was never in the content bytes, so it must reach the master by way of
            // the header saved in the JSON file.
            Assert.Equal(0x1234u, master.Header.ParameterChecksum);
        }

        /// <summary>
        /// The port handler a host hands the plugin, holding the data storage of the port as the master does.
        /// </summary>
        public class MasterPort : DispatchProxy
        {
            public DataStorageHeader_t Header;
            public byte[] Content;

            /// <summary>
            /// For the out parameters of GetDataStorage, the values placed in args are copied back
            /// to the caller by DispatchProxy.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    case nameof(IPortHandler.GetDataStorage):
                        args[0] = Header;
                        args[1] = Content;
                        return Result_t.SuccessResult;
                    case nameof(IPortHandler.SetDataStorage):
                        Header = (DataStorageHeader_t)args[0];
                        Content = (byte[])args[1];
                        return Result_t.SuccessResult;
                    default:
                        return null;   // GetMasterIdentification: the messages are headed "Master"
                }
            }
        }
    }
}
