// Stand-in for MahApps.Metro's NumericUpDown (the MahApps.Metro library is not available here):
// a text box with up and down buttons whose Value is kept between Minimum and Maximum.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Numeric input: a text box and two buttons that step the value by one.
    /// The value is clamped to [Minimum, Maximum]; an empty text gives a null value.
    /// </summary>
    public class NumericUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValueToRange));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MaxValue, OnRangeChanged, CoerceMaximum));

        private readonly Grid _root = new Grid();
        private readonly TextBox _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        /// <summary>
        /// The parts are built in code and drawn as one visual child, not from a control template
        /// as in MahApps.Metro, so a style that sets Template changes nothing here.
        /// </summary>
        public NumericUpDown()
        {
            _root.ColumnDefinitions.Add(new ColumnDefinition());
            _root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _root.RowDefinitions.Add(new RowDefinition());
            _root.RowDefinitions.Add(new RowDefinition());

            Grid.SetRowSpan(_textBox, 2);
            _root.Children.Add(_textBox);
            // The step is always 1 in this stub, while MahApps.Metro steps by its settable
            // Interval property, whose default is 1.
            _root.Children.Add(CreateStepButton("\u25B2", 1.0, 0));
            _root.Children.Add(CreateStepButton("\u25BC", -1.0, 1));

            _textBox.LostFocus += (sender, e) => CommitText();
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            AddVisualChild(_root);
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _root;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _root.Measure(constraint);
            return _root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private RepeatButton CreateStepButton(string symbol, double step, int row)
        {
            RepeatButton button = new RepeatButton { Content = symbol, FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            Grid.SetColumn(button, 1);
            Grid.SetRow(button, row);
            button.Click += (sender, e) => Step(step);
            return button;
        }

        private void Step(double step)
        {
            CommitText();
            Value = (Value ?? 0.0) + step;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Step(e.Key == Key.Up ? 1.0 : -1.0);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Takes the typed text as the new value; a text that is no number is replaced by the current value.
        /// </summary>
        private void CommitText()
        {
            double parsed;
            if (string.IsNullOrWhiteSpace(_textBox.Text))
            {
                Value = null;
            }
            else if (double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed))
            {
                Value = parsed;
            }
            ShowValue();
        }

        private void ShowValue()
        {
            // The text always uses the value's current-culture ToString, whereas MahApps.Metro can
            // format it through its StringFormat property.
            _textBox.Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        private static object CoerceValueToRange(DependencyObject d, object baseValue)
        {
            NumericUpDown control = (NumericUpDown)d;
            double? value = (double?)baseValue;
            if (!value.HasValue)
            {
                return null;
            }
            return Math.Max(control.Minimum, Math.Min(control.Maximum, value.Value));
        }

        private static object CoerceMaximum(DependencyObject d, object baseValue)
        {
            return Math.Max(((NumericUpDown)d).Minimum, (double)baseValue);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(MaximumProperty);
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown)d).ShowValue();
        }
    }
}
