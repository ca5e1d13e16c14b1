/*
 * A mutable style record for item rendering. ItemRenderer reads the colour, the font key, both
 * alignments, the indents, the trimming flag and the text case from it. The constructor takes the
 * vertical alignment before the horizontal one, so callers must pass the arguments in that order.
 */
using System.Drawing;
using valleza.Plugins;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// A text or image style read from a STYLE entry; FontId is a key of the template's font cache.
    /// </summary>
    public class StyleItem
    {
        public StyleItem(Color color, string fontId, ItemAlignment vAlignment, ItemAlignment hAlignment, int leftIndent, int rightIndent, bool trimming, string option, TextCases textCase)
        {
            Color = color;
            FontId = fontId;
            VAlignment = vAlignment;
            HAlignment = hAlignment;
            LeftIndent = leftIndent;
            RightIndent = rightIndent;
            Trimming = trimming;
            Option = option;
            TextCase = textCase;
        }

        public Color Color { get; set; }

        /// <summary>
        /// Looked up in the fonts dictionary that is passed to Render; an id that is missing falls
        /// back to the default font.
        /// </summary>
        public string FontId { get; set; }

        /// <summary>
        /// For images, only the value Fit on both axes stretches the image. Any other pair keeps
        /// the aspect ratio.
        /// </summary>
        public ItemAlignment VAlignment { get; set; }

        public ItemAlignment HAlignment { get; set; }

        /// <summary>
        /// Pixels taken off the left of a text item's bounds; RightIndent takes pixels off the
        /// width on the right.
        /// </summary>
        public int LeftIndent { get; set; }

        public int RightIndent { get; set; }

        /// <summary>
        /// When true, text is drawn on one line and ends in an ellipsis character if it does not
        /// fit.
        /// </summary>
        public bool Trimming { get; set; }

        public string Option { get; set; }

        public TextCases TextCase { get; set; }
    }
}
