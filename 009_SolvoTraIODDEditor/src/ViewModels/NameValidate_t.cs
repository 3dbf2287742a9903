/*
 * A WPF validation rule that accepts text starting with a letter and ending with a letter or
 * digit, with only letters, digits, spaces, underscores and hyphens between.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace SolvoTra.IODD_Editor.ViewModels
{
    public class NameValidate_t : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // At least two characters are needed, so "A" fails while "A1" and "Ab c" pass.
            string rgx = "^[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]$";

            if(!Regex.IsMatch(value.ToString(), rgx))
            {
                return new ValidationResult(false, "The value should match with the ^[A-Za-z][A-Za-z0-9 _-]*[A-Za-z0-9]$ regural expression.");
            }

            return ValidationResult.ValidResult;
        }
    }
}
