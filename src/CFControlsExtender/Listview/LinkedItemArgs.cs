/*
 * Extends ItemArgs with a link id plus a location and size.
 */
namespace CFControlsExtender.Listview
{
    using System.Drawing;

    public class LinkedItemArgs : ItemArgs
    {
        public string LinkId { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
    }
}
