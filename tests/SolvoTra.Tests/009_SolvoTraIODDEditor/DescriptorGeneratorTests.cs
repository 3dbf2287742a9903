using System.Collections.ObjectModel;
using System.Linq;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.Tests.IOLinkIODD;
using Xunit;

namespace SolvoTra.Tests.IODDEditor
{
    /// <summary>
    /// The process data descriptor generator over the shared test IODD's process data.
    /// </summary>
    [Collection(IoddCollection.Name)]
    public class DescriptorGeneratorTests
    {
        [Fact]
        public void TheDescriptorGeneratorEncodesTheProcessDataLayout()
        {
            IOLinkDeviceDescription_t iodd = StandardDefinitionsFixture.ParseTestIodd();
            var processData = new ObservableCollection<ProcessDataViewModel_t>(iodd.ProcessDataCollection.Items.Select(x => new ProcessDataViewModel_t(x)));

            // Built from view models of all the IODD's process data, with its datatypes for
            // resolving item types.
            var generator = new GenerateDescriptorWindowViewModel(processData, iodd.DatatypeCollection.Items);

            // input record: the switching bit at offset 0, the 16 bit distance at offset 8 (type, length, bit offset)
            Assert.Equal("0x01, 0x01, 0x00, 0x02, 0x10, 0x08", generator.OutputData);
            // Format settings apply to the output that follows: no prefix, and a space between
            // bytes.
            generator.HexPrefix = string.Empty;
            generator.SeparatorText = " ";
            // Picking another target item regenerates OutputData for that item; here one entry of
            // type 2, length 8, offset 0.
            generator.CurrentProcessDataComboItem = generator.TargetProcessDataItems[1];
            Assert.Equal("02 08 00", generator.OutputData);
        }
    }
}
