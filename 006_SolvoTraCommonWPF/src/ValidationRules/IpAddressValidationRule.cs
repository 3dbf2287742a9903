using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Controls;

namespace SolvoTra.Common.WPF.ValidationRules
{
    /// <summary>
    /// Validates the IP user interface Input.
    /// </summary>
    public sealed class IpAddressValidationRule : ValidationRule
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IpAddressValidationRule()
        {
        }

        /// <summary>
        /// Validation method.
        /// </summary>
        /// <param name="value">Value to be validated.</param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // TryParse alone also accepts short forms such as "10.1" and IPv6 such as "::1".
                // Requiring exactly three dots turns those away.
                if (!IPAddress.TryParse((string)value, out IPAddress address) || ((string)value).Count(c => c == '.') != 3)
                {
                    return new ValidationResult(false, @"IP Address format is incorrect.");
                }
                return ValidationResult.ValidResult;
            }
            catch (Exception)
            {
                // A value that is not a string fails the cast. It is reported with the same
                // message as a bad format.
                return new ValidationResult(false, @"IP Address format is incorrect.");
            }
        }
    }
}
