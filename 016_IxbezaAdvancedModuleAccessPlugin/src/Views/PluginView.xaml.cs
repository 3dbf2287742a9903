using System.Windows.Controls;
using Ixbeza.AdvancedModuleAccessPlugin.ViewModels;

namespace Ixbeza.AdvancedModuleAccessPlugin.Views
{
    /// <summary>
    /// The view of the plugin: the tab pages General, Process Data and Diagnosis, each bound to its view model.
    /// </summary>
    public partial class PluginView : UserControl
    {
        internal PluginView(PluginMainViewModel mainViewModel, GeneralViewModel generalViewModel,
            ProcessDataViewModel processDataViewModel, DiagnosticInfoViewModel diagnosticInfoViewModel)
        {
            InitializeComponent();
            DataContext = mainViewModel;
            GeneralTab.DataContext = generalViewModel;
            ProcessDataTab.DataContext = processDataViewModel;
            DiagnosisTab.DataContext = diagnosticInfoViewModel;
        }
    }
}
