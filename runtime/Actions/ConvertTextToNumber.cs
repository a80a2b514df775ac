using System;
using System.Globalization;

namespace WinAutomation.Actions.Runtime.TextActions
{
    /// <summary>
    /// The Convert Text to Number action.
    /// </summary>
    public static class ConvertTextToNumber
    {
        /// <summary>
        /// Returns the number that the text holds, read in the invariant culture.
        /// </summary>
        public static decimal Execute(string text)
        {
            decimal number;
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new ArgumentException("There is no text to convert to a number.");
            }
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException("The text '" + text + "' is not a number.");
            }
            return number;
        }
    }
}
