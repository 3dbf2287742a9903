namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// Static class containing application constants.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// The application product name.
        /// </summary>
        public const string ProductName = "IODD Studio";

        /// <summary>
        /// The application vendor name.
        /// </summary>
        public const string VendorName = "SolvoTra";

        /// <summary>
        /// The application settings file name.
        /// </summary>
        public const string AppSettingsFileName = "applicationSettings.bin";
    }
}
