/*
 * Collects three paths for a merge: a bridge IODD file, a device IODD file and an output folder.
 * Each path comes from a Windows Forms file or folder dialog, or from a file dragged onto a text
 * box.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for WirelessBridgeDeviceMerger.xaml
    /// </summary>
    public partial class WirelessBridgeDeviceMerger
    {

        public WirelessBridgeDeviceMerger()
        {
            InitializeComponent();
        }

        private string SelectFile()
        {
            var openFileDialog = new OpenFileDialog
                                 {
                                     FileName = string.Empty,
                                     Title    = "Select the IODD File"
                                 };

            // A cancelled dialog or a path that no longer exists yields an empty string, so the
            // caller's text box is cleared rather than left with its earlier value.
            return openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && File.Exists(openFileDialog.FileName)
                       ? openFileDialog.FileName
                       : string.Empty;
        }

        private string SelectFolder()
        {
            var openFolderDialog = new FolderBrowserDialog();

            // Same rule as SelectFile: only an existing folder is returned, otherwise an empty
            // string.
            return openFolderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Directory.Exists(openFolderDialog.SelectedPath)
                       ? openFolderDialog.SelectedPath
                       : string.Empty;
        }
        
        #region Event Handling
        private void ButtonSelectBridgeIodd_Click(object sender, RoutedEventArgs e)
        {
            TextBoxBridgeIodd.Text = SelectFile();
        }

        private void ButtonSelectDeviceIodd_Click(object sender, RoutedEventArgs e)
        {
            TextBoxDeviceIodd.Text = SelectFile();
        }

        private void ButtonSelectIodd_Click(object sender, RoutedEventArgs e)
        {
            // This box receives a folder, not a file, because SelectFolder is used.
            TextBoxMergedIodd.Text = SelectFolder();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonMerge_Click(object sender, RoutedEventArgs e)
        {
        }
        
        /// <summary>
        /// Takes its target from sender, so one handler can serve all three path boxes; drops
        /// carrying no file list leave the text unchanged.
        /// </summary>
        private void TextBoxPath_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Verify that the data can be cast
            if (!(e.Data.GetData(System.Windows.DataFormats.FileDrop) is string[] files))
                return;

            // Get only the first filename
            var filename = files.FirstOrDefault();
            // FirstOrDefault gives null for an empty file array, which is ignored.
            if (filename == null)
                return;

            // Verify that the Sender is a TextBox
            if (!(sender is System.Windows.Controls.TextBox textBox))
                return;

            // Set the content of the TextBox
            textBox.Text = filename;
        }
        
        #endregion
    }
}
