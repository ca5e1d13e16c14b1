using System;
using System.Drawing;
using System.Windows.Forms;

namespace valleza.Plugins
{
    public partial class CFControls
    {
        /// <summary>
        /// Defines what icon should be drawn when a Theme is composited.
        /// </summary>
        public enum CFIconAlign
        {
            /// <summary>
            /// The icon is drawn to the left of the text with some padding to seperate the texts.
            /// </summary>
            LEFT = 1,
            /// <summary>
            /// The icon is drawn over the text, aligned in the center of the text.
            /// </summary>
            CENTER = 2,
            /// <summary>
            /// The icon is drawn over the text, aligned to the right of the text.
            /// </summary>
            RIGHT = 3,
        }
        /// <summary>
        /// Defines how the text should be aligned in the side CFButton
        /// </summary>
        public enum CFLabelAlign
        {
            /// <summary>
            /// Values start at 1, so a default-initialized field of this type holds 0, which
            /// matches none of the names.
            /// </summary>
            LEFT = 1,
            CENTER = 2,
            RIGHT = 3
        }
        /// <summary>
        /// Defines what orientation something is in.
        /// </summary>
        public enum CFOrientation
        {
            /// <summary>
            /// Standard left to right drawing direction.
            /// </summary>
            HORIZONTAL = 1,
            /// <summary>
            /// Vertical Top to Bottom drawing direction.
            /// </summary>
            VERTICAL = 2,
        }
        /// <summary>
        /// Defines the position of the slider in the CFSlider
        /// </summary>
        public enum CFPositionIndicatorAlign
        {
            /// <summary>
            /// TOP and BOTTOM apply to vertical layouts and LEFT, CENTER and RIGHT to horizontal
            /// ones; the numbers are not shared with CFSliderAlignment, so do not cast between
            /// them.
            /// </summary>
            LEFT = 1,
            CENTER = 2,
            RIGHT = 3,
            TOP = 4,
            BOTTOM = 5

        }
        /// <summary>
        /// Defines where the slide should be relative to the other elements
        /// </summary>
        public enum CFSliderAlignment
        {
            /// <summary>
            /// RIGHT is 2 here but 3 in CFPositionIndicatorAlign; convert by name, not by value.
            /// </summary>
            LEFT = 1,
            RIGHT = 2,
            TOP = 3,
            BOTTOM = 4
        }
        /// <summary>
        /// Defines a standard clickable Rectangle.
        /// </summary>
        public partial struct skinButton
        {
            /// <summary>
            /// Raised by fireDown, which the drawing host calls when the pointer goes down inside
            /// the button; the event itself never fires on its own.
            /// </summary>
            public event MouseEventHandler ButtonDown
            {
                // The handler list is a field of this struct, so subscribing through a copy (a
                // value read from a list, property or array) adds the handler to that copy only;
                // fireDown on the original will not see it.
                add { downHandlers += value; }
                remove { downHandlers -= value; }
            }
            /// <summary>
            /// Raised by fireClick; like ButtonDown it only stores handlers and relies on the host
            /// to call the fire method.
            /// </summary>
            public event MouseEventHandler ButtonClick
            {
                add { clickHandlers += value; }
                remove { clickHandlers -= value; }
            }

            /// <summary>
            /// Does nothing when no handler is attached, so it may be called for every button
            /// without checking first. The sender passed to handlers is a boxed copy of this
            /// struct, so changes a handler makes to it are not seen by the caller.
            /// </summary>
            public void fireClick(System.Windows.Forms.MouseEventArgs e)
            {
                if (clickHandlers != null)
                {
                    clickHandlers(this, e);
                }
            }
            /// <summary>
            /// Same null check and boxed-copy sender as fireClick, but invokes the ButtonDown
            /// handlers.
            /// </summary>
            public void fireDown(System.Windows.Forms.MouseEventArgs e)
            {
                if (downHandlers != null)
                {
                    downHandlers(this, e);
                }
            }
            /// <summary>
            /// Invokes the tick handlers with the mouse arguments; there is no add or remove
            /// accessor for this list shown here, so it stays empty unless something inside the
            /// struct assigns it.
            /// </summary>
            public void fireTick(System.Windows.Forms.MouseEventArgs e)
            {
                if (tickHandlers != null)
                {
                    tickHandlers(this, e);
                }
            }
        }
        /// <summary>
        /// Defines a simple text drawer.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Use CFLabel.")]
        public struct skinLabel
        {

