using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// The build settings: checker programs, standard files, directories, build options, id prefixes, number
    /// format and theme (<see cref="BuildSettingsViewModel_t"/>).
    /// </summary>
    public partial class BuildSettingsWindow
    {
        public BuildSettingsViewModel_t ViewModel { get; } = new BuildSettingsViewModel_t();

        public BuildSettingsWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}
