using System;
using System.Windows.Input;
using WinForms = System.Windows.Forms;

namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Class that represents a file setting: its value is the path of the chosen file.
    /// </summary>
    public class FileSelectorViewModel_t : GenericValueViewModel_t
    {
        /// <summary>
        /// Bindable browse command. Lets the user pick the file and sets it as selected value.
        /// </summary>
        public ICommand BrowseCommand { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="defaultValue">Default path.</param>
        public FileSelectorViewModel_t(string name, string defaultValue)
            : base(name, defaultValue)
        {
            BrowseCommand = new BrowseCommand_t(this);
        }

        /// <summary>
        /// Command that opens the file dialog for the setting.
        /// </summary>
        public class BrowseCommand_t : ICommand
        {
            private readonly FileSelectorViewModel_t _viewModel;

            public BrowseCommand_t(FileSelectorViewModel_t viewModel)
            {
                _viewModel = viewModel;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                WinForms.OpenFileDialog openFileDialog = new WinForms.OpenFileDialog
                {
                    Title = "Select " + _viewModel.Name,
                    FileName = _viewModel.SelectedValue,
                    CheckFileExists = false
                };

                if (openFileDialog.ShowDialog() == WinForms.DialogResult.OK)
                {
                    _viewModel.SelectedValue = openFileDialog.FileName;
                }
            }
        }
    }
}
