namespace Labs.Filtering
{
    using System.Windows.Controls;

    /// <summary>
    /// The grid a page lists its rows in.
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}