            /// <summary>
            /// The displayed text.
            /// </summary>
            public string Text;
            /// <summary>
            /// The name of the skinLabel.
            /// </summary>
            public string Name;
            /// <summary>
            /// The location and size of the skinLabel.
            /// </summary>
            public Rectangle Bounds;
            /// <summary>
            /// The Color the text will be drawn in.
            /// </summary>
            public Color ForeColor;
            /// <summary>
            /// A second color stored alongside ForeColor; nothing in this struct reads it.
            /// </summary>
            public Color SecondColor;
            /// <summary>
            /// The Font the text will be drawn in.
            /// </summary>
            public System.Drawing.Font Font;
            /// <summary>
            /// Determines if this label has a click event associated with it.
            /// </summary>
            public bool HasDown;
            /// <summary>
            /// Determines if this label has a press event associated with it.
            /// </summary>
            public bool HasClick;
            /// <summary>
            /// Determines if this label should be drawn during the composit phase of Vallezas skin drawing.
            /// </summary>
            public bool Draw;
            /// <summary>
            /// Determines if this label should scroll while holding down the mouse.
            /// </summary>
            public bool needScroll;
            /// <summary>
            /// The alignment of text in this label.
            /// </summary>
            public CFLabelAlign Alignment;
            /// <summary>
            /// Not implemented at this time.
            /// </summary>
            public string CMLAction;
            /// <summary>
            /// Determines if the label should wrap the text if its too long.
            /// </summary>
            public bool wordWrap;
            /// <summary>
            /// Because skinLabel is a struct, handlers attached to one copy are not shared with
            /// other copies; keep a single instance and subscribe on it in place.
            /// </summary>
            public event MouseEventHandler LabelDown;
            /// <summary>
            /// Whether this list is empty is also what makesound reports, so attaching a click
            /// handler changes that result.
            /// </summary>
            public event MouseEventHandler LabelClick;

