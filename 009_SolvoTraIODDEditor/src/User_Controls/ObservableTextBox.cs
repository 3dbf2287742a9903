/*
 * A TextBox that raises TextValueChanged on losing focus only if its text differs, by ordinal
 * comparison, from the text it held when it got focus; null text is treated as empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace SolvoTra.IODD_Editor.User_Controls
{
	public class ObservableTextBox : TextBox
	{
		private String _oldValue = String.Empty;
		private String _newValue = String.Empty;
		public event EventHandler TextValueChanged;

		protected override void OnGotFocus(RoutedEventArgs e)
		{
            this._oldValue = Text ?? String.Empty;
            base.OnGotFocus(e);
		}

        protected override void OnLostFocus(RoutedEventArgs e)
        {
			this._newValue = Text ?? String.Empty;
            if (this._oldValue.Equals(this._newValue, StringComparison.Ordinal) == false)
            {
                this.TextValueChanged?.Invoke(this, e);
            }

            base.OnLostFocus(e);
        }
    }
}
