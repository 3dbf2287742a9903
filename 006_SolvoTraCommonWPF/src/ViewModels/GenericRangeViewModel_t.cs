namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Class that represents value setting.
    /// </summary>
    public class GenericRangeViewModel_t : GenericValueViewModel_t
    {
        private string _min;
        private string _max;

        /// <summary>
        /// Bindable minimum value of range.
        /// </summary>
        public string Min
        {
            get
            {
                return _min;
            }
            set
            {
                _min = value;
                OnPropertyChanged(nameof(Min));
            }
        }

        /// <summary>
        /// Bindable maximum value of range.
        /// </summary>
        public string Max
        {
            get
            {
                return _max;
            }
            set
            {
                _max = value;
                OnPropertyChanged(nameof(Max));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the setting</param>
        /// <param name="defaultValue">Default value.</param>
        public GenericRangeViewModel_t(string name, string defaultValue, string min, string max)
            : base(name, defaultValue)
        {
            // Min and Max are set after the base constructor has already run Reset. They are
            // stored as strings and are not checked against each other or the default value.
            Min = min;
            Max = max;
        }
    }
}
