namespace ReflectionStudio.Objects
{
    using ExcelX.ExcelLib;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// The base of the Excel reports: after the report has written its sheet, the workbook is
    /// saved and, by PrintType, shown in Excel ("OpenExcel") or printed ("DirectPrint").
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        public virtual void WriteExcelReport(string fileType)
        {
            string file = exAgent.Save();
            if (PrintType == "OpenExcel")
            {
                exAgent._app.Workbook = file;
                exAgent._app.Visible = true;
            }
            if (PrintType == "DirectPrint")
            {
                exAgent._app.PrintedWorkbooks.Add(file);
            }
        }
    }
}
