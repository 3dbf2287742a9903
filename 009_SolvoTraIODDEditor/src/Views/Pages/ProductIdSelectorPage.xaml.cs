/*
 * Lets the user pick a product id from a list and adds it to the connection's ProductRefs, or puts
 * it in place of an existing entry, then navigates back. The constructor chosen fixes IsEditing
 * and, when editing, the entry to replace. The Select button uses the selection tracked by
 * SelectionChanged, while a double-click commits the clicked item directly. Both paths build a new
 * ProductIdViewModel_t from the selected ProductRef_t's ProductId.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;

namespace SolvoTra.IODD_Editor.Views.Pages
{
    /// <summary>
    /// Interaction logic for ProductIdSelectorPage.xaml
    /// </summary>
    public partial class ProductIdSelectorPage : Page
    {
        #region Fields

        /// <summary>
        /// Updated on every selection change; it is null until something is selected, which makes
        /// Select show an error.
        /// </summary>
        private ProductRef_t _selectedProductRef;

        /// <summary>
        /// A string dependency property that defaults to an empty string and binds two-way unless a
        /// binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty ProductIdProperty =
            DependencyProperty.Register(nameof(ProductId), typeof(string), typeof(ProductIdSelectorPage),
                                        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion

        #region Properties

        public string ProductId { get => (string)GetValue(ProductIdProperty); set => SetValue(ProductIdProperty, value); }

        public ProductIdViewModel_t OriginalProductId { get; }
        public ConnectionViewModel_t ConnectionViewModel { get; }
        /// <summary>
        /// Fixed at construction; true means commits replace OriginalProductId, and false means
        /// they append.
        /// </summary>
        public bool IsEditing { get; }
        public List<ProductRef_t> AvailableProductIds { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Add mode; the page is its own DataContext so the XAML binds to these properties.
        /// </summary>
        public ProductIdSelectorPage(ConnectionViewModel_t connectionViewModel, List<ProductRef_t> availableProductIds)
        {
            InitializeComponent();

            this.ConnectionViewModel = connectionViewModel ?? throw new ArgumentNullException(nameof(connectionViewModel));
            this.IsEditing = false;
            OriginalProductId = null;

            AvailableProductIds = availableProductIds ?? new List<ProductRef_t>();
            this.ListViewProductIds.ItemsSource = AvailableProductIds;

            this.DataContext = this;
        }

        /// <summary>
        /// Create ProductIdSelectorPage object
        /// </summary>
        /// <param name="connectionViewModel">The connection whose product references are edited</param>
        /// <param name="productId">Current product id to be edited</param>
        /// <param name="availableProductIds">The selectable product ids</param>
        public ProductIdSelectorPage(ConnectionViewModel_t connectionViewModel, ProductIdViewModel_t productId, List<ProductRef_t> availableProductIds)
        {
            InitializeComponent();

            this.ConnectionViewModel = connectionViewModel ?? throw new ArgumentNullException(nameof(connectionViewModel));
            this.IsEditing = true;

            // The entry that ReplaceItem looks for in ProductRefs when a selection is committed.
            this.OriginalProductId = productId ?? throw new ArgumentNullException(nameof(productId));

            AvailableProductIds = availableProductIds ?? new List<ProductRef_t>();
            this.ListViewProductIds.ItemsSource = AvailableProductIds;            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Navigates back only when a navigation service and back history exist; otherwise the page
        /// stays shown.
        /// </summary>
        private void ClosePage()
        {
            //Check if navigation service is not null and we can navigate back
            if (NavigationService != null && NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedProductRef == null)
            {
                MessageBox.Show("The referenced product id is mandatory", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (IsEditing)
            {
                // The replacement is a new view model, so the original object is swapped out
                // rather than changed in place.
                Utility.ReplaceItem(this.ConnectionViewModel.ProductRefs, this.OriginalProductId, new ProductIdViewModel_t(_selectedProductRef.ProductId));
            }
            else
            { 
                this.ConnectionViewModel.ProductRefs.Add(new ProductIdViewModel_t(_selectedProductRef.ProductId));
            }

            ClosePage();
        }

        private void ListViewProductIds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._selectedProductRef = this.ListViewProductIds.SelectedItem as ProductRef_t;
        }

        /// <summary>
        /// Commits without pressing Select; a double-click with no ProductRef_t selected does
        /// nothing.
        /// </summary>
        private void ListViewProductIds_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ListViewProductIds.SelectedItem is ProductRef_t productRef)
            {
                if (IsEditing)
                {
                    Utility.ReplaceItem(this.ConnectionViewModel.ProductRefs, this.OriginalProductId, new ProductIdViewModel_t(productRef.ProductId));
                }
                else
                {
                    this.ConnectionViewModel.ProductRefs.Add(new ProductIdViewModel_t(productRef.ProductId));
                }

                ClosePage();
            }
        }

        #endregion
    }
}
