/*
 * Edits a test configuration through a TestConfigViewModel_t set as DataContext and reports
 * changes through TypeChanged. SetTestConfig and Reset replace the viewmodel and move the
 * PropertyChanged subscription to the new one. As a result, both property edits and index
 * selections raise TypeChanged. The collection given to SetVariableCollection feeds the index
 * selection dialog. The chosen variable's index, and for three of the four configs its raw data,
 * are written into the viewmodel.
 */
namespace SolvoTra.IODD_Editor.Views
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using IOLink.IODD.Helper;
    using IOLink.IODD.Types;
    using ViewModels;
    using Interfaces;

    /// <summary>
    /// Interaction logic for TestConfigView.xaml
    /// </summary>
    public partial class TestConfigView : UserControl, ICheckable
    {
        #region Events

        /// <summary>
        /// Raised with CheckerEventArgs.TestConfigChangedEventArgs when the subscribed viewmodel
        /// reports a property change or an index selection is accepted.
        /// </summary>
        public event System.EventHandler<CheckerEventArgs> TypeChanged;

        #endregion

        #region Private Fields

        private TestConfigViewModel_t _testConfigViewModel;

        /// <summary>
        /// Source of the variables offered by the index selection dialog. Reset clears it, so
        /// SetVariableCollection must be called again with a non-null collection before a selection
        /// button is used.
        /// </summary>
        private VariableCollection_t _variableCollection;

        #endregion

        #region Public Properties

        public Test_t TestConfig
        {
            get { return _testConfigViewModel.TestConfig; }
        }


        /// <summary>
        /// A null value is ignored and the current viewmodel is kept. A new one also becomes the
        /// DataContext so that bindings follow it.
        /// </summary>
        public TestConfigViewModel_t TestConfigViewModel
        {
            get
            {
                return _testConfigViewModel;
            }
            set
            {
                if (value != null)
                {
                    _testConfigViewModel = value;
                    DataContext = _testConfigViewModel;
                }
            }
        }

        #endregion

        #region Constructor

        public TestConfigView()
        {
            InitializeComponent();

            Reset();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the viewmodels <see cref="TestConfig_t">test configuration</see>.
        /// </summary>
        public void UpdateBinding()
        {
            _testConfigViewModel.Update();
        }

        /// <summary>
        /// The old viewmodel is unsubscribed before it is replaced, so it can no longer raise
        /// TypeChanged. A null config falls back to Reset, which also clears the variable
        /// collection.
        /// </summary>
        public void SetTestConfig(Test_t testConfig)
        {
            if (testConfig != null)
            {
                if (_testConfigViewModel != null)
                {
                    _testConfigViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                _testConfigViewModel = new TestConfigViewModel_t(testConfig);
                _testConfigViewModel.PropertyChanged += ViewModel_PropertyChanged;
                DataContext = _testConfigViewModel;
            }
            else
            {
                Reset();
            }
        }

        public void SetVariableCollection(VariableCollection_t variableCollection)
        {
            _variableCollection = variableCollection;
        }

        /// <summary>
        /// Sets the view in an initial state and resets its corresponding <see cref="TestConfig_t">data model</see>.
        /// </summary>
        public void Reset()
        {
            if (_testConfigViewModel != null)
            {
                _testConfigViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            _testConfigViewModel = new TestConfigViewModel_t();
            _testConfigViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _variableCollection = null;
            DataContext = _testConfigViewModel;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Any property name triggers the event. The sender passed on is
        /// CheckerEventArgs.EmptyObject, not the viewmodel.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TypeChanged?.Invoke(CheckerEventArgs.EmptyObject, CheckerEventArgs.TestConfigChangedEventArgs);
        }

        private void ButtonSelectIndices_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string buttonName = ((Button)sender).Name;

            // The clicked button's name picks the config; a name matching none of the four falls
            // back to Config1.
            ConfigType configType = ConfigType.Config1;

            if (buttonName.Equals("ButtonSelectConfig1"))
            {
                configType = ConfigType.Config1;
            }
            else if (buttonName.Equals("ButtonSelectConfig2"))
            {
                configType = ConfigType.Config2;
            }
            else if (buttonName.Equals("ButtonSelectConfig3"))
            {
                configType = ConfigType.Config3;
            }
            else if (buttonName.Equals("ButtonSelectConfig7"))
            {
                configType = ConfigType.Config7;
            }

            // Standard variables come first, then each other variable whose Id is not already
            // present. A variable found in both lists therefore appears once, as the standard
            // entry.
            List<Variable_t> usedVariables = new List<Variable_t>();

            foreach (StdVariableRef_t variable in _variableCollection.StandardVariables)
            {
                usedVariables.Add(variable.Variable);
            }

            foreach (Variable_t variable in _variableCollection.Variables)
            {
                if (!usedVariables.Exists((v) => { return v.Id.Equals(variable.Id); }))
                {
                    usedVariables.Add(variable);
                }
            }

            VariableIndexSelectorView dlg = new VariableIndexSelectorView(usedVariables, configType);

            if (dlg.ShowDialog() is true)
            {
                switch (configType)
                {
                    case ConfigType.Config1:
                        _testConfigViewModel.Config1Index = dlg.SelectedVariable.Index.ToString();
                        // Any exception while reading or formatting the raw data is swallowed,
                        // which leaves the new index set and the previous value unchanged.
                        try
                        {
                            _testConfigViewModel.Config1Value = Utility.ByteListToOctetString(dlg.SelectedVariable.GetRawData().ToList());
                        }
                        catch { }
                        break;

                    case ConfigType.Config2:
                        _testConfigViewModel.Config2Index = dlg.SelectedVariable.Index.ToString();
                        try
                        {
                            _testConfigViewModel.Config2Value = Utility.ByteListToOctetString(dlg.SelectedVariable.GetRawData().ToList());
                        }
                        catch { }
                        break;

                    case ConfigType.Config3:
                        _testConfigViewModel.Config3Index = dlg.SelectedVariable.Index.ToString();
                        try
                        {
                            _testConfigViewModel.Config3Value = Utility.ByteListToOctetString(dlg.SelectedVariable.GetRawData().ToList());
                        }
                        catch { }
                        break;

                    case ConfigType.Config7:
                        // Config7 takes only the index; no raw data is read for it.
                        _testConfigViewModel.Config7Index = dlg.SelectedVariable.Index.ToString();
                        break;
                }

                // Raised once after any accepted selection, with a fresh object as sender; a
                // cancelled dialog raises nothing.
                TypeChanged?.Invoke(new object(), CheckerEventArgs.TestConfigChangedEventArgs);
            }
        }

        #endregion
    }
}
