namespace WPFExcelReport
{
    using ReflectionStudio.Core.Process;
    using System.Collections;
    using System.Data;
    using System.Data.OracleClient;

    /// <summary>
    /// Weaving order lookups: an order's ABPOS row, its yarn lines and the orders reserved for it.
    /// The order queries here serve the other order lookups too.
    /// </summary>
    public class AB55AV95Data : BaseFunction
    {
        /// <summary>
        /// Table ABPOS with the ABPOS row of the order in ABPAUFKRS/ABPAUFLFD/ABPAUFPOS.
        /// </summary>
        public DataSet GetABPOS(DataRow dwABPOS)
        {
            return GetOrder(OrderKey(dwABPOS, "ABPAUF")).DataSet;
        }

        /// <summary>
        /// Table GAAUF: the yarn lines of the weaving order in WBAUFKRS/WBAUFLFD/WBAUFPOS with their
        /// date ZUNEUDAT (yyyyMMdd).
        /// </summary>
        public DataSet GetMATYARNINFO(DataRow dwUIABPOS, DataRow dwABPOS)
        {
            return Query("SELECT ZUNEUDAT FROM GAAUF WHERE GAAUFKRS = :KRS AND GAAUFLFD = :LFD AND GAAUFPOS = :POS",
                OrderKey(dwUIABPOS, "WBAUF"), "GAAUF").DataSet;
        }

        /// <summary>
        /// Table RESERVEDORDER: the orders reserved for OrderNum ("KK-LLLLLL-PPP"). GRALENG becomes
        /// that order's actual length. The lists are left alone: the caller is walking one of them.
        /// </summary>
        public DataSet GetReservedOrder(DataRow dwABPOS, ref ArrayList listDIOrder, ref ArrayList listPROrder, string OrderNum)
        {
            foreach (DataRow row in GetOrder(OrderNum).Rows)
            {
                dwABPOS["GRALENG"] = row["ABPEALFM"];
            }
            return GetReserved(OrderNum).DataSet;
        }

        /// <summary>
        /// The key "KK-LLLLLL-PPP" of the order in the row's [prefix]KRS/LFD/POS.
        /// </summary>
        internal static string OrderKey(DataRow row, string prefix)
        {
            return row[prefix + "KRS"] + "-" + row[prefix + "LFD"] + "-" + row[prefix + "POS"];
        }

        /// <summary>
        /// The ABPOS row of the order, its planned (ABPSOLLMENGE1) and actual (ABPEALFM) lengths
        /// divided by 100.
        /// </summary>
        internal DataTable GetOrder(string OrderNum)
        {
            DataTable table = Query("SELECT ABPAUFART, ABPAUFKRS, ABPAUFLFD, ABPAUFPOS, ABPSOLLMENGE1, ABPEALFM FROM ABPOS"
                + " WHERE ABPAUFKRS = :KRS AND ABPAUFLFD = :LFD AND ABPAUFPOS = :POS", OrderNum, "ABPOS");
            DivideBy100(table, new Queue(new string[] { "ABPSOLLMENGE1", "ABPEALFM" }));
            return table;
        }

        /// <summary>
        /// The orders reserved for the order, with their type and the pieces reserved.
        /// </summary>
        internal DataTable GetReserved(string OrderNum)
        {
            return Query("SELECT P.ABPAUFART, P.ABPAUFKRS, P.ABPAUFLFD, P.ABPAUFPOS, A.ABASANZSTK, A.ABASSTKLG FROM ABAUFM A"
                + " JOIN ABPOS P ON A.ABAAUFKRS = P.ABPAUFKRS AND A.ABAAUFLFD = P.ABPAUFLFD AND A.ABAAUFPOS = P.ABPAUFPOS"
                + " WHERE A.ABAVKAUFKRS = :KRS AND A.ABAVKAUFLFD = :LFD AND A.ABAVKAUFPOS = :POS", OrderNum, "RESERVEDORDER");
        }

        private DataTable Query(string sql, string OrderNum, string tableName)
        {
            OracleCommand cmd = this.OracleDB.CreateCommand();
            cmd.CommandText = sql;
            cmd.Parameters.Add("KRS", OracleType.VarChar).Value = OrderNum.Substring(0, 2);
            cmd.Parameters.Add("LFD", OracleType.VarChar).Value = OrderNum.Substring(3, 6);
            cmd.Parameters.Add("POS", OracleType.VarChar).Value = OrderNum.Substring(10, 3);
            DataTable table = base.Connect2Proxy(cmd).Tables[0];
            table.TableName = tableName;
            base.SetDefault(table);
            return table;
        }
    }
}
