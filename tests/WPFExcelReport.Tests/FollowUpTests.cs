/*
 * Builds the page's ABPOS rows from the test database, runs the follow-up lookups on each row
 * through the dispatcher and checks the figures written back; xUnit runs the constructor again for
 * each test, so every test starts from a fresh data set.
 */
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Events;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class FollowUpTests
    {
        private readonly INTEXDataSet setUI = new INTEXDataSet();

        public FollowUpTests()
        {
            ABINFOData data = IntexDatabase.Data();
            setUI.Merge(data.GetABPOS(setUI.ABPOS.NewRow()));
            foreach (DataRow row in setUI.ABPOS)
            {
                // BuildABPOS runs on this thread, so the rows are filled when the constructor
                // returns.
                EventDispatcher.Instance.RaiseUIMessage("ABINFOData", row, data.OracleDB, data.proxy, setUI);
            }
        }

        private DataRow Order(string order)
        {
            // Single throws when the finishing order is missing or listed twice.
            return setUI.ABPOS.Single(r => r["FORDERNUM"].ToString() == order);
        }

        [Fact]
        public void TheFinishingOrderIsFollowedToItsGreigeWarpAndPROrders()
        {
            DataRow row = Order("FB-000200-010");

            // DI order: plan 1020, actual 1050; VW order: plan 1100, actual 1155; yarn lines of the
            // DI and PR orders on 20261201 and 20261215; 10 pieces of 108 m reserved for 1000 m finished.
            Assert.Equal(1020, Convert.ToDouble(row["GREIGEPLANLENGTH"]));
            Assert.Equal(20261215, Convert.ToDouble(row["WFAENDDATE"]));
            // The DI order's ABPEALFM of 105000, divided by 100.
            Assert.Equal(1050, Convert.ToDouble(row["GRALENG"]));
            // SBEAMLENG and BEAMALENG are the VW order's 110000 and 115500, divided by 100.
            Assert.Equal(1100, Convert.ToDouble(row["SBEAMLENG"]));
            Assert.Equal(1155, Convert.ToDouble(row["BEAMALENG"]));
            Assert.Equal(1.155, Convert.ToDouble(row["PLANFNVWDIFF"]));
            Assert.Equal(55, Convert.ToDouble(row["VWDIFFAP"]));
            Assert.Equal(1.1, Convert.ToDouble(row["ACTWEAVEIN"]));
            Assert.Equal(7.27, Convert.ToDouble(row["GRVWDIFF"]));
            Assert.Equal(108, Convert.ToDouble(row["FGWASTAGE"]));
        }

        [Fact]
        public void ZeroLengthsLeaveTheirRatiosUnset()
        {
            DataRow row = Order("FB-000202-010");

            Assert.Equal(DBNull.Value, row["PLANFNVWDIFF"]);
            Assert.Equal(DBNull.Value, row["ACTWEAVEIN"]);
            Assert.Equal(DBNull.Value, row["GRVWDIFF"]);
            // The page's columns hold text, so a zero is the string "0", while unwritten columns
            // stay DBNull.
            Assert.Equal("0", row["VWDIFFAP"]);
            Assert.Equal("0", row["FGWASTAGE"]);
        }
    }
}
