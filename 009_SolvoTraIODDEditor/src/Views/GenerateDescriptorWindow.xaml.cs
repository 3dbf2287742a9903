/*
 * A window that displays a given text in its TextEditor control and closes on the close button.
 * The constructor only stores the text, and it reaches the editor when the Loaded event fires.
 */
using System.Windows;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for GenerateDescriptorWindow.xaml
    /// </summary>
    public partial class GenerateDescriptorWindow : Window
    {
        private string startText = "";

        /// <summary>
        /// Constructor
        /// </summary>
        public GenerateDescriptorWindow(string startText)
        {
            this.InitializeComponent();
            this.startText = startText;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextEditor.Text = this.startText;
        }
    }
}
