// Stand-in for OddExcel's ExcelSheet: the cells of one sheet, addressed by zero-based column (x) and
// row (y), row 0 being the sheet's first row and column 0 its column A.
using System.Collections.Generic;

namespace OddExcel
{
    public class ExcelSheet
    {
        private readonly List<object[]> rows;

        /// <summary>Number of columns: the widest row.</summary>
        public int sizeX { get; private set; }

        /// <summary>Number of rows.</summary>
        public int sizeY { get { return rows.Count; } }

        /// <summary>True when no cell of the sheet holds anything.</summary>
        public bool empty { get; private set; }

        internal ExcelSheet(List<object[]> rows)
        {
            this.rows = rows;
            empty = true;
            foreach (object[] row in rows)
            {
                if (row.Length > sizeX)
                {
                    sizeX = row.Length;
                }
                for (int x = 0; x < row.Length; x++)
                {
                    if (HasValue(row[x]))
                    {
                        empty = false;
                    }
                }
            }
        }

        /// <summary>The cell at column x, row y, or null when it is empty or outside the sheet.</summary>
        public ExcelData GetDataFromCoordinate(int x, int y)
        {
            if (y < 0 || y >= rows.Count || x < 0 || x >= rows[y].Length || !HasValue(rows[y][x]))
            {
                return null;
            }
            return new ExcelData(rows[y][x]);
        }

        private static bool HasValue(object value)
        {
            return value != null && !(value is string && ((string)value).Length == 0);
        }
    }
}
