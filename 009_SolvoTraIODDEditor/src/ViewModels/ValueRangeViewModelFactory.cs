namespace SolvoTra.IODD_Editor.ViewModels
{
    using SolvoTra.IOLink.IODD.Datatypes;
    using SolvoTra.IOLink.IODD.Types;

    /// <summary>
    /// Creates the value range view model that fits a numeric datatype (as <see cref="SingleValueViewModelFactory"/> does for single values).
    /// </summary>
    public static class ValueRangeViewModelFactory
    {
        public static ValueRangeViewModel_t CreateViewModel(NumericType_t numericType, ValueRange_t valueRange)
        {
            if (numericType is UInteger_t)
                return new UintValueRangeViewModel_t() { Datatype = numericType, ValueRange = valueRange };
            else if (numericType is Integer_t)
                return new IntValueRangeViewModel_t() { Datatype = numericType, ValueRange = valueRange };

            return new ValueRangeViewModel_t() { Datatype = numericType, ValueRange = valueRange };
        }
    }
}
