using System;
using System.Globalization;

namespace WinAutomation.Actions.Runtime.Conditionals
{
    /// <summary>
    /// The If action; its End If is the end of the block it guards.
    /// </summary>
    public static class If
    {
        /// <summary>
        /// Whether the first operand is greater than the second, both compared as numbers.
        /// </summary>
        public static bool IsGreaterThan(object firstOperand, object secondOperand)
        {
            return Convert.ToDecimal(firstOperand, CultureInfo.InvariantCulture) > Convert.ToDecimal(secondOperand, CultureInfo.InvariantCulture);
        }
    }
}
