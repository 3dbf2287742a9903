using System;

namespace SolvoTra.IOLink.IODD.Types
{
    /// <summary>
    /// What a device description holds that the tools work with at run time: datatypes, variables,
    /// process data, errors, events and the user interface. The texts of the last parsed IODD are shared.
    /// </summary>
    [Serializable]
    public class IOLinkDeviceDescriptionBase_t
    {
        /// <summary>
        /// Gets or sets the texts in which text references are resolved while parsing.
        /// </summary>
        public static ExternalTextCollection_t ExternalTextCollection { get; set; }

        public DatatypeCollection_t DatatypeCollection { get; set; }

        public VariableCollection_t VariableCollection { get; set; }

        public ProcessDataCollection_t ProcessDataCollection { get; set; }

        public ErrorCollection_t ErrorCollection { get; set; }

        public EventCollection_t EventCollection { get; set; }

        public UserInterface_t UserInterface { get; set; }

        /// <summary>
        /// Gets or sets the path of the IODD file.
        /// </summary>
        public string IoddLocation { get; set; }

        /// <summary>
        /// Finds the error type of an ISDU error response: among the errors of the device, else among the
        /// standard errors.
        /// </summary>
        /// <param name="code">The error code (0x80 standard, 0x81 vendor specific).</param>
        /// <param name="additionalCode">The additional code.</param>
        /// <returns>The error type or null.</returns>
        public ErrorType_t GetError(byte code, byte additionalCode)
        {
            ErrorType_t error = ErrorCollection != null ? ErrorCollection.GetErrorType(code, additionalCode) : null;

            if (error == null)
            {
                error = StandardDefinitionsParser_t.StandardErrors.Find(x => x.Code == code && x.AdditionalCode == additionalCode);
            }

            return error;
        }

        public IOLinkDeviceDescriptionBase_t()
        {
            DatatypeCollection = new DatatypeCollection_t();
            VariableCollection = new VariableCollection_t();
            ProcessDataCollection = new ProcessDataCollection_t();
            ErrorCollection = new ErrorCollection_t();
            EventCollection = new EventCollection_t();
            UserInterface = new UserInterface_t();
        }
    }
}
