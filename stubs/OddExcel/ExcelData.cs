// Stand-in for OddExcel's ExcelData: the value of one non-empty cell.
using System;
using System.Globalization;

namespace OddExcel
{
    public class ExcelData
    {
        private readonly object value;

        internal ExcelData(object value)
        {
            this.value = value;
        }

        /// <summary>The cell as text; numbers are written with '.' as the decimal point.</summary>
        public string GetString()
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
