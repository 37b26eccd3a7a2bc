// Stand-in for Microsoft Excel, which can't be had here. It is the _Application the Excel agent
// hands its workbooks to: it keeps the workbook it was given to show and those it was given to
// print, so that a caller can see what happened; it displays and prints nothing itself.
namespace Microsoft.Office.Interop.Excel
{
    using System.Collections.Generic;

    public class ExcelApplication : _Application
    {
        public bool Visible { get; set; }

        // The workbook opened to be shown.
        public string Workbook;

        // The workbooks sent to the printer, in order.
        public List<string> PrintedWorkbooks = new List<string>();
    }
}
