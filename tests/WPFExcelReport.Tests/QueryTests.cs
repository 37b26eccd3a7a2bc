/*
 * Checks GetABPOS and GetWASTAMM against the test database; only the two open sales orders come
 * back, since 11-000101-001 is stored as finished, and the result merges into the page's ABPOS
 * table.
 */
using ReflectionStudio.Core.Database;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class QueryTests
    {
        [Fact]
        public void GetABPOSGivesTheOpenOrdersWithTheirFiguresAndMergesIntoThePage()
        {
            INTEXDataSet setUI = new INTEXDataSet();
            ABINFOData data = IntexDatabase.Data();

            setUI.Merge(data.GetABPOS(setUI.ABPOS.NewRow()));

            DataRow[] rows = setUI.ABPOS.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "11-000100-001", "11-000102-001" }, rows.Select(r => r["VKPAUFNUM"].ToString()));
            DataRow row = rows[0];
            Assert.Equal("FB-000200-010", row["FORDERNUM"]);
            // The colour and customer name were stored as GB2312 bytes read as Latin-1, so these
            // assert that the query gives them back decoded.
            Assert.Equal("A1-蓝-001", row["ARTICLE"]);
            Assert.Equal("上海纺织", row["KDKUNDNA"]);
            // VKPMENGE1 100000 and VKPRESERV 50000 in the database, divided by 100.
            Assert.Equal(1000M, row["VKPMENGE1"]);
            Assert.Equal(500M, row["VKPRESERV"]);
            Assert.Equal(1000M, row["FPLANLENG"]);
            Assert.Equal(1000M, row["FACTLENG"]);
            Assert.Equal(100M, row["ABARESQTY"]);
            // 1000 m is 1093.61 yd, against 1000 yd ordered.
            Assert.Equal(93.61, Convert.ToDouble(row["FNVKDIFF"]), 2);
            // Due in ten days at midnight: nine whole days remain.
            Assert.Equal("9", row["REMAINDAYS"]);
            // No due date, no finished length.
            Assert.Equal("5", rows[1]["REMAINDAYS"]);
            Assert.Equal("0", rows[1]["FNVKDIFF"]);
        }

        [Fact]
        public void GetWASTAMMWithoutARowGivesEveryArticle()
        {
            // A null row leaves out the WHERE clause, so both articles come back.
            DataTable table = IntexDatabase.Data().GetWASTAMM(null).Tables["WASTAMM"];

            Assert.Equal(new[] { "A1", "A2" }, table.Rows.Cast<DataRow>().Select(r => r["WAART"].ToString()));
        }
    }
}
