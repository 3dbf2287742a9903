using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.Checkers;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Adds a range to an allowed range property of the checker settings, or edits one of its ranges
    /// (the window around <see cref="RangesEditorPage"/>).
    /// </summary>
    public partial class AllowedRangeDialog
    {
        private readonly RangesEditorPage _rangesEditorPage;

        public AllowedRangeProperty_t AllowedRangeProperty => _rangesEditorPage.AllowedRangeProperty;

        public AllowedRangeDialog(AllowedRangeProperty_t selectedProperty, ObservableCollection<BaseProperty_t> propertiesList, bool editing, Range_t<int> rangeToEdit)
        {
            InitializeComponent();
            _rangesEditorPage = new RangesEditorPage(selectedProperty, propertiesList, editing, rangeToEdit);
            _rangesEditorPage.OnClose += (sender, dialogResult) =>
            {
                DialogResult = dialogResult;
                Close();
            };
            MainFrame.Navigate(_rangesEditorPage);
        }
    }
}
