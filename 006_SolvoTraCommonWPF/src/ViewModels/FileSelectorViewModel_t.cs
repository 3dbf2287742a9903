namespace SolvoTra.Common.WPF.ViewModels
{
    /// <summary>
    /// Class that represents a file setting: its value is the path of the chosen file.
    /// </summary>
    public class FileSelectorViewModel_t : GenericValueViewModel_t
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="defaultValue">Default path.</param>
        public FileSelectorViewModel_t(string name, string defaultValue)
            : base(name, defaultValue)
        {
        }
    }
}
