/*
 * Presents a COM port selector as an enum-type configuration option that starts with an empty item
 * list and an empty selected value. It copies each SelectedValue change of its inner
 * ComPortSelectorViewModel_t into its own SelectedValue, so the surrounding configuration sees the
 * chosen port. Reset re-runs the inner selector's refresh command, which lists the ports again.
 */
using System;
using System.Windows;
using SolvoTra.SMICommunicationInterface.STCSConfigurationViewModels;

namespace SolvoTra.Common.WPF.ViewModels
{
    [Serializable]
    public class ComPortConfiguratorViewModel_t : GenericEnumViewModel_t
    {
        #region Properties
        public ComPortSelectorViewModel_t ComPortSelectorViewModel
        {
            get
            {
                return _comPortSelectorViewModel ;
            }

            set
            {
                _comPortSelectorViewModel = value;
                OnPropertyChanged("ComPortSelectorViewModel");
            }
        }
        #endregion Properties


        #region Methods
        public ComPortConfiguratorViewModel_t(string name)
            : base(name, new System.Collections.ObjectModel.ObservableCollection<GenericEnumItemViewModel_t>(), "")
        {
            // The inner selector already refreshed in its own constructor before this handler is
            // attached. Calling Reset afterwards refreshes again so that the selection reaches
            // this SelectedValue.
            ComPortSelectorViewModel = new ComPortSelectorViewModel_t();
            ComPortSelectorViewModel.PropertyChanged += ComPortSelectorViewModel_PropertyChanged;
            Reset();
        }
        public override void Reset()
        {
             if(ComPortSelectorViewModel != null && ComPortSelectorViewModel.RefreshCommand!=null)
            {
                 ComPortSelectorViewModel.RefreshCommand.Execute(null);
            }
        }
        private void ComPortSelectorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only SelectedValue is forwarded; other notifications from the selector are ignored.
            if(e.PropertyName =="SelectedValue")
            {
                SelectedValue = ComPortSelectorViewModel.SelectedValue;
            }
        }
        #endregion Methods

        #region Private fields
        private ComPortSelectorViewModel_t _comPortSelectorViewModel;
        #endregion Private fields
    }
}
