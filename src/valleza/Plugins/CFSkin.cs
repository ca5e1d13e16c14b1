/*
 * Parses a skin XML document into lookup tables keyed by upper-cased id. FromFile loads the file
 * and hands its /SKIN node to the SkinFile constructor. The constructor copies the root attributes
 * and then fills one dictionary per child group (font classes, images, button images, icons,
 * sections, dialogs). Each loader builds one object per node, and every such object takes its key
 * from SkinIdElement. A node that fails to build, or whose id is already present, is logged and
 * skipped, so loading carries on past bad entries and the first node with a given id wins.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace valleza.Plugins
{
    /// <summary>
    /// Base for every skin element that is looked up by id.
    /// </summary>
    public class SkinIdElement
    {
        public string Id;

        public SkinIdElement(XmlNode node)
        {
            // The id is upper-cased so that lookups ignore case, for example id="Play" is stored
            // as "PLAY". A node with no id attribute makes SelectSingleNode return null, and the
            // constructor then throws.
            Id = node.SelectSingleNode("@id").InnerText.ToUpper();
        }
    }

    public class SkinPath : SkinIdElement
    {
        public string Path;

        public SkinPath(XmlNode rootNode) : base(rootNode)
        {
            // The path is kept exactly as written; only the id is upper-cased. A missing path
            // attribute throws here, just as a missing id does.
            Path = rootNode.SelectSingleNode("@path").InnerText;
        }
    }

    public class SkinButtonImage : SkinPath
    {
        public SkinButtonImage(XmlNode rootNode) : base(rootNode)
        {
        }
    }

    public class SkinControl : SkinIdElement
    {
        /// <summary>
        /// Keys are upper-cased attribute names, so callers look up "ID" or "PATH" whatever case
        /// the XML used.
        /// </summary>
        public Dictionary<string, string> Attributes;
        public XmlNode Node;

        public SkinControl(XmlNode node) : base(node)
        {
            Attributes = new Dictionary<string, string>();
            Node = node;
            foreach (XmlNode xmlNode in node.SelectNodes("@*"))
            {
                // XML treats "x" and "X" as different attributes, but here both map to the key
                // "X", so a node with both makes Add throw and the control is not built.
                Attributes.Add(xmlNode.Name.ToUpperInvariant(), xmlNode.InnerText);
            }
        }
    }

    public partial class SkinFile : SkinIdElement
    {
        /// <summary>
        /// Reads the SKIN root: its attributes by upper-cased name, then the font classes, images,
        /// button images, icons, sections and dialogs below it.
        /// </summary>
        public SkinFile(XmlNode rootNode) : base(rootNode)
        {
            // Keeps the owning document so that later code can reach nodes outside this root.
            _xmldoc = rootNode.OwnerDocument;
            Attributes = new Dictionary<string, string>();
            FontClasses = new Dictionary<string, SkinFontClass>();
            Images = new Dictionary<string, SkinImage>();
            ButtonImages = new Dictionary<string, SkinButtonImage>();
            Icons = new Dictionary<string, SkinIcon>();
            Sections = new Dictionary<string, SkinSection>();
            Dialogs = new Dictionary<string, SkinSection>();
            // Unlike the item loaders, a duplicate root attribute here is not caught, so the whole
            // SkinFile constructor fails.
            foreach (XmlNode xmlNode in rootNode.SelectNodes("@*"))
            {
                Attributes.Add(xmlNode.Name.ToUpperInvariant(), xmlNode.InnerText);
            }
            // Every dictionary is created above before these calls run, because each loader writes
            // into its own dictionary.
            LoadFontClasses(rootNode);
            LoadImages(rootNode);
            LoadButtonImages(rootNode);
            LoadIcons(rootNode);
            LoadSections(rootNode);
            LoadDialogs(rootNode);
        }

        public static SkinFile FromFile(string filename)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(filename);
            // If the document has no SKIN root element, rootNode is null and the constructor
            // throws instead of returning an empty skin.
            XmlNode rootNode = xmlDocument.SelectSingleNode("/SKIN");
            SkinFile TargetSkinFile = new SkinFile(rootNode);
            // skinFileName is set only on this path; a SkinFile built straight from a node leaves
            // it null.
            TargetSkinFile.skinFileName = filename;
            return TargetSkinFile;
        }

        /// <summary>
        /// Every loader below follows this pattern: build the item, treat a repeated id as an
        /// error, and catch per node so that one bad entry does not stop the rest. For example, two
        /// BUTTONIMAGE nodes with id "ok" and "OK" give one entry, keyed "OK" and taken from the
        /// first node.
        /// </summary>
        private void LoadButtonImages(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("BUTTONIMAGES/BUTTONIMAGE"))
            {
                try
                {
                    SkinButtonImage skinButtonImage = new SkinButtonImage(xmlNode);
                    if (ButtonImages.ContainsKey(skinButtonImage.Id))
                    {
                        // The duplicate is signalled with a bare Exception, so the logged message
                        // does not name the id that clashed.
                        throw new Exception();
                    }
                    ButtonImages.Add(skinButtonImage.Id, skinButtonImage);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            CFTools.writeLog("SKINREADER", "LoadButtonImages", "ButtonImageList Count = " + ButtonImages.Count);
        }

        private void LoadImages(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("IMAGES/IMAGE"))
            {
                try
                {
                    SkinImage skinImage = new SkinImage(xmlNode);
                    if (Images.ContainsKey(skinImage.Id))
                    {
                        throw new Exception();
                    }
                    Images.Add(skinImage.Id, skinImage);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            CFTools.writeLog("SKINREADER", "LoadImages", "ImageList Count = " + Images.Count);
        }

        private void LoadIcons(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("ICONS/ICON"))
            {
                try
                {
                    SkinIcon skinIcon = new SkinIcon(xmlNode);
                    if (Icons.ContainsKey(skinIcon.Id))
                    {
                        throw new Exception();
                    }
                    Icons.Add(skinIcon.Id, skinIcon);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            CFTools.writeLog("SKINREADER", "LoadIcons", "IconList Count = " + Icons.Count);
        }

        private void LoadSections(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("SECTIONS/SECTION"))
            {
                try
                {
                    SkinSection skinSection = new SkinSection(xmlNode);
                    // Logged before the duplicate check, so a rejected section still shows up in
                    // the debug log.
                    CFTools.writeLog("SKINREADER", "LoadSections", "Adding skinSection " + skinSection.Id, CFTools.DebugLevel.FIVE);
                    if (Sections.ContainsKey(skinSection.Id))
                    {
                        throw new Exception();
                    }
                    Sections.Add(skinSection.Id, skinSection);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            CFTools.writeLog("SKINREADER", "LoadSections", "Section Count = " + Sections.Count);
        }

        private void LoadDialogs(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("DIALOGS/DIALOG"))
            {
                try
                {
                    // Dialogs are parsed with the same SkinSection type as sections but are kept
                    // in their own dictionary, so a dialog and a section can share an id.
                    SkinSection skinSection = new SkinSection(xmlNode);
                    if (Dialogs.ContainsKey(skinSection.Id))
                    {
                        throw new Exception();
                    }
                    Dialogs.Add(skinSection.Id, skinSection);
                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            CFTools.writeLog("SKINREADER", "LoadDialogs", "Dialog Count = " + Dialogs.Count);
        }

        private void LoadFontClasses(XmlNode rootNode)
        {
            foreach (XmlNode xmlNode in rootNode.SelectNodes("FONTCLASSES/FONTCLASS"))
            {
                try
                {
                    SkinFontClass skinFontClass = new SkinFontClass(xmlNode);
                    if (FontClasses.ContainsKey(skinFontClass.Id))
                    {
                        throw new Exception();
                    }
                    FontClasses.Add(skinFontClass.Id, skinFontClass);
                }
                catch (Exception ex)
                {
                    // Unlike the other loaders, this one writes no count line to the log when it
                    // finishes.
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
        }

        public XmlDocument _xmldoc;

        public Dictionary<string, string> Attributes;

        public Dictionary<string, SkinFontClass> FontClasses;

        public Dictionary<string, SkinImage> Images;

        public Dictionary<string, SkinButtonImage> ButtonImages;

        public Dictionary<string, SkinIcon> Icons;

        public Dictionary<string, SkinSection> Sections;

        public Dictionary<string, SkinSection> Dialogs;

        public string skinFileName;
    }
}
