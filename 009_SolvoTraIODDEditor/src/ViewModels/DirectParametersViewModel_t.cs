/*
 * Builds two parallel collections from the record items of the standard variable with index 0: one
 * of StandardRecordItemViewModel_t wrappers and one of RecordItemViewModel_t objects for the same
 * items. The second is filled from the first, so both share count and order.
 */
using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;

namespace SolvoTra.IODD_Editor.ViewModels
{
    internal class DirectParametersViewModel_t : StandardVariableViewModel_t
    {
        public ObservableCollection<StandardRecordItemViewModel_t> DirectParameters
        {
            get
            {
                return this._directParameters;
            }

            set
            {
                this._directParameters = value;
                this.OnPropertyChanged("DirectParameters");
            }
        }

        public ObservableCollection<ViewModelBase_t> DirectParametersViewModel
        {
            get
            {
                return this._directParametersViewModel;
            }

            set
            {
                this._directParametersViewModel = value;
                this.OnPropertyChanged("DirectParametersViewModel");
            }
        }

        private ObservableCollection<StandardRecordItemViewModel_t> _directParameters = new ObservableCollection<StandardRecordItemViewModel_t>();

        private ObservableCollection<ViewModelBase_t> _directParametersViewModel = new ObservableCollection<ViewModelBase_t>();

        public DirectParametersViewModel_t(StdVariableRef_t stdVariable)
          : base(stdVariable)
        {
            // Items come from the parsed standard definitions, not from the passed reference,
            // which only feeds the base class.
            foreach (RecordItem_t mRecItem in (StandardDefinitionsParser_t.StandardVariables.Find(p => p.Index == 0).Datatype as Record_t).RecordItems)
            {
                _directParameters.Add(new StandardRecordItemViewModel_t(mRecItem));
            }

            // Runs after the first loop and reuses each wrapper's RecordItem, so index n in both
            // collections refers to the same record item.
            foreach (StandardRecordItemViewModel_t recordItem in _directParameters)
            {
                _directParametersViewModel.Add(new RecordItemViewModel_t(recordItem.RecordItem));
            }
        }
    }
}
