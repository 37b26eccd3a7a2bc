/*
 * Builds the start's parameters from the application settings, sets up the report page with them
 * and runs it as the content of a WPF application's window.
 */
namespace WPFExcelReport
{
    using ReflectionStudio.Core.Database;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.OracleClient;
    using System.Windows;

    /// <summary>
    /// The start: reads the settings, sets up the production tracking page and shows it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WPF needs the main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(ConfigurationManager.AppSettings["OracleDB"]);
            dicParamater["proxy"] = new IntexReptServBLClient(ConfigurationManager.AppSettings["IntexReptServDB"]);
            dicParamater["Company"] = ConfigurationManager.AppSettings["Company"];
            dicParamater["ExcelFile"] = ConfigurationManager.AppSettings["ExcelFile"];
            ABINFO page = new ABINFO();
            // SetUp comes first because the window's title is read from the page afterwards.
            page.SetUp(dicParamater);
            new Application().Run(new Window { Title = page.Title, Content = page });
        }
    }
}
