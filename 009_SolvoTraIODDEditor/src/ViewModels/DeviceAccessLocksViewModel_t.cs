/*
 * Exposes the record items of the standard variable with index 12 as a bindable collection, each
 * wrapped in a StandardRecordItemViewModel_t, next to the base standard-variable view model built
 * from the passed reference.
 */
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    internal class DeviceAccessLocksViewModel_t : StandardVariableViewModel_t
    {
        public ObservableCollection<StandardRecordItemViewModel_t> RecordItems
        {
            get { return _recordItems; }
            set { _recordItems = value; }
        }

        private ObservableCollection<StandardRecordItemViewModel_t> _recordItems = new ObservableCollection<StandardRecordItemViewModel_t>();

        public DeviceAccessLocksViewModel_t(StdVariableRef_t stdVariable)
          : base(stdVariable)
        {
            // The items are read from the parsed standard definitions rather than from the passed
            // reference, which is only handed to the base class.
            foreach (RecordItem_t recordItem in (StandardDefinitionsParser_t.StandardVariables.Find(x => x.Index == 12).Datatype as Record_t).RecordItems)
                RecordItems.Add(new StandardRecordItemViewModel_t(recordItem));
        }
    }
}
