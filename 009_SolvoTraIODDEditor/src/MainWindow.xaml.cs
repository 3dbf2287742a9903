using System.Windows;
using SolvoTra.IODD_Editor.Interfaces;

namespace IODD_Editor
{
    /// <summary>
    /// The editor's main window.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The folder of the open IODD.
        /// </summary>
        public static string FolderPath;

        /// <summary>
        /// The message log the views write their notifications to.
        /// </summary>
        public static ILogger MessageLogger;
    }
}
