using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// A TEMPLATE: its attributes and its item groups by type.
    /// </summary>
    public class ItemGroupTemplate
    {
        public bool IsSelectable { get; set; }

        /// <summary>
        /// The size of the visible area the template is made for (baseSize).
        /// </summary>
        public Size Size { get; set; }

        public LayoutType Layout { get; set; }

        /// <summary>
        /// Null when the template names no orientation.
        /// </summary>
        public Orientation? Orientation { get; set; }

        public string Scrollbar { get; set; }

        public IDictionary<ItemGroupType, ItemGroup> ItemGroups { get; set; }
    }
}
