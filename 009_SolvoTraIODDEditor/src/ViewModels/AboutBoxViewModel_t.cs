using System;
using System.Collections.ObjectModel;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class AboutBoxViewModel_t : ViewModelBase_t
    {
        /// <summary>
        /// Excluded from serialization; the collection is created once here and has no setter, so a
        /// bound view keeps watching the same instance.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<AssemblyModule_t> _modules = new ObservableCollection<AssemblyModule_t>();

        private string _productName;
        private string _companyName;
        private string _version;
        private string _copyright;
        private string _description;

        public string Copyright
        {
            get { return _copyright; }
            set { SetField(ref _copyright, value, "Copyright"); }
        }

        public string Version
        {
            get { return _version; }
            set { SetField(ref _version, value, "Version"); }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set { SetField(ref _companyName, value, "CompanyName"); }
        }

        public string ProductName
        {
            get { return _productName; }
            set { SetField(ref _productName, value, "ProductName"); }
        }

        public string Description
        {
            get { return _description; }
            set { SetField(ref _description, value, "Description"); }
        }

      

        public ObservableCollection<AssemblyModule_t> Modules
        {
            get { return _modules; }
        } 
    }
}
