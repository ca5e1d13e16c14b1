namespace CFControlsExtender.Listview
{
    using System;

    /// <summary>
    /// Event data for a list item: its index in the data source and its row (a DataRowView for a
    /// bound DataSet).
    /// </summary>
    public class ItemArgs : EventArgs
    {
        public int Index { get; set; }
        public object Item { get; set; }
    }
}
