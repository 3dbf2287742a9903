/*
 * Declares a view model that adds no members to ViewModelBase_t.
 */
namespace SolvoTra.IODD_Editor.ViewModels
{
    public class DirectParameterRecordItemViewModel_t: ViewModelBase_t
    {
    }
}
