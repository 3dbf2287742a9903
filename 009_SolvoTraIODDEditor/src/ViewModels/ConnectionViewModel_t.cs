/*
 * Wraps one connection model for editing and keeps a symbol image view model and a collection of
 * product-id view models beside it. The constructor and the Connection setter copy the model's
 * product references into ProductRefs. Reading Connection copies ProductRefs and the symbol file
 * name back into the model before returning it, so edits to ProductRefs reach the model, and
 * ProductIds, only after Connection is read. Description and ConnectionType read and write the
 * model directly.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using SolvoTra.IOLink.IODD.Types;
using SolvoTra.IODD_Editor.Classes;
using static SolvoTra.IODD_Editor.Classes.Enums;
// ReSharper disable InconsistentNaming
// ReSharper disable InconsistentlyNamedIntegerLambdaParameter

namespace SolvoTra.IODD_Editor.ViewModels
{
    [Serializable]
    public sealed class ConnectionViewModel_t : ViewModelBase_t
    {
        private ImageViewModel_t _connectionSymbol;
        private readonly ObservableCollection<ProductIdViewModel_t> _productRefs = new ObservableCollection<ProductIdViewModel_t>();
        private Connection_t _connection;

        public string ConnectionTypeString
        {
            get
            {
                return SolvoTra.IOLink.IODD.Helper.Utility.GetEnumDescription(ConnectionType);
            }
        }
        
        /// <summary>
        /// The image database is optional. The symbol is looked up only when a database is given
        /// and the model names a symbol file; otherwise the connection starts without a symbol.
        /// </summary>
        public ConnectionViewModel_t(Connection_t connection, ImageDatabase imageDatabase = null)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            _connection = connection;
            if (imageDatabase != null && !string.IsNullOrEmpty(connection.ConnectionSymbol))
            {
                Symbol = imageDatabase.GetImage(connection.ConnectionSymbol);
            }
            else
            {
                Symbol = null;
            }
            foreach (var item in _connection.ProductRefs)
            {
                ProductRefs.Add(new ProductIdViewModel_t(item));
            }
        }

        /// <summary>
        /// Each read rebuilds the model's product list and symbol name from the view models, so the
        /// getter changes the model. SymbolExists is true exactly when Symbol is non-null, because
        /// ConnectionSymbol is null whenever the symbol is, so FullFileName is never read from a
        /// null symbol.
        /// </summary>
        public Connection_t Connection
        {
            get
            {
                _connection.ProductRefs.Clear();

                if (SymbolExists)
                {
                    _connection.ConnectionSymbol = Symbol.FullFileName;
                }
                else
                {
                    _connection.ConnectionSymbol = null;
                }

                foreach (var item in ProductRefs)
                {
                    _connection.ProductRefs.Add(item.ProductId);
                }

                return _connection;
            }
            set
            {
                // A new model is taken only when it is a different instance. The product view
                // models are rebuilt from it, while the symbol stays as it was.
                if (value != _connection)
                {
                    _connection = value;
                    ProductRefs.Clear();

                    foreach (var item in _connection.ProductRefs)
                    {
                        ProductRefs.Add(new ProductIdViewModel_t(item));
                    }
                    OnPropertyChanged(nameof(Connection));
                }
            }
        }

        public ObservableCollection<ProductIdViewModel_t> ProductRefs { get { return _productRefs; } }

        public string ProductIds
        {
            get
            {
                // Without a model held, an empty string is returned. Otherwise the model's list is
                // joined, not ProductRefs.
                if (_connection != null)
                {
                    return string.Join(", ", _connection.ProductRefs);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing model description reads as an empty string. Writing null or empty text removes
        /// the description, and writing other text either creates a new TextRef_t or updates the
        /// existing one.
        /// </summary>
        public string Description
        {
            get
            {
                if (_connection.Description == null)
                {
                    return string.Empty;
                }
                return _connection.Description.Value;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _connection.Description = null;
                }
                else if (_connection.Description == null)
                {
                    _connection.Description = new TextRef_t(value);
                }
                else
                {
                    _connection.Description.Value = value;
                }
                OnPropertyChanged("Description");
            }
        }

        public ImageViewModel_t Symbol
        {
            get { return _connectionSymbol; }
            set
            {
                _connectionSymbol = value;
                OnPropertyChanged(nameof(Symbol));
                OnPropertyChanged(nameof(ConnectionSymbol));
                OnPropertyChanged(nameof(ConnectionSymbolName));
                OnPropertyChanged(nameof(SymbolExists));
            }
        }

        /// <summary>
        /// The setter renames the current symbol and needs one to be present, because it uses the
        /// symbol without a null check.
        /// </summary>
        public string ConnectionSymbolName
        {
            get
            {
                return _connectionSymbol != null ? _connectionSymbol.FileName : string.Empty;
            }
            set
            {
                _connectionSymbol.FileName = value;
                OnPropertyChanged(nameof(ConnectionSymbolName));
            }
        }

        /// <summary>
        /// Setting an image first creates a communication-symbol view model if none exists. The
        /// setter raises SymbolExists but not Symbol or ConnectionSymbolName.
        /// </summary>
        public Image ConnectionSymbol
        {
            get
            {
                if (_connectionSymbol == null)
                {
                    return null;
                }
                return _connectionSymbol.ImageFile;
            }
            set
            {
                if (_connectionSymbol == null)
                {
                    _connectionSymbol = new ImageViewModel_t(ImageType.CommunicationSymbol);
                }
                _connectionSymbol.ImageFile = value;
                OnPropertyChanged(nameof(ConnectionSymbol));
                OnPropertyChanged(nameof(SymbolExists));
            }
        }

        /// <summary>
        /// The setter writes straight to the model and refreshes only the display string derived
        /// from it.
        /// </summary>
        public ConnectionTypes ConnectionType
        {
            get
            {
                return _connection.ConnectionType;
            }
            set
            {
                _connection.ConnectionType = value;
                OnPropertyChanged(nameof(ConnectionTypeString));
            }
        }

        public bool SymbolExists
        {
            get
            {
                return Symbol != null || ConnectionSymbol != null;
            }
        }

        /// <summary>
        /// This re-raises notifications for the main bound properties so that views reread them
        /// from the current model.
        /// </summary>
        public override void Update()
        {
            OnPropertyChanged(nameof(Connection));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(ConnectionSymbol));
            OnPropertyChanged(nameof(ConnectionType));
            OnPropertyChanged(nameof(Symbol));
            OnPropertyChanged(nameof(ConnectionSymbolName));
        }
    }
}
