using Microsoft.Data.Sqlite;
using ReflectionStudio.Core.Database;
using System;
using System.Data.OracleClient;
using System.IO;
using System.Text;
using WPFExcelReport;
using Xunit;

// The report tests change the current folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// A database made from stubs/INTEX.sql with three sales orders: 11-000100-001, open, whose
    /// finishing order FB-000200-010 has a DI order (with a VW order reserved for it) and a PR order
    /// reserved; 11-000101-001, finished; 11-000102-001, open with no due date, whose finishing
    /// order FB-000202-010 has no lengths and nothing reserved.
    /// </summary>
    internal static class IntexDatabase
    {
        public static readonly string DueDate = DateTime.Today.AddDays(10).ToString("yyyyMMdd");

        // Chinese text as the ERP stores it: its GB2312 bytes read as Latin-1.
        public static string Stored(string text)
        {
            return Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes(text));
        }

        public static ABINFOData Data()
        {
            string file = Path.GetTempFileName();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "INTEX.sql"))
                    + "INSERT INTO KDSTAMM VALUES ('K1', '" + Stored("上海纺织") + "');"
                    + "INSERT INTO WASTAMM VALUES ('A1', 'Denim'), ('A2', 'Twill');"
                    + "INSERT INTO VKPOS (VKPAUFKRS, VKPAUFLFD, VKPAUFPOS, VKPSA, VKPERL, VKPKUNDNR, VKPWUTERM, VKPMENGE1, VKPRESERV, VKPZUGET) VALUES"
                    + " ('11', '000100', '001', '00', 'N', 'K1', " + DueDate + ", 100000, 50000, 0),"
                    + " ('11', '000101', '001', '00', 'J', 'K1', " + DueDate + ", 100000, 50000, 0),"
                    + " ('11', '000102', '001', '00', 'N', 'K1', 0, 100000, 50000, 0);"
                    + "INSERT INTO ABAUFM VALUES ('FB', '000200', '010', '11', '000100', '001', 2, 45720),"
                    + " ('FB', '000201', '010', '11', '000101', '001', 2, 45720), ('FB', '000202', '010', '11', '000102', '001', 0, 0),"
                    + " ('21', '000300', '001', 'FB', '000200', '010', 10, 108000), ('31', '000400', '001', 'FB', '000200', '010', 0, 0),"
                    + " ('41', '000500', '001', '21', '000300', '001', 0, 0);"
                    + "INSERT INTO ABPOS (ABPAUFKRS, ABPAUFLFD, ABPAUFPOS, ABPAUFART, ABPERLKZ, ABPART, ABPVAR, ABPFARBE, ABPSOLLMENGE1, ABPEALFM) VALUES"
                    + " ('FB', '000200', '010', 'FB', ' ', 'A1', '001', '" + Stored("蓝") + "', 100000, 100000),"
                    + " ('FB', '000201', '010', 'FB', ' ', 'A1', '001', '', 100000, 100000),"
                    + " ('FB', '000202', '010', 'FB', ' ', 'A2', '001', '', 0, 0),"
                    + " ('21', '000300', '001', 'DI', ' ', 'A1', '', '', 102000, 105000),"
                    + " ('31', '000400', '001', 'PR', ' ', 'A1', '', '', 0, 0),"
                    + " ('41', '000500', '001', 'VW', ' ', 'A1', '', '', 110000, 115500);"
                    + "INSERT INTO GAAUF VALUES ('21', '000300', '001', 20261201), ('31', '000400', '001', 20261215);";
                command.ExecuteNonQuery();
            }
            return new ABINFOData(new OracleConnection(), new IntexReptServBLClient(file));
        }
    }
}
