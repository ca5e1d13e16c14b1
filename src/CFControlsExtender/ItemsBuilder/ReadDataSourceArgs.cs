using System;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// Asks for the value of an item's DataSource: Type is typeof(string) for text items and
    /// typeof(Image) for image items; the handler fills Value (a string or an Image).
    /// </summary>
    public class ReadDataSourceArgs : EventArgs
    {
        public ReadDataSourceArgs(string dataSource, Type type)
        {
            DataSource = dataSource;
            Type = type;
        }

        public string DataSource { get; set; }

        public Type Type { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// True when Value is an image owned by a cache, which the renderer must not dispose.
        /// </summary>
        public bool IsCached { get; set; }
    }
}
