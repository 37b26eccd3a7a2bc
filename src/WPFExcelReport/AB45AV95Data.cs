namespace WPFExcelReport
{
    using ReflectionStudio.Core.Process;
    using System.Collections;
    using System.Data;

    /// <summary>
    /// Warping order lookups.
    /// </summary>
    public class AB45AV95Data : BaseFunction
    {
        /// <summary>
        /// Writes the planned (SBEAMLENG) and actual (BEAMALENG) beam length of the warp order
        /// OrderNum ("KK-LLLLLL-PPP").
        /// </summary>
        public void GetReservedOrder(DataRow dwABPOS, ref ArrayList listDIOrder, ref ArrayList listPROrder, string OrderNum)
        {
            AB55AV95Data weavingData = new AB55AV95Data();
            weavingData.proxy = this.proxy;
            weavingData.OracleDB = this.OracleDB;
            foreach (DataRow row in weavingData.GetOrder(OrderNum).Rows)
            {
                dwABPOS["SBEAMLENG"] = row["ABPSOLLMENGE1"];
                dwABPOS["BEAMALENG"] = row["ABPEALFM"];
            }
        }
    }
}
