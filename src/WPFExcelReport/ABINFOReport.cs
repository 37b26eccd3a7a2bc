/*
 * Builds the planning tracking workbook from the ABPOS table that ABINFOData produces. The
 * constructor reads the company and file settings from the parameter dictionary and registers the
 * report column names in the inherited list. WriteExcelReport opens a fixed workbook through
 * exAgent and selects the tracking sheet. It then writes the whole table starting at offsets 3 and
 * 1 and hands over to the base report.
 */
namespace WPFExcelReport
{
    using Microsoft.Office.Interop.Excel;
    using ReflectionStudio.Core.Database;
    using ReflectionStudio.Core.Events;
    using ReflectionStudio.Core.Process;
    using ReflectionStudio.Objects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;

    public class ABINFOReport : BaseReport
    {
        private string strCompany = "ZENVAREL";
        private string strExcelFile = "";
        private string sheetName = "";
        private string Standard = "ABINFO";
        /// <summary>
        /// Replaced at the start of WriteExcelReport before any use, so this initial value is never
        /// opened.
        /// </summary>
        private string filePath = @"C:\intex.w\Report\ZENVAREL\ZENVARELPlanningReport.xls";

        public ABINFOReport() { }

        public ABINFOReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            // Both keys must exist, because the Dictionary indexer throws KeyNotFoundException
            // otherwise.
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();

            // Overrides the ExcelFile value just read, so the dictionary entry only has to be
            // present.
            strExcelFile = "ZENVAREL\\ZENVARELPlanningReport.xls";

            #region
            // The inherited columns list takes names that ABINFOData fills or derives, such as
            // REMAINDAYS and FNVKDIFF from the query and PLANFNVWDIFF, VWDIFFAP and ACTWEAVEIN
            // from BuildABPOS.
            columns.Add("VKPWUTERM");
            columns.Add("REMAINDAYS");
            columns.Add("KDKUNDNA");
            columns.Add("VKPLIEFTERM");
            columns.Add("STATUS");

            columns.Add("JSPLANDATE");
            columns.Add("JSACTDATE");
            // VW
            columns.Add("VWPENDDATE");
            columns.Add("VWAENDDATE");
            // YD
            columns.Add("YDPENDDATE");
            columns.Add("YDAENDDATE");
            // WF
            columns.Add("WFPENDDATE");
            columns.Add("WFAENDDATE");
            columns.Add("GRPENDDATE");
            columns.Add("GRAENDDATE");
            // FN
            columns.Add("FNPENDDATE");
            columns.Add("FNAENDDATE");
            columns.Add("VKPAUFNUM");
            columns.Add("VKPPOSTYP");
            columns.Add("VKPNEUDAT");
            columns.Add("ARTICLE");

            columns.Add("VKPMENGE1");
            columns.Add("VKPRESERV");
            columns.Add("ABARESQTY");
            columns.Add("VKPZUGET");
            columns.Add("VKPMEEH");
            columns.Add("ABPBESCHICH");
            columns.Add("FNVKDIFF"); // Diff between Meter and Yards
            columns.Add("SALESREPLAY");
            columns.Add("STDBATCHNO");

            columns.Add("VWFARBE");
            columns.Add("WEFTYARNSTATUS");
            columns.Add("VWORDERNUM");
            columns.Add("GWBORDER");
            columns.Add("FORDERNUM");

            columns.Add("PLANFNVWDIFF");

            columns.Add("VWPSTARTDATE");
            columns.Add("WPRODUCER");
            columns.Add("SPRODUCER");

            columns.Add("SBEAMLENG");
            columns.Add("SBEAMNO");
            columns.Add("SBEAMDATE");
            columns.Add("BMBEM");
            columns.Add("BEAMALENG");
            columns.Add("VWDIFFAP");
            columns.Add("GREIGEPLANLENGTH");
            columns.Add("ACTWEAVEIN");

            columns.Add("GRALENG");
            columns.Add("FPLANLENG");

            columns.Add("FACTLENG");
            columns.Add("FNGRSHRINK");
            #endregion 
        }

        public void FillInExcelData(ArrayList columns, DataTable dtSoruce, int xStart = 3, int yStart = 1)
        {
            try
            {
                // The whole table goes to the agent with the start offsets passed unchanged.
                exAgent.DataTableToExcel(dtSoruce, xStart, yStart);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                // Rethrown after tracing, so WriteExcelReport stops before base.WriteExcelReport
                // runs.
                throw;
            }
        }

        public override void WriteExcelReport(string fileType)
        {
            // Set on the agent before the workbook is opened.
            exAgent.Company = strCompany;
            exAgent.strExcelFile = strExcelFile;
            
            filePath = @"C:\intex.w\Report\Planning\ABINFO.xls";
            exAgent.Open(filePath);
            // Selected before the fill below, which writes through the same agent.
            exAgent.SetCurrentSheet("生产订单跟踪");

            // The table name matches the one GetABPOS assigns. If the DataSet lacks it, the
            // indexer returns null.
            FillInExcelData(columns,dsSource.Tables["ABPOS"],3,1);
            
            // Runs last, after the data has been written.
            base.WriteExcelReport(fileType);
        }
    }
}
