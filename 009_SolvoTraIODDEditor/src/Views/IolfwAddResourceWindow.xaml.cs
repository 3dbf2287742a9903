using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SolvoTra.IODD_Editor.Views.Pages;
using static SolvoTra.IODD_Editor.User_Controls.IolfwPackagerControl;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaktionslogik für IolfwAddResourceWindow.xaml
    /// </summary>
    public partial class IolfwAddResourceWindow : Window
    {
        /// <summary>
        /// Hardware id keys: a null hardwareId opens the page to add a new key, otherwise the page
        /// edits the given key in the same collection.
        /// </summary>
        public IolfwAddResourceWindow(ObservableCollection<HardwareIdKeyViewModel_t> collection, HardwareIdKeyViewModel_t hardwareId = null)
        {
            // InitializeComponent creates MainFrame, so it must run before any navigation below.
            InitializeComponent();

            // check if hardwareId is not set
            if (hardwareId == null)
            {
                // initialize our page with a new instance of HardwareIdKeyT
                var page = new AddHardwareIdKeyPage(collection);

                // set the window title
                Title = "Add new Hardware Id";

                // Subscribe before navigating so the page's close result always reaches this
                // window as its DialogResult.
                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }
            else
            {
                // initialize our page with the hardwareId
                var page = new AddHardwareIdKeyPage(collection, hardwareId);

                // set the window title
                Title = "Edit Hardware Id";

                // subscribe to the onclose event
                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }
        }

        /// <summary>
        /// Firmware descriptors: a null firmwareDescriptor means adding, otherwise the given
        /// descriptor is edited.
        /// </summary>
        public IolfwAddResourceWindow(ObservableCollection<FirmwareDescriptorViewModel_t> collection, FirmwareDescriptorViewModel_t firmwareDescriptor = null)
        {
            InitializeComponent();

            // check if the firmwareDescriptor is not set
            if (firmwareDescriptor == null)
            {
                // initialize our page with a new instance of FirmwareDescriptorT
                var page = new FirmwareDescriptorPage(collection);

                // set the window title
                Title = "Add new Firmware Description";
                
                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }
            else
            {
                // initialize our page with the firmwareDescriptor
                var page = new FirmwareDescriptorPage(collection, firmwareDescriptor);

                // set the window title
                Title = "Add new Firmware Description";

                //subscribe to the onclose event
                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }

        }

        /// <summary>
        /// Info messages: a null infoMessage means adding, otherwise the given message is edited.
        /// </summary>
        public IolfwAddResourceWindow(ObservableCollection<InfoMessageViewModel_t> collection, InfoMessageViewModel_t infoMessage = null)
        {
            InitializeComponent();

            // check if the infoMessage is not set
            if (infoMessage == null)
            {
                // initialize our page with the collection only
                var page = new FirmwareDescriptorPage(collection);

                // set the window title
                Title = "Add new additional Information.";

                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }
            else
            {
                // initialize our page with infoMessage
                var page = new FirmwareDescriptorPage(collection, infoMessage);

                // set the window title
                Title = "Edit additional information";

                page.OnClose += ErrorDialogPageOnOnClose;

                // navigate to the page
                MainFrame.Navigate(page);
            }
        }

        // ------- events -------

        /// <summary>
        ///     Function subscribed to the OnClose  event of the confirmation dialog page.
        ///     This event is fired to determin the DialogResult of this window and close it.
        /// </summary>
        /// <param name="sender">Always the childwindow that fired the event</param>
        /// <param name="b">bool indicating the DialogResult to this window</param>
        private void ErrorDialogPageOnOnClose(object sender, bool? b)
        {
            // b is whatever the page passed to OnClose. WPF only accepts a DialogResult on a
            // window shown with ShowDialog and throws InvalidOperationException otherwise.
            DialogResult = b;
            Close();
        }
    }
}
