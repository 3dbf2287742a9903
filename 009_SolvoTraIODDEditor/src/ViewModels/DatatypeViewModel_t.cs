using System.Collections.ObjectModel;
using SolvoTra.IOLink.IODD;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    /// <summary>
    /// Represents the data of a single datatype in the list of all available datatypes.
    /// The listed references are all using this particular datatype.
    /// </summary>
    public sealed class DatatypeViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// The wrapped model. Setting Id writes straight into this object, and all other properties
        /// read from it.
        /// </summary>
        private Datatype_t _datatypeObject = null;

        /// <summary>
        /// Get the original Datatype object (read only)
        /// </summary>
        public Datatype_t DatatypeModel
        {
            get
            {
                return _datatypeObject;
            }
        }

        /// <summary>
        /// The datatype Id
        /// </summary>
        public string Id
        {
            get
            {
                return _datatypeObject.Id;
            }
            set
            {
                _datatypeObject.Id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// The bitlength of the datatype
        /// </summary>
        public string Bitlength
        {
            get
            {
                // This is computed from the model on every read. No change notification is raised
                // for it, so a bound view shows a new length only when it reads the property
                // again.
                return _datatypeObject.GetBitLength().ToString();
            }
        }

        /// <summary>
        /// The datatype descriptor of the datatype (all attributes formatted as one string)
        /// </summary>
        public string DatatypeDescriptor
        {
            get
            {
                return _datatypeObject.GetTypeInfo();
            }
        }

        /// <summary>
        /// List of all references that are using this datatype
        /// </summary>
        public ObservableCollection<Reference_t> References { get; } = new ObservableCollection<Reference_t>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DatatypeViewModel_t(Datatype_t datatype)
        {
            // The datatype must not be null, because Id, Bitlength and DatatypeDescriptor
            // dereference it without a check.
            _datatypeObject = datatype;
        }
    }
}
