/*
 * Shows the type description and bit length of a single datatype in two text blocks.
 */
using System.Windows.Controls;
using SolvoTra.IOLink.IODD.Datatypes;

namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
    /// <summary>
    /// Interaction logic for SimpleDatatypeRefUserControl.xaml
    /// </summary>
    public partial class SimpleDatatypeRefUserControl : UserControl
    {
        public void SetDatatype(Datatype_t datatype)
        {
            // A null datatype leaves the previously shown texts unchanged.
            if (datatype != null)
            {
                TypeTextBlock.Text = datatype.GetTypeInfo();
                BitLengthTextBlock.Text = datatype.GetBitLength().ToString();
            }
        }

        public SimpleDatatypeRefUserControl()
        {
            InitializeComponent();
        }
    }
}
