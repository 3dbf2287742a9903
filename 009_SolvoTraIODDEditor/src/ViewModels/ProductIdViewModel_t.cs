/*
 * Holds an editable product id for binding. When none is given, it generates a unique id with the
 * "T_" prefix.
 */
using SolvoTra.IOLink.IODD.Helper;
using System;

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public class ProductIdViewModel_t : ViewModelBase_t
    {
        private string _productId;
        public string ProductId
        {
            get
            {
                return _productId;
            }
            set
            {
                // Empty or unchanged input is ignored, so the id can't be cleared. The
                // notification still resets the bound text.
                if (!string.IsNullOrEmpty(value) && value != _productId)
                {
                    _productId = value;
                }
                OnPropertyChanged("ProductId");
            }
        }
        public ProductIdViewModel_t(string productId)
        {
            _productId = productId ?? Utility.CreateUniqueId("T_");
        }
    }
}
