/*
 * A window that hosts a ConnectorDesignerPage in its MainFrame and closes when the page raises
 * OnClose, passing the page's result on as its DialogResult. Callers read the page's connection
 * view model through ConnectionViewModel, and the second constructor also hands an existing
 * connection view model to the page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using SolvoTra.IODD_Editor.Classes;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IODD_Editor.Views.Pages;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    ///     Interaction logic for ConnectorDesignerView.xaml
    /// </summary>
    public partial class ConnectorDesignerView
    {
        private readonly ConnectorDesignerPage _connectorDesignerPage;

        /// <summary>
        /// Read from the page on each access, so after closing it returns whatever the page holds.
        /// </summary>
        public ConnectionViewModel_t ConnectionViewModel => _connectorDesignerPage.ConnectionViewModel;

        /// <summary>
        /// Handler for the page's OnClose event, which supplies the result; the false default
        /// applies only to direct calls.
        /// </summary>
        private void CloseWindow(object sender, bool? dialogResult = false)
        {
            DialogResult = dialogResult;
            Close();
        }

        public ConnectorDesignerView(ObservableCollection<ConnectionViewModel_t> connections,
            List<ProductRef_t> availableProductIds = null)
        {
            // Must run first, because it creates MainFrame, which the last line uses.
            InitializeComponent();
            _connectorDesignerPage = new ConnectorDesignerPage(connections, availableProductIds);
            // Subscribed before navigation, so the page can close the window as soon as it is
            // shown.
            _connectorDesignerPage.OnClose += CloseWindow;
            MainFrame.Navigate(_connectorDesignerPage);
        }

        public ConnectorDesignerView(ObservableCollection<ConnectionViewModel_t> connections,
            ConnectionViewModel_t originalConnectionViewModel,
            List<ProductRef_t> availableProductIds = null)
        {
            InitializeComponent();
            _connectorDesignerPage =
                new ConnectorDesignerPage(connections, originalConnectionViewModel, availableProductIds);
            _connectorDesignerPage.OnClose += CloseWindow;
            MainFrame.Navigate(_connectorDesignerPage);
        }
    }
}
