using System.Drawing;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// One ITEM of an item group: where it is drawn inside the group and which data it shows.
    /// </summary>
    public abstract class ItemBase
    {
        public Size Size { get; set; }

        public Point Location { get; set; }

        public Rectangle Bounds { get; set; }

        public string DataSource { get; set; }

        public string StyleId { get; set; }

        public string LinkId { get; set; }

        public bool Enabled { get; set; }
    }
}
