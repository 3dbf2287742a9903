/*
 * A plain WPF window whose code-behind does nothing beyond InitializeComponent, so its content and
 * behavior come from its XAML.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    ///     Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow
    {
        #region Constructors

        public DialogWindow()
        {
            InitializeComponent();
        }

        #endregion
    }
}
