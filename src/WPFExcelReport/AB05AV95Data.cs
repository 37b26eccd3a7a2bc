namespace WPFExcelReport
{
    using ReflectionStudio.Core.Process;
    using System;
    using System.Collections;
    using System.Data;

    /// <summary>
    /// Finishing order lookups: the orders reserved for a finishing order.
    /// </summary>
    public class AB05AV95Data : BaseFunction
    {
        /// <summary>
        /// Adds the DI and PR orders reserved for the finishing order in ABPAUFKRS/ABPAUFLFD/ABPAUFPOS
        /// to the lists as "KK-LLLLLL-PPP", and writes the greige metres reserved (GMETER) and the
        /// finishing order's actual length (FMETER).
        /// </summary>
        public void GetReservedOrder(DataRow dwABPOS, ref ArrayList listDIOrder, ref ArrayList listPROrder, string OrderNum)
        {
            AB55AV95Data weavingData = new AB55AV95Data();
            weavingData.proxy = this.proxy;
            weavingData.OracleDB = this.OracleDB;
            decimal greigeMeter = 0M;
            foreach (DataRow row in weavingData.GetReserved(AB55AV95Data.OrderKey(dwABPOS, "ABPAUF")).Rows)
            {
                string reserved = AB55AV95Data.OrderKey(row, "ABPAUF");
                string orderType = row["ABPAUFART"].ToString().Trim();
                if (orderType == "DI")
                {
                    listDIOrder.Add(reserved);
                }
                if (orderType == "PR")
                {
                    listPROrder.Add(reserved);
                }
                // Pieces times the piece length in millimetres.
                greigeMeter += Convert.ToDecimal(row["ABASANZSTK"]) * Convert.ToDecimal(row["ABASSTKLG"]) / 1000;
            }
            dwABPOS["GMETER"] = greigeMeter;
            // The query gave the finishing order's ABPEALFM / 100 as FACTLENG.
            dwABPOS["FMETER"] = dwABPOS["FACTLENG"];
        }
    }
}
