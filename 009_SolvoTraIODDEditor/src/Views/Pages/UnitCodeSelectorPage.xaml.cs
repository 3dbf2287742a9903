/*
 * Lists every unit code from the standard definitions in a filterable grid. Once one is chosen,
 * the page stores it in whichever view model it was opened for: a parameter reference or a process
 * data reference. Each unit code is wrapped in a descriptor that supplies display strings for
 * binding and filtering. The constructor first fills the grid and then attaches the filter to it.
 * Selecting by the button or by double-click writes both the UnitCode_t model and its formatted
 * code string into the view model, and then navigates back.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IOLink.IODD;

using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for UnitCodeSelectorPage.xaml
    /// </summary>
    public partial class UnitCodeSelectorPage : Page
    {
        #region Members

        /// <summary>
        /// Each constructor sets only one of these two fields; the selection handlers check
        /// _viewModel first and fall back to _processDataRefViewModel.
        /// </summary>
        private ParameterRefViewModel_t _viewModel;
        private ProcessDataRefViewModel_t _processDataRefViewModel;

        #endregion

        #region Nested types

        /// <summary>
        /// Wraps a UnitCode_t so the grid and the filter see plain strings for the code, unit and
        /// description.
        /// </summary>
        private sealed class UnitCodeDescriptor_t
        {
            public string Code
            {
                get
                {
                    // The user's number format setting is read on every get, so code 1001 shows as
                    // "1001" in decimal mode and as "0x3E9" otherwise.
                    if( ApplicationSettings_t.GetInstance().UserSettings.NumberFormat == NumberFormat.Decimal )
                    {
                        return UnitCodeModel.Code.ToString();
                    }
                    else
                    {
                        return string.Format("0x{0}", UnitCodeModel.Code.ToString("X"));
                    }
                }
            }

            public string Unit
            {
                get
                {
                    return UnitCodeModel.Unit;
                }
            }

            public string Description
            {
                get
                {
                    // A missing description becomes an empty string, so the filter's IndexOf call
                    // on Description has a value to search.
                    if (UnitCodeModel.Description == null)
                        return string.Empty;

                    return UnitCodeModel.Description.Value;
                }
            }

            /// <summary>
            /// The underlying model, assigned unchanged to the view model when the row is selected.
            /// </summary>
            public UnitCode_t UnitCodeModel
            {
                get;
            }

            public UnitCodeDescriptor_t(UnitCode_t unitCode)
            {
                UnitCodeModel = unitCode;
            }
        }

        #endregion

        #region Constructors

        public UnitCodeSelectorPage( ParameterRefViewModel_t parameterRef )
        {
            // The other field stays null, which is how the selection handlers know which view
            // model to update.
            _viewModel = parameterRef ?? throw new ArgumentNullException(nameof(parameterRef));
            
            InitializeComponent();
            InitializeUnitCodes();
            SetDefaultFilter();
        }

        public UnitCodeSelectorPage(ProcessDataRefViewModel_t processDataRefViewModel)
        {
            _processDataRefViewModel = processDataRefViewModel ?? throw new ArgumentNullException(nameof(processDataRefViewModel));
            
            InitializeComponent();
            InitializeUnitCodes();
            SetDefaultFilter();
        }

        #endregion

        #region Private methods

        private void SetDefaultFilter()
        {
            // Matches on the displayed strings, so a search for "0x" only finds codes while the
            // hexadecimal format is active.
            FilterListView.ModelFilter = delegate (object x, string s)
            {
                UnitCodeDescriptor_t unitCodeDescriptor = (UnitCodeDescriptor_t)x;
                return (bool)(unitCodeDescriptor.Code.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    unitCodeDescriptor.Unit.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0 || 
                    unitCodeDescriptor.Description.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0
                );
            };

            // Binding happens after InitializeUnitCodes has assigned ItemsSource, so the filter
            // works on the full descriptor list.
            FilterListView.SetDataGrid(ListViewUnitCodes);
        }

        private void InitializeUnitCodes()
        {
            // Get Unit Codes from IODD definitions file.
            IEnumerable<UnitCode_t> unitsEnumerable = StandardDefinitionsParser_t.UnitCodes.ToList().Select(o => o.Value);

            // One descriptor is created per unit code, in the enumeration order of
            // StandardDefinitionsParser_t.UnitCodes.
            List<UnitCodeDescriptor_t> unitCodeDescriptors = new List<UnitCodeDescriptor_t>();
           
            foreach( var unitCode in unitsEnumerable )
            {
                unitCodeDescriptors.Add( new UnitCodeDescriptor_t(unitCode) );
            }

            ListViewUnitCodes.ItemsSource = unitCodeDescriptors;
        }

        #endregion

        #region Events

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if( ListViewUnitCodes.SelectedItem is UnitCodeDescriptor_t unitCodeDescriptor )
            {
                if (_viewModel != null)
                {
                    // The model receives the UnitCode_t while the view model receives the
                    // formatted string, so the displayed code keeps the number format in force at
                    // the moment of selection.
                    _viewModel.ParameterReference.UnitCode = unitCodeDescriptor.UnitCodeModel;
                    _viewModel.UnitCode = unitCodeDescriptor.Code;
                }
                else if (_processDataRefViewModel != null)
                {
                    _processDataRefViewModel.ProcessDataRefModel.UnitCode = unitCodeDescriptor.UnitCodeModel;
                    _processDataRefViewModel.UnitCode = unitCodeDescriptor.Code;
                }

                // Without navigation history the page stays open, even though the view model has
                // already been updated.
                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                MessageBox.Show("Please select a unit code.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Behaves exactly like the Select button, including the warning shown when no row is
        /// selected.
        /// </summary>
        private void ListViewTexts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ListViewUnitCodes.SelectedItem is UnitCodeDescriptor_t unitCodeDescriptor)
            {
                if (_viewModel != null)
                {
                    _viewModel.ParameterReference.UnitCode = unitCodeDescriptor.UnitCodeModel;
                    _viewModel.UnitCode = unitCodeDescriptor.Code;
                }
                else if (_processDataRefViewModel != null)
                {
                    _processDataRefViewModel.ProcessDataRefModel.UnitCode = unitCodeDescriptor.UnitCodeModel;
                    _processDataRefViewModel.UnitCode = unitCodeDescriptor.Code;
                }

                // Navigation back happens only after the view model has been updated, so the
                // previous page sees the new unit code when it reappears.
                if (NavigationService != null && NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
            else
            {
                MessageBox.Show("Please select a unit code.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        #endregion
    }
}
