/*
 * Production-order tracking page that loads a column layout and saved rows from a spreadsheet
 * template, queries order positions from Oracle, and exports them back to Excel. SetUp takes the
 * connection and service proxy from the parameter dictionary, builds the data helper, and loads
 * the template table setANINFOR. Window_Loaded must run after SetUp, because it uses that helper
 * and creates the shared criteria row. btnQuery_Click fills the criteria row from the filter
 * boxes, merges the result into the page data set and raises one UI message per result row.
 * GenerateReport then upserts the page rows into setANINFOR by order keys and hands that data set
 * to the report writer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel;

using ReflectionStudio.Core.Events;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Helpers;

using System.IO;
using System.Diagnostics;

using ReflectionStudio.Core.Database;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    /// <summary>
    /// Interaction logic for ABINFO.xaml
    /// </summary>
    public partial class ABINFO : DocumentBase
    {
        #region GLOBALS AND CONSTRUCTOR

        /// <summary>
        /// totalrecord holds the number of ABPOS rows after the last query, and finishedcount is
        /// reset to zero at the start of each query.
        /// </summary>
        int ThreadCount = 0;
        int finishedcount = 0;
        int totalrecord = 0;

        
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;

        //中间表
        public OracleCommand orlReadCommand = new OracleCommand();

        //页面数据源
        public INTEXDataSet setUI
        {
            // The data set is looked up in the XAML resources on every access; TryFindResource
            // yields null when the key is missing, so the cast then yields null too.
            get { return (INTEXDataSet)TryFindResource("iNTEXDataSet"); }
        }

        public INTEXDataSet setWorker = new INTEXDataSet();

        //传入自定义字典
        private Dictionary<string, object> dicParamater;
        
        //自定义库
        private ABINFOData m_Data;
        /// <summary>
        /// A second helper is built in GenerateReport from the whole parameter dictionary, and its
        /// Excel agent is handed to the report.
        /// </summary>
        private ABINFOData m_DataX;

        //本方法执行结果
        public DataSet setResult;

        /// <summary>
        /// Holds the template table loaded from the XML copy of the spreadsheet; it is bound to
        /// SndDg and gathers the rows written into the report.
        /// </summary>
        DataSet setANINFOR = new DataSet();

        //ui状态值
        private DataRow dwUIABPOS;

        //长任务
        BackgroundWorker bgWorker;

        private ABINFOReport m_rpt;

        private ExcelX.ExcelLib.ExcelAgent m_exAgent;

        public ABINFO()
        {
            InitializeComponent();

            this.Name = "生产信息板块";
            this.Title = "生产信息板块";

            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
        }

        #endregion

        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// 页面初始化参数
        /// </summary>
        /// <param name="dicParamater"></param>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);
                InitializeComponent();

                this.dicParamater = dicParamater;

                //拿到连接串(v_ora_conn 类型Oracle Connection)
                OracleDB = (OracleConnection)dicParamater["OracleDB"];
                // Both entries must be present and of these types, otherwise the indexer or cast
                // throws and the catch below only logs it, leaving the later fields unset.
                proxy = (IntexReptServBLClient)dicParamater["proxy"];

                //中间库
                orlReadCommand = OracleDB.CreateCommand();
                orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

                //模板数据
                m_Data = new ABINFOData(OracleDB, proxy);


                string importXML = @"C:\intex.w\Report\Planning\ABINFO.xls";
                // When the spreadsheet template exists, its sheet 生产订单跟踪 is read into the agent's
                // DataTable and saved as XML beside it, so the block below loads data just taken
                // from the spreadsheet.
                if (File.Exists(importXML))
                {
                    m_exAgent = new ExcelAgent(importXML);
                    m_exAgent.iStart = 2;
                    int iColCount = 0;
                    // iColCount is filled by reference here and then bounds the columns read on
                    // the next line.
                    m_exAgent.loadDataTableColumns("生产订单跟踪", ref iColCount, 100);
                    m_exAgent.ReadRangeValue2DataTable(3, 2000, 1, iColCount, "");

                    importXML = importXML.Replace("ABINFO.xls", "ABINFO.XML");
                    // WriteSchema stores the column definitions with the data, so ReadXml below
                    // recreates the same columns even when the table has no rows.
                    m_exAgent.DataSource.WriteXml(importXML, XmlWriteMode.WriteSchema);
                }


                // If the spreadsheet branch ran, importXML already ends in ABINFO.XML and this
                // replace leaves it unchanged; otherwise it turns the .xls path into the XML path,
                // so an earlier saved XML is used without the spreadsheet.
                importXML = importXML.Replace("ABINFO.xls", "ABINFO.XML");
                if (File.Exists(importXML))
                {
                    setANINFOR.ReadXml(importXML);
                    // The first table is named ABPOS whatever name the XML gave it.
                    setANINFOR.Tables[0].TableName = "ABPOS";
                    SndDg.DataContext = setANINFOR.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // Any failure is only traced, and the page keeps whatever was set up before the
                // exception.
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                finishedcount = 0;
                // Clearing and then accepting changes empties the page data set, so the merge
                // below holds only this query's rows.
                setUI.Clear();
  
                zoneQueryCond.IsExpanded = false;

                setUI.AcceptChanges();

                string strKRS = txtKRS.Text.Trim();
                string strLFD = txtLFD.Text.Trim();
                string strPOS = txtPOS.Text.Trim();

                // The typed company and position are replaced by FB and 010, so only the LFD,
                // article and date boxes change the query.
                strKRS = "FB";
                strPOS = "010";

                dwUIABPOS["ABPERLKZ"] = " ";
                dwUIABPOS["ABPAUFKRS"] = strKRS;
                dwUIABPOS["ABPAUFLFD"] = "";
                if (strLFD.Trim().Length > 0)
                {
                    // The number is left-padded with zeros before Right is asked for six
                    // characters; for example, 123 is passed as 000000123 with width 6.
                    dwUIABPOS["ABPAUFLFD"] = m_Data.Right("000000" + strLFD, 6);
                }

                dwUIABPOS["ABPAUFPOS"] = "";
                if (strPOS.Trim().Length > 0)
                {
                    dwUIABPOS["ABPAUFPOS"] = m_Data.Right("000" + strPOS, 3);
                }

                dwUIABPOS["ABPZUGET"] = "0";
                dwUIABPOS["ABPART"] = txtArticle.Text.Trim();

                //拿日期
                string strStartT = gsendstartdate.Text.Trim();
                string strEndT = gsendenddate.Text.Trim();

                // Empty date boxes widen the range to 20000101 through 29990101, so a query with
                // no dates is not limited by date.
                if (strStartT == "") { strStartT = "20000101"; }
                if (strEndT == "") { strEndT = "29990101"; }

                dwUIABPOS["GISSUEDATE"] = strStartT;
                dwUIABPOS["FGETDATE"] = strEndT;

                using (var op = new LongOperation(this, "读取符合条件的记录"))
                {
                    // GetABPOS reads its criteria from the shared dwUIABPOS row, which
                    // Window_Loaded must have created; if the row is null, the indexers above
                    // throw and the catch logs it.
                    setResult = m_Data.GetABPOS(dwUIABPOS);
                    setUI.Merge(setResult); 

                    totalrecord = setUI.ABPOS.Rows.Count;

                }
                // Each result row is raised as an ABINFOData UI message together with the
                // connection, proxy and page data set, giving one message per row.
                foreach (DataRow dwUIabpo in setUI.ABPOS)
                {
                    EventDispatcher.Instance.RaiseUIMessage("ABINFOData",
                                                dwUIabpo,
                                                 OracleDB,
                                                 proxy,
                                                setUI
                                                );
                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dateChooser = (DatePicker)FindName("DateChooser");

                // The criteria row takes the ABPOS table's columns but is never added to the
                // table; it only carries values to GetABPOS.
                dwUIABPOS = setUI.ABPOS.NewRow();

                if (setUI != null)
                {
                    // GetWASTAMM is called with a null argument, and its tables are merged into
                    // the page data set at load.
                    setResult = m_Data.GetWASTAMM(null);
                    setUI.Merge(setResult);
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView drSelected = null;

            try
            {
                ItemsControl itemsControl = sender as ItemsControl;
                ICollectionView vw = CollectionViewSource.GetDefaultView(itemsControl.ItemsSource);
                if (e.AddedItems.Count > 0)
                {
                    // Only the first added item is taken, cast to DataRowView; any other item type
                    // gives null.
                    drSelected = e.AddedItems[0] as DataRowView;
                }


            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void Date_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void gsendstartDateChooser_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            //取选择的日期
            this.gsendstartdate.Text = m_Data.GetDate(sender);
        }

        private void gsendendDateChooser_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            //取选择的日期
            this.gsendenddate.Text = m_Data.GetDate(sender);
        }

        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The three buttons differ only in the PrintType string handed to the report:
                // JustExcel, DirectPrint or OpenExcel.
                GenerateReport("JustExcel");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenerateReport("DirectPrint");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnPrintPreview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GenerateReport("OpenExcel");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        public void GenerateReport(string PrintType)
        {
            Process[] PSExcel = Process.GetProcessesByName("EXCEL");
            using (var op = new LongOperation(this, "读取符合条件的记录"))
            {
                DataRow dwExist = null;
                string VKPAUFNUM = "";
                string FORDERNUM = "";
                bool IADD = false;
                // Each page row is matched to template rows by VKPAUFNUM and FORDERNUM, compared
                // as strings.
                foreach (DataRow dw1 in setUI.Tables[0].Rows)
                {
                    VKPAUFNUM = dw1["VKPAUFNUM"].ToString();
                    FORDERNUM = dw1["FORDERNUM"].ToString();

                    //检查是否已存在
                    var query = from DataRow a in setANINFOR.Tables[0].AsEnumerable()
                                where a["VKPAUFNUM"].ToString() == VKPAUFNUM && a["FORDERNUM"].ToString() == FORDERNUM
                                select a;

                    if (query.Count() > 0)
                    {
                        // With several matches, the last one is kept and only that row is
                        // overwritten.
                        foreach (DataRow dw2 in query)
                        {
                            dwExist = dw2;
                        }
                    }
                    else
                    {
                        dwExist = setANINFOR.Tables[0].NewRow();
                        IADD = true;
                    }

                    // Values are copied only for template columns whose trimmed name exists in the
                    // page table; other template columns keep their old values, or their defaults
                    // for a new row.
                    foreach (DataColumn dwc in dwExist.Table.Columns)
                    {
                        string ColumnName = dwc.ColumnName;
                        if (dw1.Table.Columns.Contains(ColumnName.Trim()))
                        {
                            dwExist[ColumnName] = dw1[ColumnName.Trim()];
                        }

                    }
                    // IADD is cleared after the add so that a later matched row is not added a
                    // second time.
                    if (IADD)
                    {
                        IADD = false;
                        setANINFOR.Tables[0].Rows.Add(dwExist);
                    }
                }



                m_DataX = new ABINFOData(dicParamater);

                // The new agent's Excel application is hidden, and the same agent is given to the
                // report below.
                m_DataX.exAgent._app.Visible = false;

                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;

                m_rpt = new ABINFOReport(dicParamater);
                // The report receives the whole template data set, including template rows that
                // this query did not match.
                m_rpt.dsSource = setANINFOR;
                m_rpt.PrintType = PrintType;
                m_rpt.exAgent = m_DataX.exAgent;
                m_rpt.WriteExcelReport("EXCEL");
            }
        }
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox objDateControl = sender as TextBox;
        }
    }
}
