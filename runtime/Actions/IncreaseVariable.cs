using System;
using System.Globalization;

namespace WinAutomation.Actions.Runtime.VariablesActions
{
    /// <summary>
    /// The Increase Variable action.
    /// </summary>
    public static class IncreaseVariable
    {
        /// <summary>
        /// Returns the variable's numeric value increased by the given amount.
        /// </summary>
        public static decimal Execute(object value, object increaseBy)
        {
            return Convert.ToDecimal(value, CultureInfo.InvariantCulture) + Convert.ToDecimal(increaseBy, CultureInfo.InvariantCulture);
        }
    }
}
