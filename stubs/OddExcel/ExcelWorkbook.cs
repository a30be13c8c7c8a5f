// Stand-in for OddExcel's ExcelWorkbook: LoadFromPath reads every sheet of an .xlsx file through the
// ExcelDataReader package.
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace OddExcel
{
    public class ExcelWorkbook
    {
        /// <summary>The sheets in the workbook's order.</summary>
        public ExcelSheet[] workSheets;

        public static ExcelWorkbook LoadFromPath(string path)
        {
            // ExcelDataReader asks for code page 1252 when it starts, which .NET only has with this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            List<ExcelSheet> sheets = new List<ExcelSheet>();
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int x = 0; x < row.Length; x++)
                        {
                            row[x] = reader.GetValue(x);
                        }
                        rows.Add(row);
                    }
                    sheets.Add(new ExcelSheet(rows));
                }
                while (reader.NextResult());
            }

            ExcelWorkbook workbook = new ExcelWorkbook();
            workbook.workSheets = sheets.ToArray();
            return workbook;
        }
    }
}
