namespace ReflectionStudio.Core.Process
{
    using ExcelX.ExcelLib;
    using ReflectionStudio.Core.Database;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using System.Windows.Controls;

    /// <summary>
    /// The base of the data classes: the connection and report service they query through, the
    /// page's data set and the helpers they share.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public INTEXDataSet setUI;
        public DataSet setResult;
        public ExcelAgent exAgent;
        public string ABPOS;
        public string Name;
        public int ThreadID;

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        public BaseFunction(OracleConnection _OracleDB, IntexReptServBLClient _proxy, string _UserID)
        {
            OracleDB = _OracleDB;
            proxy = _proxy;
        }

        /// <summary>
        /// Runs the command's text with its parameters through the report service.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand cmd)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            foreach (OracleParameter parameter in cmd.Parameters)
            {
                parameters[parameter.ParameterName] = parameter.Value;
            }
            return proxy.QueryData(cmd.CommandText, parameters);
        }

        /// <summary>
        /// Replaces DBNull with "" in text columns and with 0 in the others.
        /// </summary>
        public void SetDefault(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (row[column] == DBNull.Value)
                    {
                        row[column] = column.DataType == typeof(string) ? (object)"" : Convert.ChangeType(0, column.DataType);
                    }
                }
            }
        }

        public void DivideBy100(DataTable table, Queue columnNames)
        {
            foreach (string columnName in columnNames)
            {
                foreach (DataRow row in table.Rows)
                {
                    row[columnName] = Convert.ToDecimal(row[columnName]) / 100;
                }
            }
        }

        public string Right(string text, int length)
        {
            return text.Length > length ? text.Substring(text.Length - length) : text;
        }

        /// <summary>
        /// The date chosen in the DatePicker as yyyyMMdd, "" when none is.
        /// </summary>
        public string GetDate(object sender)
        {
            DateTime? date = ((DatePicker)sender).SelectedDate;
            return date.HasValue ? date.Value.ToString("yyyyMMdd") : "";
        }

        /// <summary>
        /// Table WASTAMM, the article master: the row's article (ABPART), or every article when
        /// the row is null.
        /// </summary>
        public DataSet GetWASTAMM(DataRow dwData)
        {
            OracleCommand cmd = OracleDB.CreateCommand();
            cmd.CommandText = "SELECT WAART, WABEZ FROM WASTAMM";
            if (dwData != null)
            {
                cmd.CommandText += " WHERE WAART = :WAART";
                cmd.Parameters.Add("WAART", OracleType.VarChar).Value = dwData["ABPART"];
            }
            DataSet set = Connect2Proxy(cmd);
            set.Tables[0].TableName = "WASTAMM";
            return set;
        }

        public virtual void BuildABPOS(DataRow dwABPOS)
        {
        }
    }
}
