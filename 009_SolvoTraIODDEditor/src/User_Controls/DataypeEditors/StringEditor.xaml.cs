using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolvoTra.IODD_Editor.Interfaces;
using SolvoTra.IODD_Editor.ViewModels;
using SolvoTra.IOLink.IODD.Datatypes;
using SolvoTra.IOLink.IODD.Types;


namespace SolvoTra.IODD_Editor.User_Controls.DataypeEditors
{
	/// <summary>
	/// Interaction logic for StringEditor.xaml
	/// </summary>
	public partial class StringEditor : UserControl, IDatatypeEditor
	{
		/// <summary>
		/// Call this method to reset the control.
		/// </summary>
		public void ResetEditor()
		{
            // Reset control content
            ViewModel.StringDatatype = new String_t();

			// Inform the caller about the modified datatype
			DatatypeChanged?.Invoke();
		}

		/// <summary>
		/// Call this method to get the currently configured datatype from the control.
		/// </summary>
		public Datatype_t GetDatatype()
		{
			// This returns the same instance the control edits, not a snapshot.
			return ViewModel.StringDatatype;
		}

		/// <summary>
		/// Call this method to set a datatype to the control.
		/// The control content will be updated.
		/// </summary>
		/// <exception cref="Exception"></exception>
		public void SetDatatype(Datatype_t datatype)
		{
			// This is an exact type match, so subclasses of String_t are rejected. A null datatype
			// throws before the check can run.
			if (datatype.GetType() != typeof(String_t))
				throw new Exception("Invalid datatype, String_t is expected.");
            // The passed object itself is kept, so edits made in the control change the caller's
            // instance.
            ViewModel.StringDatatype = (String_t)datatype;

			// Inform the caller about the modified datatype
			DatatypeChanged?.Invoke();
		}


		protected sealed class StringEditorViewModel_t : ViewModelBase_t
		{
			public int FixedLength
			{
				get { return StringDatatype.FixedLength; }
				set
				{
					StringDatatype.FixedLength = value;
					OnPropertyChanged(nameof(FixedLength));
				}
			}

			public int EncodingComboboxIndex
			{
				get
				{
					// Every encoding other than UTF8 shows as index 1. The setter maps any index
					// other than 0 to USACII.
					if (StringDatatype.Encoding == StringEncoding.UTF8)
						return 0;
					else
						return 1;
				}

				set
				{
					if (value == 0)
						StringDatatype.Encoding = StringEncoding.UTF8;
					else
						StringDatatype.Encoding = StringEncoding.USACII;
					OnPropertyChanged(nameof(EncodingComboboxIndex));
				}
			}

            private String_t _stringDatatype = new String_t();
            public String_t StringDatatype
            {
                get
                {
                    return _stringDatatype;
                }
                set
                {
                    // Raising change for both dependent properties makes the bound controls
                    // re-read the new object.
                    _stringDatatype = value;
					OnPropertyChanged(nameof(FixedLength));
					OnPropertyChanged(nameof(EncodingComboboxIndex));
				}
            }
		}

		protected StringEditorViewModel_t ViewModel { get; set; } = new StringEditorViewModel_t();

		public event OnDatatypeChanged DatatypeChanged;

		public StringEditor()
		{
			InitializeComponent();
			this.DataContext = ViewModel;
		}

		private void UserInterface_Changed(object sender, MouseEventArgs e)
		{
			// Setting the properties raises no DatatypeChanged, so callers are told only through
			// these UI events.
			DatatypeChanged?.Invoke();
		}
	}
}
