/*
 * Asks the user for a datatype id, pre-filled with the prefix from the user settings. The id is
 * written into the given datatype only when it is non-empty and not already used in the supplied
 * list. Save runs both checks, assigns the Id and closes with true. Cancel closes with false and
 * leaves the model untouched. Callers read DatatypeModel afterwards.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IODD_Editor.Classes;

namespace SolvoTra.IODD_Editor.Views
{
    /// <summary>
    /// Interaction logic for DatatypeIdWindow.xaml
    /// </summary>
    public partial class DatatypeIdWindow : Window
    {
        /// <summary>
        /// Two-way by default with an empty default value; the save logic reads the text box
        /// directly rather than this property.
        /// </summary>
        public static readonly DependencyProperty DataTypeIdProperty = DependencyProperty.Register(
          "DataTypeId",
          typeof(string),
          typeof(DatatypeIdWindow),
          new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly Datatype_t _datatypeModel;
        private readonly List<Datatype_t> _datatypeCollection;

        public string DataTypeId
        {
            get { return (string)this.GetValue(DataTypeIdProperty); }
            set { this.SetValue(DataTypeIdProperty, value); }
        }

        public Datatype_t DatatypeModel
        {
            get
            {
                return _datatypeModel;
            }
        }

        public DatatypeIdWindow(Datatype_t datatype, List<Datatype_t> datatypeCollection = null, string defaultId = null)
        {
            // A null list becomes an empty one, so the duplicate check on save needs no null test.
            _datatypeCollection = datatypeCollection ?? new List<Datatype_t>();
            // Throws before InitializeComponent, so no UI is built when no datatype is given.
            _datatypeModel = datatype ?? throw new ArgumentNullException("datatype");
            InitializeComponent();
            // For example, prefix "DT_" and defaultId "Speed" give "DT_Speed"; without a defaultId
            // the box holds only "DT_".
            TextBoxDatatypeId.Text = defaultId != null ? (ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix + defaultId) : ApplicationSettings_t.GetInstance().UserSettings.DatatypePrefix;
            ButtonSave.Focus();

            DataContext = this;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TextBoxDatatypeId.Text))
            {
                MessageBox.Show("The Id for the data type is mandatory.", "Error");
                return;
            }

            // Exact, case-sensitive comparison, so "dt_a" and "DT_A" are treated as different ids.
            if (_datatypeCollection.Exists(x => x.Id.Equals(TextBoxDatatypeId.Text)))
            {
                MessageBox.Show("The specified Id already exists in the data type collection.", "Error");
                return;
            }

            // The model changes only after both checks pass.
            _datatypeModel.Id = TextBoxDatatypeId.Text;
            DialogResult = true;
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void TextBoxDatatypeId_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

        }
    }
}
