namespace ExcelX.ExcelLib
{
    using Microsoft.Office.Interop.Excel;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using System.Data;
    using System.IO;

    /// <summary>
    /// Reads and writes the reports' workbooks (.xls) and hands them to Excel to show or print.
    /// </summary>
    public class ExcelAgent
    {
        private const string ReportFolder = @"C:\intex.w\Report\";

        public ExcelApplication _app = new ExcelApplication();
        // The header row, 1-based.
        public int iStart = 1;
        public DataTable DataSource;
        public string Company;
        // The workbook's name under the report folder when it is saved.
        public string strExcelFile;

        private IWorkbook workbook;
        private ISheet sheet;

        public ExcelAgent()
        {
        }

        public ExcelAgent(string file)
        {
            Open(file);
        }

        public void Open(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        public void SetCurrentSheet(string name)
        {
            sheet = workbook.GetSheet(name);
        }

        /// <summary>
        /// DataSource becomes a table named after the sheet with a text column for each header cell
        /// of row iStart, up to max and up to the first empty one; count is their number.
        /// </summary>
        public void loadDataTableColumns(string sheetName, ref int count, int max)
        {
            SetCurrentSheet(sheetName);
            DataSource = new DataTable(sheetName);
            IRow header = sheet.GetRow(iStart - 1);
            for (count = 0; count < max; count++)
            {
                string name = CellText(header, count + 1);
                if (name.Trim() == "")
                {
                    break;
                }
                DataSource.Columns.Add(name);
            }
        }

        /// <summary>
        /// Adds the rows to DataSource as text, stopping at the first row whose first cell is
        /// stopText.
        /// </summary>
        public void ReadRangeValue2DataTable(int firstRow, int lastRow, int firstCol, int lastCol, string stopText)
        {
            for (int r = firstRow; r <= lastRow; r++)
            {
                IRow row = sheet.GetRow(r - 1);
                if (CellText(row, firstCol) == stopText)
                {
                    break;
                }
                DataRow dw = DataSource.NewRow();
                for (int c = firstCol; c <= lastCol; c++)
                {
                    dw[c - firstCol] = CellText(row, c);
                }
                DataSource.Rows.Add(dw);
            }
        }

        /// <summary>
        /// Writes the table's values into the current sheet from firstRow, firstCol (1-based).
        /// </summary>
        public void DataTableToExcel(DataTable table, int firstRow, int firstCol)
        {
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.GetRow(firstRow - 1 + r) ?? sheet.CreateRow(firstRow - 1 + r);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    ICell cell = row.GetCell(firstCol - 1 + c) ?? row.CreateCell(firstCol - 1 + c);
                    cell.SetCellValue(table.Rows[r][c].ToString());
                }
            }
        }

        /// <summary>
        /// Saves the workbook as strExcelFile under the report folder and returns its path.
        /// </summary>
        public string Save()
        {
            string file = ReportFolder + strExcelFile;
            string folder = Path.GetDirectoryName(file);
            if (folder != "")
            {
                Directory.CreateDirectory(folder);
            }
            using (FileStream stream = File.Create(file))
            {
                workbook.Write(stream);
            }
            return file;
        }

        private static string CellText(IRow row, int col)
        {
            ICell cell = row == null ? null : row.GetCell(col - 1);
            return cell == null ? "" : cell.ToString();
        }
    }
}
