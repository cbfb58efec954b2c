using System;
using System.Data;
using System.Globalization;

namespace GarroNix.Tools
{
    /// <summary>
    /// Applies the conversion formulas of the gauge definitions, e.g. "x*10" or "(x-40)/2"
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// Calculates an arithmetic expression in x for the given value of x
        /// </summary>
        /// <param name="operation">The expression, with x standing for the value</param>
        /// <param name="value">The value of x</param>
        /// <returns>The result of the expression</returns>
        public static double Calculate(string operation, double value)
        {
            string expression = operation.Replace("x", "(" + value.ToString("R", CultureInfo.InvariantCulture) + ")");
            return Convert.ToDouble(new DataTable().Compute(expression, null), CultureInfo.InvariantCulture);
        }
    }
}
