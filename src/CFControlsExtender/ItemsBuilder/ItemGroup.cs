using System.Collections.Generic;
using System.Drawing;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// An ITEMGROUP of a template: the look of one row of a given type (Default, Alternate, Header...).
    /// </summary>
    public class ItemGroup
    {
        public Size Size { get; set; }

        public Point Location { get; set; }

        public string Option { get; set; }

        public IDictionary<string, ItemBase> Items { get; set; }

        public bool HasLinkedItems { get; set; }
    }
}
