/*
 * Turns skin XML into caches for the item builder. ReadFonts fills a font cache keyed by id.
 * ReadStyles builds StyleItem entries whose font ids are checked against that cache, so fonts must
 * be read before styles. ReadItems then creates text and image items under one node and resolves
 * their style ids against the style cache. FONTS and STYLES sections may name an include file
 * whose matching nodes are copied into the document first, and small helpers turn attribute
 * strings into alignments, booleans, sizes, points and enums, with defaults for missing values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using valleza.Plugins;
using CFControlsExtender.Helpers;

namespace CFControlsExtender.ItemsBuilder
{
    public class XmlReaderHelper
    {
        public static void ReadFonts(XmlDocument document, PointF scaleRatio, IDictionary<string, Font> fontCache, CFPlugin mainform)
        {
            // The // query finds the first FONTS element anywhere in the document; without one, no
            // fonts are loaded.
            XmlNode rootNode = document.SelectSingleNode("//FONTS");
            if (rootNode == null)
                return;

            // Included fonts are merged into the document before the FONT query runs, so they are
            // read together with the local ones.
            string include = GetNodeAttribute(rootNode, "include");
            if (!string.IsNullOrEmpty(include))
                GetIncludedDocument(document, rootNode, include, "//FONTS/FONT");

            XmlNodeList fonts = document.SelectNodes("//FONTS/FONT");
            if (fonts == null)
                return;

            // Each font gets its own try block, so a bad entry is logged and skipped while the
            // rest still load.
            foreach (XmlNode font in fonts)
            {
                try
                {
                    string name = GetNodeAttribute(font, "id");
                    string fontFace = GetNodeAttribute(font, "name");
                    if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(fontFace))
                        continue;

                    float size;
                    // Parsing uses the invariant culture, so "12.5" is read the same under any
                    // system locale. A missing or unparsable size becomes 10 before scaling, e.g.
                    // 10 at a ratio of 1.5 gives 15.
                    if (!float.TryParse(GetNodeAttribute(font, "size"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out size))
                        size = 10;
                    // Only the horizontal ratio scales font size.
                    size *= scaleRatio.X;

                    FontStyle style = FontStyle.Regular;

                    string styleAtr = GetNodeAttribute(font, "style");
                    if (!string.IsNullOrEmpty(styleAtr))
                    {
                        // Comma-separated style names are OR-ed together and matched
                        // case-insensitively, e.g. "bold,italic" gives Bold | Italic. An unknown
                        // name throws, so that whole font is skipped.
                        string[] styles = styleAtr.Split(',');
                        foreach (string s in styles)
                            style |= (FontStyle)Enum.Parse(typeof(FontStyle), s, true);
                    }

                    Font loadedFont;
                    // With a plugin host the font comes from its CF_getFont; otherwise a
                    // System.Drawing font is built directly.
                    if (mainform != null)
                    {
                        loadedFont = mainform.CF_getFont(fontFace, size, style);
                    }
                    else
                    {
                        loadedFont = new System.Drawing.Font(fontFace, size, style);
                    }

                    // Indexer assignment lets a later FONT with the same id replace an earlier
                    // one. Included fonts sit ahead of the local ones, so a local definition wins.
                    fontCache[name] = loadedFont;
                }
                catch (Exception exc)
                {
                    InvokerHelper.Trace("Wrong FontId definition.\n", exc.Message);
                }
            }
        }

        public static void ReadStyles(XmlDocument document, IDictionary<string, StyleItem> styleCache, IDictionary<string, Font> fontCache)
        {
            XmlNode rootNode = document.SelectSingleNode("//STYLES");
            if (rootNode == null)
                return;

            string include = GetNodeAttribute(rootNode, "include");
            if (!string.IsNullOrEmpty(include))
                GetIncludedDocument(document, rootNode, include, "//STYLES/STYLE");

            XmlNodeList styles = document.SelectNodes("//STYLES/STYLE");
            if (styles == null)
                return;

            foreach (XmlNode style in styles)
            {
                // Declared outside the try so the catch can report the raw color text.
                string sColor = "";
                try
                {
                    string id = GetNodeAttribute(style, "id");
                    if (string.IsNullOrEmpty(id))
                        continue;

                    sColor = GetNodeAttribute(style, "color");
                    // A missing color attribute gives black; if FromHtml throws on the text, the
                    // catch logs it and the style is skipped.
                    Color color = (sColor != null) ? ColorTranslator.FromHtml(sColor) : Color.Black;

                    // A missing font id, or one not in the font cache, falls back to the _Default
                    // key name.
                    string fontId = GetNodeAttribute(style, "fontId") ?? CacheKeys._Default.ToString();
                    if (!fontCache.ContainsKey(fontId))
                        fontId = CacheKeys._Default.ToString();

                    // A missing alignment becomes Fit; an unrecognised name throws and drops this
                    // style.
                    ItemAlignment verticalAlignment = GetAlignmentValue(GetNodeAttribute(style, "vAlignment"));
                    ItemAlignment horizontalAlignment = GetAlignmentValue(GetNodeAttribute(style, "hAlignment"));

                    int leftIndent, rightIndent;
                    CFTools.Int32TryParse(GetNodeAttribute(style, "leftIndent"), out leftIndent);
                    CFTools.Int32TryParse(GetNodeAttribute(style, "rightIndent"), out rightIndent);
                    // Trimming is on only when the attribute is present and parses to true.
                    bool trimming = GetBooleanValue(GetNodeAttribute(style, "trimming"));

                    string option = GetNodeAttribute(style, "option");
                    string _case = GetNodeAttribute(style, "case");

                    // Case names match case-insensitively; any value other than title, upper or
                    // lower leaves Default.
                    TextCases textCase = TextCases.Default;
                    if (_case != null && _case != "")
                    {
                        switch (_case.ToLower())
                        {
                            case "title":
                                textCase = TextCases.TitleCase;
                                break;
                            case "upper":
                                textCase = TextCases.UpperCase;
                                break;
                            case "lower":
                                textCase = TextCases.LowerCase;
                                break;
                        }
                    }

                    // A later style with the same id overwrites an earlier one in the cache.
                    styleCache[id] = new StyleItem(color, fontId, verticalAlignment, horizontalAlignment, leftIndent, rightIndent, trimming, option, textCase);
                }
                catch (Exception exc)
                {
                    InvokerHelper.Trace("Wrong Style definition.\nColor=" + sColor + "\n", exc.Message);
                }
            }
        }

        public static void ReadItems(XmlNode rootNode, ItemGroup itemGroup, PointF scaleRatio, IDictionary<string, StyleItem> styleCache)
        {
            // Only direct ITEM children of rootNode are read, not deeper descendants.
            XmlNodeList items = rootNode.SelectNodes("ITEM");
            if (items == null)
                return;

            // The group's item dictionary is replaced on each call, so items from a previous read
            // are discarded.
            itemGroup.Items = new Dictionary<string, ItemBase>();
            foreach (XmlNode item in items)
            {
                try
                {
                    // An item needs both an id and a type. Only null is rejected, so an empty id
                    // still passes.
                    string id = GetNodeAttribute(item, "id");
                    if (id == null)
                        continue;

                    string type = GetNodeAttribute(item, "type");
                    if (type == null)
                        continue;

                    ItemBase itemBase = null;
                    // Only the exact, case-sensitive types Text and Image create an item; any
                    // other type is skipped.
                    if (type == "Text")
                    {
                        itemBase = new TextItem();
                    }
                    if (type == "Image")
                    {
                        itemBase = new ImageItem();
                    }
                    if (itemBase == null)
                        continue;

                    // Size and position are scaled by the ratio and become (-1, -1) when absent.
                    // Bounds combines them, e.g. position 10;20 and size 100;40 at ratio 1 give a
                    // rectangle at (10,20) that is 100 wide and 40 high.
                    itemBase.Size = GetSizeValue(GetNodeAttribute(item, "size"), scaleRatio);
                    itemBase.Location = GetPointValue(GetNodeAttribute(item, "position"), scaleRatio);
                    itemBase.Bounds = new Rectangle(itemBase.Location.X, itemBase.Location.Y, itemBase.Size.Width, itemBase.Size.Height);
                    itemBase.DataSource = GetNodeAttribute(item, "dataSource");

                    string styleId = GetNodeAttribute(item, "styleId");
                    // A style id not found in the style cache is replaced by the _Default key.
                    // With no styleId attribute, the item keeps its current StyleId.
                    if (styleId != null)
                        itemBase.StyleId = (!styleCache.ContainsKey(styleId)) ? CacheKeys._Default.ToString() : styleId;

                    itemBase.LinkId = GetNodeAttribute(item, "linkId");
                    // One linked item is enough to flag the group; nothing here clears the flag.
                    if (itemBase.LinkId != null)
                        itemGroup.HasLinkedItems = true;

                    // Items are enabled unless the attribute parses to false.
                    itemBase.Enabled = GetBooleanValue(GetNodeAttribute(item, "enabled"), true);

                    // The first item with a given id wins; later duplicates are dropped silently.
                    if (!itemGroup.Items.ContainsKey(id))
                        itemGroup.Items.Add(id, itemBase);
                }
                catch (Exception exc)
                {
                    InvokerHelper.Trace("Wrong Item definition.\n", exc.Message);
                }
            }
        }

        internal static void GetIncludedDocument(XmlDocument document, XmlNode xmlNode, string file, string xPath)
        {
            // The path is resolved against CFTools.StartupPath; Path.Combine returns a rooted
            // second path unchanged, so absolute paths also work. A missing file is ignored.
            file = file.Trim();
            file = Path.Combine(CFTools.StartupPath, file);
            if (!File.Exists(file))
                return;

            XmlDocument includedDocument = new XmlDocument();
            // A null XmlResolver stops the load from resolving external resources such as DTDs.
            includedDocument.XmlResolver = null;
            try
            {
                // A load error is logged and the method carries on with the empty document, whose
                // query then finds no nodes.
                includedDocument.Load(file);
            }
            catch (Exception err)
            {
                CFTools.writeError(err.ToString());
            }
            XmlNodeList includedNodes = includedDocument.SelectNodes(xPath);
            if (includedNodes == null)
                return;

            foreach (XmlNode include in includedNodes)
            {
                // ImportNode with deep set to true copies the node and its subtree into the target
                // document, which is required before it can be inserted there.
                XmlNode imported = document.ImportNode(include, true);
                // Each copy goes before the current first child, so included nodes end up ahead of
                // local ones but in reverse file order, e.g. A, B in the include become B, A.
                xmlNode.InsertBefore(imported, xmlNode.FirstChild);
            }
        }

        internal static ItemAlignment GetAlignmentValue(string str)
        {
            // Empty means Fit. Names match case-insensitively, and an unknown name makes
            // Enum.Parse throw to the caller.
            if (string.IsNullOrEmpty(str))
                return ItemAlignment.Fit;

            return (ItemAlignment)Enum.Parse(typeof(ItemAlignment), str, true);
        }

        internal static bool GetBooleanValue(string str)
        {
            // Same as the two-argument overload with a default of false.
            return !string.IsNullOrEmpty(str) && GetBooleanValue(str, false);
        }

        /// <summary>
        /// The default covers both a missing value and text that CFTools.BooleanTryParse rejects.
        /// </summary>
        internal static bool GetBooleanValue(string str, bool defaultValue)
        {
            if (string.IsNullOrEmpty(str))
                return defaultValue;

            bool rv;
            if (!CFTools.BooleanTryParse(str, out rv))
                return defaultValue;

            return rv;
        }

        internal static int GetIntegerValue(string str)
        {
            // -1 marks a missing or unparsable value, so it can't be told apart from an explicit
            // -1.
            if (string.IsNullOrEmpty(str))
                return -1;

            int rv;
            if (!CFTools.Int32TryParse(str, out rv))
                return -1;

            return rv;
        }

        /// <summary>
        /// Expects "width;height". Text with no semicolon throws IndexOutOfRangeException on
        /// parts[1], which ReadItems catches and logs.
        /// </summary>
        internal static Size GetSizeValue(string str, PointF scaleRatio)
        {
            int x, y;

            if (string.IsNullOrEmpty(str))
                return new Size(-1, -1);

            string[] parts = str.Split(';');
            CFTools.Int32TryParse(parts[0], out x);
            CFTools.Int32TryParse(parts[1], out y);

            // The cast truncates toward zero, e.g. 15 * 0.75 = 11.25 becomes 11.
            x = (int)(x * scaleRatio.X);
            y = (int)(y * scaleRatio.Y);

            // A value that is 0 here (zero, unparsable, or nonzero but scaled below one pixel) is kept
            // at 1, e.g. 1 * 0.5 stays 1: the renderer divides by group sizes.
            if (x == 0)
                x = 1;
            if (y == 0)
                y = 1;

            return new Size(x, y);
        }

        internal static Point GetPointValue(string str, PointF scaleRatio)
        {
            // Parsed like sizes, but a zero coordinate is kept, since zero is a valid position.
            if (string.IsNullOrEmpty(str))
                return new Point(-1, -1);

            string[] parts = str.Split(';');
            int x, y;
            CFTools.Int32TryParse(parts[0], out x);
            CFTools.Int32TryParse(parts[1], out y);

            return new Point((int)(x * scaleRatio.X), (int)(y * scaleRatio.Y));
        }

        internal static LayoutType GetLayoutTypeValue(string str)
        {
            // Defaults to Stacked; the name is matched case-insensitively.
            if (string.IsNullOrEmpty(str))
                return LayoutType.Stacked;

            return (LayoutType)Enum.Parse(typeof(LayoutType), str, true);
        }

        internal static Orientation? GetOrientationValue(string str)
        {
            // Returns null when absent, so callers can tell an unset value from either
            // orientation.
            if (string.IsNullOrEmpty(str))
                return null;

            return (Orientation)Enum.Parse(typeof(Orientation), str, true);
        }

        internal static string GetNodeAttribute(XmlNode node, string attribute)
        {
            if (node == null)
                return null;

            // A missing attribute gives null, which callers use to apply their defaults; a present
            // but empty attribute gives an empty string.
            XmlNode attr = node.Attributes.GetNamedItem(attribute);
            if (attr == null)
                return null;

            return attr.InnerText;
        }
    }
}
