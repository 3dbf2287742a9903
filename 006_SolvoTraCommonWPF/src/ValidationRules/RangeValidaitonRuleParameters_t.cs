using System.Windows;

namespace SolvoTra.Common.WPF.ValidationRules
{
    /// <summary>
    /// Parameters of RangeValidationRule_t: the number type and the bounds (as text).
    /// A Freezable, so that a view can bind the bounds, for example to GenericRangeViewModel_t.Min and Max.
    /// </summary>
    public class RangeValidaitonRuleParameters_t : Freezable
    {
        public static readonly DependencyProperty NumberTypeProperty = DependencyProperty.Register(
            nameof(NumberType), typeof(RangeValidationRule_t.NumberTypes), typeof(RangeValidaitonRuleParameters_t));

        public static readonly DependencyProperty MinProperty = DependencyProperty.Register(
            nameof(Min), typeof(object), typeof(RangeValidaitonRuleParameters_t));

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register(
            nameof(Max), typeof(object), typeof(RangeValidaitonRuleParameters_t));

        /// <summary>
        /// Type of the validated number.
        /// </summary>
        public RangeValidationRule_t.NumberTypes NumberType
        {
            get { return (RangeValidationRule_t.NumberTypes)GetValue(NumberTypeProperty); }
            set { SetValue(NumberTypeProperty, value); }
        }

        /// <summary>
        /// Lowest accepted value, as text.
        /// </summary>
        public object Min
        {
            get { return GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        /// <summary>
        /// Highest accepted value, as text.
        /// </summary>
        public object Max
        {
            get { return GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new RangeValidaitonRuleParameters_t();
        }
    }
}
