using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Writes a table to an Excel (.xls) file.
    /// </summary>
    public static class NPOIHelper
    {
        /// <summary>
        /// One sheet: the column names in the first row, then one row per table row.
        /// </summary>
        public static void Export(DataTable table, string sheetName, string fileName)
        {
            var workbook = new HSSFWorkbook();
            var sheet = workbook.CreateSheet(sheetName);
            var header = sheet.CreateRow(0);
            for (int c = 0; c < table.Columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    row.CreateCell(c).SetCellValue(table.Rows[r][c]?.ToString());
                }
            }
            using (var stream = File.Create(fileName))
            {
                workbook.Write(stream);
            }
        }
    }
}