            /// <summary>
            /// Skips the call when no handler is attached; the sender is a boxed copy of the label.
            /// </summary>
            public void fireClick(System.Windows.Forms.MouseEventArgs e)
            {
                if (LabelClick != null)
                {
                    LabelClick(this, e);
                }
            }
            /// <summary>
            /// Same pattern as fireClick for LabelDown handlers; HasDown is not consulted, so the
            /// flag and the event can disagree.
            /// </summary>
            public void fireDown(System.Windows.Forms.MouseEventArgs e)
            {
                if (LabelDown != null)
                {
                    LabelDown(this, e);
                }
            }
            /// <summary>
            /// Returns true only when at least one LabelClick handler is attached; LabelDown
            /// handlers and the HasClick flag do not affect the result.
            /// </summary>
            public bool makesound()
            {
                if (LabelClick != null)
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// The icon id to display with this label.
            /// </summary>
            public string iconId;
            /// <summary>
            /// Where the icon sits relative to the text, using the values of CFIconAlign.
            /// </summary>
            public CFIconAlign iconAlignment;
            /// <summary>
            /// Horizontal shift of the icon from the position chosen by iconAlignment.
            /// </summary>
            public int iconxoffset;
            /// <summary>
            /// Vertical shift of the icon from the position chosen by iconAlignment.
            /// </summary>
            public int iconyoffset;
        }
        /// <summary>
        /// Defines a simple alignment attribute.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Use CFLabelAlign.")]
        public enum LabelAlign
        {
            /// <summary>
            /// Same numeric values as CFLabelAlign (1, 2, 3), so a cast between the two enums keeps
            /// the meaning.
            /// </summary>
            LEFT = 1,
            CENTER = 2,
            RIGHT = 3,
        }
        /// <summary>
        /// Defines a rectangular panel container.
        /// </summary>
        [Serializable]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Use CFPanel.")]
        public class skinPanel : CFPanel
        {
            /// <summary>
            /// Creates a blank CFPanel.
            /// </summary>
            public skinPanel()
            {
            }
        }
        /// <summary>
        /// Defines an item that will be drawn in CFListView.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Use CFListViewItem.")]
        public class skinListboxItem : CFListViewItem
        {
            /// <summary>
            /// Leaves every field at its default from CFListViewItem, unlike the other
            /// constructors, which set ImageIndex to -1 and fbimages to false explicitly.
            /// </summary>
            public skinListboxItem() { }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            public skinListboxItem(String Text, String Value)
            {
                this.Text = Text;
                this.Value = Value;
                // -1 marks the item as having no image.
                ImageIndex = -1;
                Checked = false;
                // With only text and value given, the item is treated as a directory.
                IsDir = true;
                fbimages = false;
            }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            /// <param name="IsDir">Determines if this is a directory or file.</param>
            public skinListboxItem(String Text, String Value, Boolean IsDir)
            {
                this.Text = Text;
                this.Value = Value;
                ImageIndex = -1;
                Checked = false;
                this.IsDir = IsDir;
                fbimages = false;
            }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            /// <param name="ImageIndex">The image to be displayed by the item.</param>
            /// <param name="IsDir">Determines if this is a directory or file.</param>
            public skinListboxItem(String Text, String Value, Int32 ImageIndex, Boolean IsDir)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                Checked = false;
                this.IsDir = IsDir;
                fbimages = false;
            }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            /// <param name="ImageIndex">The image to be displayed by the item.</param>
            /// <param name="IsDir">Determines if this is a directory or file.</param>
            /// <param name="fbimg">Determines if the image is being grabbed from fbImages.</param>
            public skinListboxItem(String Text, String Value, Int32 ImageIndex, Boolean IsDir, Boolean fbimg)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                Checked = false;
                this.IsDir = IsDir;
                // Only this overload lets the caller set fbimages; all others force it to false.
                fbimages = fbimg;
            }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            /// <param name="ImageIndex">The image to be displayed by the item.</param>
            /// <param name="IsDir">Determines if this is a directory or file.</param>
            /// <param name="qr">An object that you wish to associate with the item.</param>
            public skinListboxItem(String Text, String Value, Int32 ImageIndex, Boolean IsDir, Object qr)
            {
                this.Text = Text;
                this.Value = Value;
                this.ImageIndex = ImageIndex;
                Checked = false;
                this.IsDir = IsDir;
                // The object is stored as given, so later changes to it are visible through the
                // item.
                qResult = qr;
                fbimages = false;
            }
            /// <summary>
            /// Creates a file or directory item in the list.
            /// </summary>
            /// <param name="Text">The text that will be displayed in the item.</param>
            /// <param name="Value">The value that can be accessed when clicked.</param>
            /// <param name="ImageIndexArray">Integer array that defines multiple drawing layers, the first item in the array will be drawn at the back.</param>
            /// <param name="IsDir">Determines if this is a directory or file.</param>
            /// <param name="qr">An object that you wish to associate with the item.</param>
            public skinListboxItem(String Text, String Value, Int32[] ImageIndexArray, Boolean IsDir, Object qr)
            {
                this.Text = Text;
                this.Value = Value;
                // Layers are drawn in array order, index 0 at the back. ImageIndex is not set by
                // this overload, so it keeps its default.
                this.ImageIndexArray = ImageIndexArray;
                Checked = false;
                this.IsDir = IsDir;
                qResult = qr;
                fbimages = false;
            }

        }
        /// <summary>
        /// Defines a Custom ListView.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Use CFListView.")]
        public class skinListbox : CFListView
        {
            /// <summary>
            /// Creates a blank CFListView.
            /// </summary>
            public skinListbox(Rectangle Rect)
            {

                // Location and Size are set before Init so that Init works with the final bounds.
                this.Location = Rect.Location;
                this.Size = Rect.Size;
                Init();
            }
        }
    }
}
