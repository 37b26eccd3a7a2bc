/*
 * Loads open sales-order positions with their linked production orders and derives per-row
 * tracking values for the planning report. GetABPOS runs one Oracle query through the proxy,
 * repairs text encoding and fills placeholder columns such as remaining days and meter-to-yard
 * difference. BuildABPOS then takes one such row and follows its reserved PR, DI and VW orders
 * through helper data classes that share this object's proxy and connection. It works on a
 * detached copy of the row and writes that copy back only in its finally block.
 * ExploreByWeavingOrder carries the latest yarn receipt date into WFAENDDATE.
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
    using System.Data.OleDb;
    using System.Data.OracleClient;
    using System.Linq;
    using System.Text;
    using System.Windows;

    public class ABINFOData : BaseFunction
    {
        public int ThreadCount;
        private string OrderNum;

        public ABINFOData()
        {
        }

        public ABINFOData(Dictionary<string, object> DicGlobalPara) : base(DicGlobalPara)
        {
        }

        public ABINFOData(OracleConnection _OracleDB, IntexReptServBLClient _proxy) : base(_OracleDB, _proxy, "        ")
        {
        }

        public ABINFOData(OracleConnection _OracleDB, IntexReptServBLClient _proxy, INTEXDataSet _setUI) : base(_OracleDB, _proxy, "        ")
        {
            this.setUI = _setUI;
        }

        /// <summary>
        /// Returns an empty DataSet when the query yields no table or when any step throws, because
        /// exceptions are only traced; otherwise it returns one table renamed ABPOS.
        /// </summary>
        public DataSet GetABPOS(DataRow dwABPOS)
        {
            DataSet result = new DataSet();
            DataSet queryResult = new DataSet();
            DataTable table = null;
            try
            {
                OracleCommand cmd = this.OracleDB.CreateCommand();
                // Columns selected as '' or '0' are placeholders overwritten per row below.
                // ABARESQTY is pieces × piece length × 0.001 converted to yards: 2 × 50000 × 0.001
                // = 100, and 100 / 0.9144 gives 109.4. The WHERE test on ABPERLKZ drops rows where
                // the ABPOS join found nothing, despite the LEFT JOIN.
                cmd.CommandText = "SELECT distinct '' AS FORDERNUM,'' AS VKPAUFNUM,'' AS ARTICLE,"
                                       + "VKPAUFKRS,VKPAUFLFD, VKPAUFPOS,VKPNEUDAT,VKPAENDDAT,"
                                       + "KDKUNDNA,VKPWUTERM,'5' AS REMAINDAYS, VKPMEEH,VKPMENGE1, VKPLIEFTERM, "
                                       + "VKPLIEFTERM AS SALESREPLAY,Round(ABASANZSTK*ABASSTKLG*0.001/0.9144,1) AS ABARESQTY,'0' AS FNVKDIFF,"
                                       + "VKPRESERV,VKPZUGET,VKPKDARTNR||VKPKDBEZ||VKPKDFARBNR AS STDBATCHNO,'NO' as Encoded,"
                                       + "SUBSTR(SDDATEN,2,10) AS VKPPOSTYP,"
                                       + "P.ABPAUFKRS, P.ABPAUFLFD,P.ABPAUFPOS,P.ABPART,ABPERLDAT AS FNAENDDATE,P.ABPVAR,P.ABPFARBE,P.ABPBESCHICH,"
                                       + "P.ABPRESMGE,P.ABPSOLLMENGE1 AS FPLANLENG, ABPRESSTK, ABPEALFM AS FACTLENG, P.ABPZUGSTK,"
                                       + "ABPLIEFDAT AS FNPENDDATE,'0' AS GMETER,'0' AS FMETER " 
                                      + " FROM VKPOS K LEFT JOIN SDDAT ON VKPMANDANT = SUBSTR(SDKEY,1,2) " 
                                      + " AND VKPPOSTYP = SUBSTR(SDKEY,3,3) AND SDSA = '0253' AND SUBSTR(SDKEY,24,1) = 'V' "
                                      + " LEFT JOIN ABAUFM A ON A.ABAVKAUFKRS=K.VKPAUFKRS AND A.ABAVKAUFLFD=K.VKPAUFLFD " 
                                      + " AND A.ABAVKAUFPOS=K.VKPAUFPOS " 
                                      + " LEFT JOIN ABPOS  P ON A.ABAAUFKRS=P.ABPAUFKRS AND A.ABAAUFLFD=P.ABPAUFLFD "
                                      + " AND A.ABAAUFPOS=P.ABPAUFPOS " 
                                      + " LEFT JOIN KDSTAMM ON KDKUNDNR=VKPKUNDNR "
                                      + " WHERE VKPSA<>'AJ' AND VKPERL<>'J' " 
                                      + " AND VKPAUFKRS='11' " 
                                      + " AND ABPERLKZ=' ' ORDER BY VKPAUFKRS,VKPAUFLFD,VKPAUFPOS";

                queryResult = base.Connect2Proxy(cmd);
                if (queryResult.Tables.Count > 0)
                {
                    table = queryResult.Tables[0];
                    table.TableName = "ABPOS";
                    base.SetDefault(table);
                    Queue columnNames = new Queue();
                    columnNames.Enqueue("FACTLENG");
                    columnNames.Enqueue("FPLANLENG");
                    columnNames.Enqueue("VKPMENGE1");
                    columnNames.Enqueue("VKPRESERV");
                    columnNames.Enqueue("VKPZUGET");
                    // Runs on the queued quantity columns before the row loop, so FNVKDIFF below
                    // is computed from the values it leaves in FACTLENG and VKPMENGE1.
                    base.DivideBy100(table, columnNames);
                    string dueDate = "";
                    foreach (DataRow row in table.Rows)
                    {
                        string columnName = "KDKUNDNA";
                        // Latin-1 maps each character 0–255 to one byte, so this recovers the raw
                        // bytes read from the database and decodes them as GB2312.
                        string decoded = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(row[columnName].ToString().Trim()));
                        row[columnName] = decoded;
                        columnName = "ABPFARBE";
                        decoded = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(row[columnName].ToString().Trim()));
                        row[columnName] = decoded;
                        columnName = "VKPPOSTYP";
                        decoded = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(row[columnName].ToString().Trim()));
                        row[columnName] = decoded;
                        columnName = "STDBATCHNO";
                        decoded = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(row[columnName].ToString().Trim()));
                        row[columnName] = decoded;
                        columnName = "ABPBESCHICH";
                        decoded = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(row[columnName].ToString().Trim()));
                        row[columnName] = decoded;
                        // VKPWUTERM is read as yyyyMMdd, and "0" means no date, which keeps the
                        // placeholder. Any other value shorter than eight characters throws, which
                        // ends the loop before the merge and leaves the result empty.
                        dueDate = row["VKPWUTERM"].ToString().Trim();
                        if (dueDate != "0")
                        {
                            int year = Convert.ToInt16(dueDate.Substring(0, 4));
                            int month = Convert.ToInt16(dueDate.Substring(4, 2));
                            int day = Convert.ToInt16(dueDate.Substring(6, 2));
                            DateTime time = new DateTime(year, month, day);
                            // The difference is floored, so 2.5 days ahead gives 2, and half a day
                            // past gives -1.
                            row["REMAINDAYS"] = Math.Floor(time.Subtract(DateTime.Now).TotalDays).ToString();
                        }
                        double orderedYards = Convert.ToDouble(row["VKPMENGE1"].ToString());
                        double finishedMeters = Convert.ToDouble(row["FACTLENG"].ToString());
                        // The difference is the finished meters converted to yards minus the
                        // ordered yards. For example, 1000 m / 0.9144 = 1093.6 yd, minus 1000
                        // ordered gives 93.6. Rows with no finished length keep "0".
                        if (finishedMeters > 0.0)
                        {
                            row["FNVKDIFF"] = (finishedMeters / 0.9144) - orderedYards;
                        }
                        row["FORDERNUM"] = AB55AV95Data.OrderKey(row, "ABPAUF");
                        row["VKPAUFNUM"] = AB55AV95Data.OrderKey(row, "VKPAUF");
                        // Built after ABPFARBE was decoded above, so the article key contains the
                        // decoded colour text.
                        row["ARTICLE"] = row["ABPART"].ToString().Trim() + "-" + row["ABPFARBE"].ToString().Trim() + "-" + row["ABPVAR"].ToString().Trim();
                    }
                    // Merged only after every row is processed, so a failure in any row returns
                    // nothing.
                    result.Merge(queryResult);
                }
            }
            catch (Exception exception)
            {
                Tracer.Error(exception.StackTrace, exception);
            }
            return result;
        }

        /// <summary>
        /// OrderNum must have the layout KRS.LFD.POS with widths 2, 6 and 3, like "11.123456.001".
        /// Shorter strings throw in Substring and are only traced, which leaves WFAENDDATE
        /// unchanged. This parameter hides the field of the same name.
        /// </summary>
        public void ExploreByWeavingOrder(DataRow dwUIABPOS, DataRow dwABPOS, string OrderNum, ref ArrayList listDIOrder, ref ArrayList listPROrder)
        {
            try
            {
                AB55AV95Data weavingData = new AB55AV95Data();
                weavingData.proxy = this.proxy;
                weavingData.OracleDB = this.OracleDB;
                dwUIABPOS["ABPAUFKRS"] = OrderNum.Substring(0, 2);
                dwUIABPOS["ABPAUFLFD"] = OrderNum.Substring(3, 6);
                dwUIABPOS["ABPAUFPOS"] = OrderNum.Substring(10, 3);
                dwUIABPOS["WBAUFKRS"] = OrderNum.Substring(0, 2);
                dwUIABPOS["WBAUFLFD"] = OrderNum.Substring(3, 6);
                dwUIABPOS["WBAUFPOS"] = OrderNum.Substring(10, 3);
                dwUIABPOS["ABPART"] = "";
                // Overwrites the inherited setResult on every call.
                this.setResult = weavingData.GetABPOS(dwUIABPOS);
                // Starting from the row's current WFAENDDATE keeps a running maximum across
                // repeated calls for several orders. Dates are compared as doubles.
                double latestDate = Convert.ToDouble(dwABPOS["WFAENDDATE"].ToString());
                double yarnDate = 0.0;
                string orderType = "";
                foreach (DataRow row in this.setResult.Tables["ABPOS"].Rows)
                {
                    orderType = row["ABPAUFART"].ToString().Trim();
                    if (orderType == "DI")
                    {
                        // If several DI rows are returned, the last one sets the greige plan
                        // length.
                        dwABPOS["GREIGEPLANLENGTH"] = row["ABPSOLLMENGE1"];
                    }
                    DataSet yarnInfo = weavingData.GetMATYARNINFO(dwUIABPOS, dwABPOS);
                    foreach (DataRow yarnRow in yarnInfo.Tables["GAAUF"].Rows)
                    {
                        yarnDate = Convert.ToDouble(yarnRow["ZUNEUDAT"].ToString());
                        if (latestDate < yarnDate)
                        {
                            latestDate = yarnDate;
                        }
                    }
                }
                // Written back even when no rows or yarn records were found, so the value is then
                // unchanged.
                dwABPOS["WFAENDDATE"] = latestDate;
            }
            catch (Exception exception)
            {
                Tracer.Error(exception.StackTrace, exception);
            }
        }

        public override void BuildABPOS(DataRow dwABPOS)
        {
            base.BuildABPOS(dwABPOS);
            // An empty row with the same schema, used only to carry order keys into the lookup
            // queries.
            DataRow dwUIABPOS = dwABPOS.Table.Clone().NewRow();
            DataRow dwWork = dwABPOS.Table.Clone().NewRow();
            // All work happens on this detached copy. The caller's row is updated only by the
            // copy-back in the finally block, which also runs after failures, so partial results
            // still reach it.
            dwWork.ItemArray = dwABPOS.ItemArray;
            // The "KRS.LFD.POS" key also serves as the object's Name and prefixes every error
            // trace.
            this.ABPOS = dwWork["ABPAUFKRS"].ToString() + "." + dwWork["ABPAUFLFD"].ToString() + "." + dwWork["ABPAUFPOS"].ToString();
            this.Name = this.ABPOS;
            double greigeActual = 0.0;
            double greigePlan = 0.0;
            Tracer.Verbose(this.ThreadID.ToString(), "查询开始:[" + this.ThreadID.ToString() + "] :" + this.ABPOS);
            try
            {
                try
                {
                    AB55AV95Data weavingData = new AB55AV95Data();
                    weavingData.proxy = this.proxy;
                    weavingData.OracleDB = this.OracleDB;
                    AB05AV95Data reservedData = new AB05AV95Data();
                    reservedData.proxy = this.proxy;
                    reservedData.OracleDB = this.OracleDB;
                    ArrayList listDIOrder = new ArrayList();
                    ArrayList listPROrder = new ArrayList();
                    // Fills both lists with the reserved orders of this row. PR orders are
                    // explored first, then DI orders.
                    reservedData.GetReservedOrder(dwWork, ref listDIOrder, ref listPROrder, "");
                    foreach (string order in listPROrder)
                    {
                        this.ExploreByWeavingOrder(dwUIABPOS, dwWork, order, ref listDIOrder, ref listPROrder);
                    }
                    DataSet setOrder = new DataSet();
                    DataSet setReserved = new DataSet();
                    foreach (string order in listDIOrder)
                    {
                        this.ExploreByWeavingOrder(dwUIABPOS, dwWork, order, ref listDIOrder, ref listPROrder);
                        // The reserved orders found for each DI order are merged into one set, and
                        // that set is scanned below for VW orders.
                        setOrder = weavingData.GetReservedOrder(dwWork, ref listDIOrder, ref listPROrder, order);
                        setReserved.Merge(setOrder);
                    }
                    double beamLength = 0.0;
                    double beamActualLength = 0.0;
                    double planLength = 0.0;
                    string orderType = "";
                    AB45AV95Data warpData = new AB45AV95Data();
                    warpData.proxy = this.proxy;
                    warpData.OracleDB = this.OracleDB;
                    if (setReserved.Tables.Contains("RESERVEDORDER"))
                    {
                        foreach (DataRow row in setReserved.Tables["RESERVEDORDER"].Rows)
                        {
                            orderType = row["ABPAUFART"].ToString().Trim();
                            if (orderType == "VW")
                            {
                                // Only VW-type reserved orders go to the warp lookup. The field
                                // keeps the key of the last one processed.
                                this.OrderNum = AB55AV95Data.OrderKey(row, "ABPAUF");
                                warpData.GetReservedOrder(dwWork, ref listDIOrder, ref listPROrder, this.OrderNum);
                            }
                        }
                    }
                    // Any of these conversions throws on a non-numeric value, which skips all
                    // later ratios and is traced at the catch below.
                    planLength = Convert.ToDouble(dwWork["FPLANLENG"].ToString());
                    beamActualLength = Convert.ToDouble(dwWork["BEAMALENG"].ToString());
                    if (planLength > 0.0)
                    {
                        // Ratio of actual beam length to planned finished length, guarded against
                        // zero. For example, 1200 / 1000 gives 1.2.
                        dwWork["PLANFNVWDIFF"] = Math.Round(beamActualLength / planLength, 3);
                    }
                    beamLength = Convert.ToDouble(dwWork["SBEAMLENG"].ToString());
                    greigeActual = Convert.ToDouble(dwWork["GRALENG"].ToString());
                    greigePlan = Convert.ToDouble(dwWork["GREIGEPLANLENGTH"].ToString());
                    // Actual beam length minus beam length, for example 1200 − 1150 = 50.
                    dwWork["VWDIFFAP"] = beamActualLength - beamLength;
                    if (greigeActual > 0.0)
                    {
                        // Stored as a string rounded to two places, for example 1200 / 1100 =
                        // 1.09.
                        dwWork["ACTWEAVEIN"] = Math.Round(beamActualLength / greigeActual, 2).ToString();
                    }
                    if (beamLength > 0.0)
                    {
                        // Percentage of beam length not covered by the greige plan. For example,
                        // (1150 − 1000) × 100 / 1150 = 13.04.
                        dwWork["GRVWDIFF"] = Math.Round((beamLength - greigePlan) * 100.0 / beamLength, 2);
                    }
                }
                catch (Exception exception)
                {
                    Tracer.Error(this.ABPOS + exception.StackTrace, exception);
                }
            }
            finally
            {
                try
                {
                    // GMETER and FMETER start as '0' from the query, so the wastage stays 0 unless
                    // something filled them in.
                    decimal greigeMeter = Convert.ToDecimal(dwWork["GMETER"].ToString());
                    decimal finishedMeter = Convert.ToDecimal(dwWork["FMETER"].ToString());
                    decimal wastage = 0M;
                    if (finishedMeter > 0M)
                    {
                        // For example, 1050 greige meters over 1000 finished meters gives 105.
                        wastage = Math.Round(100M * greigeMeter / finishedMeter, 2);
                    }
                    dwWork["FGWASTAGE"] = wastage;
                    dwABPOS.ItemArray = dwWork.ItemArray;
                    string message = "查询进展:[" + this.ThreadID.ToString() + "] 完成<-FinishedJobs->/<-TotalJobs->";
                    // Raised once per processed row, and also after a failed lookup, because it
                    // sits in the finally block.
                    EventDispatcher.Instance.RaiseStatus(message, StatusEventType.StartProgress);
                }
                catch (Exception exception)
                {
                    Tracer.Error(this.ABPOS + exception.StackTrace, exception);
                }
            }
        }
    }
}
