namespace ReflectionStudio.Core.Database
{
    using System.Data;

    /// <summary>
    /// The page's data set. Its first table, ABPOS, holds the query conditions, the weaving keys
    /// and the follow-up figures before a query result is merged in.
    /// </summary>
    public class INTEXDataSet : DataSet
    {
        public INTEXDataSet()
        {
            DataSetName = "INTEXDataSet";
            Tables.Add(new ABPOSDataTable());
        }

        public ABPOSDataTable ABPOS
        {
            get { return (ABPOSDataTable)Tables["ABPOS"]; }
        }

        public class ABPOSDataTable : TypedTableBase<DataRow>
        {
            public ABPOSDataTable()
            {
                TableName = "ABPOS";
                foreach (string name in new string[] { "ABPERLKZ", "ABPAUFKRS", "ABPAUFLFD", "ABPAUFPOS", "ABPZUGET", "ABPART", "GISSUEDATE", "FGETDATE",
                    "WBAUFKRS", "WBAUFLFD", "WBAUFPOS", "PLANFNVWDIFF", "VWDIFFAP", "ACTWEAVEIN", "GRVWDIFF", "FGWASTAGE" })
                {
                    Columns.Add(name);
                }
                // These are read as numbers before anything has written them.
                foreach (string name in new string[] { "WFAENDDATE", "GREIGEPLANLENGTH", "GRALENG", "SBEAMLENG", "BEAMALENG" })
                {
                    Columns.Add(name).DefaultValue = "0";
                }
            }
        }
    }
}
