/*
 * Tests reading a planning report template into a DataTable and writing that table back out as a
 * report. Each test instance works in a fresh temp folder holding a copy of the shipped template.
 * ReadAsSetUp loads the sheet's header columns and data rows. One test rewrites the template and
 * checks what is read. The other sends a read table through ABINFOReport under three print types,
 * then inspects the saved report, each agent's app and the unchanged template.
 */
using ExcelX.ExcelLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// Runs in a folder of its own, where the report folder's Windows paths are plain file names.
    /// </summary>
    public class ReportTests
    {
        private const string Template = @"C:\intex.w\Report\Planning\ABINFO.xls";
        private const string Report = @"C:\intex.w\Report\ZENVAREL\ZENVARELPlanningReport.xls";

        private readonly Dictionary<string, object> dicParamater = new Dictionary<string, object>
        {
            { "Company", "ZENVAREL" }, { "ExcelFile", "" }
        };

        public ReportTests()
        {
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ABINFO.xls");
            // The current directory is changed before the copy so that Template resolves inside
            // the new folder, and a new Guid folder means File.Copy never meets an existing
            // target.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.Copy(shipped, Template);
        }

        private static ExcelAgent ReadAsSetUp()
        {
            ExcelAgent agent = new ExcelAgent(Template);
            agent.iStart = 2;
            int iColCount = 0;
            // Up to 100 columns are taken from the sheet's header, then rows 3 to 2000 are read
            // across the columns found.
            agent.loadDataTableColumns("生产订单跟踪", ref iColCount, 100);
            agent.ReadRangeValue2DataTable(3, 2000, 1, iColCount, "");
            return agent;
        }

        [Fact]
        public void TheTemplateReadsUpToTheFirstBlankRowAndItsXmlKeepsItsTable()
        {
            // Even with no data rows the written schema lets ReadXml rebuild the table, so
            // Tables[0] exists with zero rows.
            DataSet empty = new DataSet();
            ReadAsSetUp().DataSource.WriteXml("ABINFO.XML", XmlWriteMode.WriteSchema);
            empty.ReadXml("ABINFO.XML");
            Assert.Equal(0, empty.Tables[0].Rows.Count);

            // Two rows, a blank one and one after it.
            HSSFWorkbook workbook;
            // The read stream is closed before File.Create truncates the same file, which works
            // because HSSFWorkbook has already loaded it.
            using (FileStream stream = File.OpenRead(Template))
            {
                workbook = new HSSFWorkbook(stream);
            }
            ISheet sheet = workbook.GetSheet("生产订单跟踪");
            // Zero-based row 2 is sheet row 3, the first data row. Row 4 stays blank, so the date
            // in row 5 is never read, giving 20261223 with an empty REMAINDAYS, then 20261224 with
            // 9.
            sheet.CreateRow(2).CreateCell(0).SetCellValue("20261223");
            sheet.CreateRow(3).CreateCell(1).SetCellValue("9");
            sheet.GetRow(3).CreateCell(0).SetCellValue("20261224");
            sheet.CreateRow(5).CreateCell(0).SetCellValue("20261225");
            using (FileStream stream = File.Create(Template))
            {
                workbook.Write(stream);
            }

            DataTable table = ReadAsSetUp().DataSource;

            Assert.Equal(new ABINFOReport(dicParamater).columns.Cast<string>(), table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "20261223", "20261224" }, table.Rows.Cast<DataRow>().Select(r => r["VKPWUTERM"].ToString()));
            Assert.Equal(new[] { "", "9" }, table.Rows.Cast<DataRow>().Select(r => r["REMAINDAYS"].ToString()));
        }

        private ExcelAgent WriteReport(string PrintType, DataSet source)
        {
            // Each call builds a new agent and hides its app, so each print type is checked on its
            // own agent.
            ABINFOData data = new ABINFOData(dicParamater);
            data.exAgent._app.Visible = false;
            ABINFOReport report = new ABINFOReport(dicParamater);
            report.dsSource = source;
            report.PrintType = PrintType;
            report.exAgent = data.exAgent;
            report.WriteExcelReport("EXCEL");
            return data.exAgent;
        }

        [Fact]
        public void TheReportIsSavedPrintedOrShownAndTheTemplateStays()
        {
            byte[] template = File.ReadAllBytes(Template);
            DataSet source = new DataSet();
            DataTable table = ReadAsSetUp().DataSource;
            table.TableName = "ABPOS";
            source.Tables.Add(table);
            // The values fill the first two columns, VKPWUTERM and REMAINDAYS.
            table.Rows.Add("20261223", "9");

            ExcelAgent saved = WriteReport("JustExcel", source);
            ExcelAgent printed = WriteReport("DirectPrint", source);
            ExcelAgent shown = WriteReport("OpenExcel", source);

            ISheet sheet;
            // All three calls write the same Report path, which is read once here.
            using (FileStream stream = File.OpenRead(Report))
            {
                sheet = new HSSFWorkbook(stream).GetSheet("生产订单跟踪");
            }
            Assert.Equal("VKPWUTERM", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal("20261223", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal("9", sheet.GetRow(2).GetCell(1).StringCellValue);
            Assert.False(saved._app.Visible);
            Assert.Empty(saved._app.PrintedWorkbooks);
            Assert.Equal(new[] { Report }, printed._app.PrintedWorkbooks);
            Assert.False(printed._app.Visible);
            Assert.True(shown._app.Visible);
            Assert.Equal(Report, shown._app.Workbook);
            Assert.Equal(template, File.ReadAllBytes(Template));
        }
    }
}
