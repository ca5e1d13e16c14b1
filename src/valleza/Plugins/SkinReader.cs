/*
 * Reads a skin's skin.xml and answers lookups against it for the rest of the program. Load parses
 * the main skin into static state: the SkinFile and its XmlDocument, the screen sizes, the
 * per-screen scale ratios, and the shared tables of effects, section transitions, font classes and
 * advanced-list cache entries. Constructing a SkinReader does the same for a plugin's own skin and
 * merges into those shared tables without clearing them. The static lookups take an optional
 * reader: null means the main skin, and a reader means that plugin's file. Load should run before
 * any lookup or plugin reader, because both read the state it sets.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Globalization;							// Used for parsing decimals
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows;

namespace valleza.Plugins
{
    /// <summary>
    /// Parses a Skin's config files.
    /// </summary>
    public class SkinReader
    {
        /// <summary>
        /// Read-only static views of the screen geometry that Load stores in SkinReader. The array
        /// getters return SkinReader's own arrays, not copies. They are null until the first Load
        /// and show the newest Load afterwards, and an element written through them changes the
        /// shared value. Index i of each array refers to the i-th entry of the width array passed
        /// to Load.
        /// </summary>
        public class CFDimensions
        {
            /// <summary>
            /// An array for width values. SOme Skins may provide both a wide screen and standard version in the same skin set.
            /// </summary>
            public static int[] width { get { return SkinReader.screenWidths; } }
            /// <summary>
            /// An array for height values. SOme Skins may provide both a wide screen and standard version in the same skin set.
            /// </summary>
            public static int[] height { get { return SkinReader.screenHeights; } }
            /// <summary>
            /// The x position of the screen.
            /// </summary>
            public static int xPosition { get { return SkinReader.screenX; } }
            /// <summary>
            /// The y position of the screen.
            /// </summary>
            public static int yPosition { get { return SkinReader.screenY; } }
            /// <summary>
            /// An array for widthRatio values. SOme Skins may provide both a wide screen and standard version in the same skin set.
            /// </summary>
            public static double[] widthRatio { get { return SkinReader.widthRatios; } }
            /// <summary>
            /// An array for heightRatio values. SOme Skins may provide both a wide screen and standard version in the same skin set.
            /// </summary>
            public static double[] heightRatio { get { return SkinReader.heightRatios; } }
        }


        /// <summary>
        /// Font classes parsed from FONTCLASSES, keyed by the font class id. Load and the plugin
        /// constructor create the table with an ordinal case-insensitive comparer, so a control's
        /// FONTCLASS finds its class whatever its case. Load clears the table, and plugin readers
        /// add only ids not yet present.
        /// </summary>
        internal static Dictionary<string, SkinFonts.SkinFontInfo> fontClasses = null;
        /// <summary>
        /// Load empties or creates this table, and no method here adds to it. Entries reach it from
        /// elsewhere, through this field or its imageCache alias.
        /// </summary>
        internal static System.Collections.Hashtable imageHash = null;
        /// <summary>
        /// Loaded icons keyed by upper-cased id, which is how ReleaseIcon looks them up.
        /// ReleaseIcon disposes an entry before removing it, and Load clears the whole table.
        /// </summary>
        internal static Dictionary<string, System.Drawing.Image> iconCache = null;
        /// <summary>
        /// Effects keyed by their EFFECT@id, compared case-sensitively. The first skin to define an
        /// id keeps it: Load clears the table and fills it from the main skin first, and plugin
        /// skins then add only new ids.
        /// </summary>
        public static Dictionary<string, Effect> effectsHash = null;
        public static Dictionary<string, string> sectionTransitions = null;
        /// <summary>
        /// Advanced-list images and texts from ADVANCEDLISTCACHE. The fields are readonly, so these
        /// dictionaries are never replaced: Load clears and refills them, and plugin readers add to
        /// them. The ids 'default' and 'indexchars' are stored under the CacheKeys names instead of
        /// their own.
        /// </summary>
        internal static readonly IDictionary<string, System.Drawing.Image> advancedListImages = new Dictionary<string, Image>();
        internal static readonly IDictionary<string, string> advancedListTexts = new Dictionary<string, string>();
        /// <summary>
        /// The main skin's parsed file, replaced by each successful Load. Section, dialog, control,
        /// icon and image lookups given a null reader use it.
        /// </summary>
        public static SkinFile skinFile = null;
        /// <summary>
        /// This plugin reader's parsed skin.xml. Lookups given this reader use it in place of the
        /// main skinFile.
        /// </summary>
        private SkinFile pluginSkinFile = null;

        // this section applies to objects loaded from multiple skins
        private static System.Xml.XmlDocument skinXmlDoc = null;                // XmlDocument containing our main skin config             
        private XmlDocument pluginXmlDoc = null;               // XmlDocument containing a plugin's config            
        /// <summary>
        /// LoadEffects resets these four values from the active effect profile. Each falls back to
        /// its default (8, 1, 1, 1) when its node is missing or does not parse. When no profile
        /// node is found, all four keep their current values.
        /// </summary>
        public static int minscrolldistance = 8;           // allows list to autodetect if screen is being dragged or just clicked
        public static float decellerationfactor = 1;       // controlls the light phisics to allow user to set speed of roll
        public static float holdtimefactor = 1;            // controlls the holdtime until swiping is allowed in the advancedlist
        public static float distancefactor = 1;			   // controlls the distance factor of scrolling
        /// <summary>
        /// Name of a nested control section. When it is not empty, GetControls reads it in place of
        /// the requested controlSection, but only for callers that pass useSectionOverride true.
        /// The three-argument GetControls passes true and ControlExists passes false.
        /// </summary>
        internal static string controlSectionOverride = "";
        /// <summary>
        /// Screen sizes passed to Load, one entry per screen. The ratio loop in Load walks the
        /// width array and reads the height array at the same index, so the height array needs at
        /// least as many entries.
        /// </summary>
        internal static int[] screenWidths;													        // pixels wide of the original screen being displayed (used when readings)
        internal static int[] screenHeights;													        // pixels high of the original screen being displayed (used when reading)               
        /// <summary>
        /// Screen origin passed to Load. LoadEffects adds it to the scaled effect bounds.
        /// </summary>
        internal static int screenX = 0;													                            // the x coordinate of this screen
        internal static int screenY = 0;													                            // the y coordinate of this screen     
        internal static int skinWidth = 848;
        internal static int skinHeight = 480;
        /// <summary>
        /// Screen size divided by skin size, one entry per screen index. With a 1280x720 screen and
        /// an 848x480 skin, widthRatios[0] = 1280/848 ≈ 1.509 and heightRatios[0] = 720/480 = 1.5.
        /// </summary>
        internal static double[] widthRatios;
        internal static double[] heightRatios;
        /// <summary>
        /// Main skin flags, rebuilt on every Load. An attribute that is missing or fails to parse
        /// takes a default: 6, 6 and 4 for the counts, true for the now-playing flag.
        /// </summary>
        public static CFSkinAttributes CF_skinAttributes = new CFSkinAttributes();
        /// <summary>
        /// Per-plugin counterparts of widthRatios and heightRatios, set by the constructor from the
        /// plugin skin's own size. They stay null if the constructor ran before Load stored the
        /// screen arrays, or if it failed before reaching them.
        /// </summary>
        public double[] skinWidthRatio;
        public double[] skinHeightRatio;
        /// <summary>
        /// Folder name of the last skin that Load finished. The icon and image path lookups test
        /// for files under Skins/&lt;currentSkin&gt;.
        /// </summary>
        public static string currentSkin;
        /// <summary>
        /// Folder of a plugin reader's skin. GetSkinIconPath and GetSkinImagePath test for literal
        /// files here before trying the main skin folder.
        /// </summary>
        public string skinPath;
        internal bool isPluginReader;

        // The same values under the names other files use for them.
        internal static string controlSet { get => controlSectionOverride; set => controlSectionOverride = value; }
        internal static string activeControlSet { get => controlSectionOverride; set => controlSectionOverride = value; }
        // Font classes by id, ignoring case: a control's FONTCLASS value is the key.
        internal static Dictionary<string, SkinFonts.SkinFontInfo> skinStates { get => fontClasses; set => fontClasses = value; }
        /// <summary>
        /// This alias and the others below read and write the same static fields, so a change made
        /// through either name shows through both.
        /// </summary>
        internal static System.Collections.Hashtable imageCache { get => imageHash; set => imageHash = value; }
        internal static double[] mainSkinWidthRatio { get => widthRatios; set => widthRatios = value; }
        internal static double[] mainSkinHeightRatio { get => heightRatios; set => heightRatios = value; }
        internal static double[] m_widthRatio { get => widthRatios; set => widthRatios = value; }
        internal static double[] m_heightRatio { get => heightRatios; set => heightRatios = value; }
        /// <summary>
        /// xOffset, yOffset, m_screenBoundsX and m_screenBoundsY all alias screenX and screenY.
        /// </summary>
        internal static int xOffset { get => screenX; set => screenX = value; }
        internal static int yOffset { get => screenY; set => screenY = value; }
        internal static int m_screenBoundsX { get => screenX; set => screenX = value; }
        internal static int m_screenBoundsY { get => screenY; set => screenY = value; }
        // The skin's own size in skin pixels (SKIN@width/@height), not the screen arrays of CFDimensions.
        internal static int width { get => skinWidth; set => skinWidth = value; }
        internal static int height { get => skinHeight; set => skinHeight = value; }

        /// <summary>
        /// Opens a plugin's own skin, skinPath being the folder that holds its skin.xml
        /// (Plugins/&lt;plugin&gt;/Skins/&lt;skin&gt;). Pass the reader as pluginSkinReader to the
        /// static lookups. Its ratios map the plugin skin's size (SKIN@width/@height, else the main
        /// skin's) to the screens the main skin was loaded for. Its effects, section transitions,
        /// font classes and advanced-list cache are added to the shared tables, where an id already
        /// there is kept. Errors are logged, not thrown.
        /// </summary>
        public SkinReader(string skinPath)
        {
            // Everything after the log runs in one try. A failure at any step leaves the earlier
            // steps applied and skips the rest, and nothing is thrown to the caller.
            CFTools.writeLog("SKINREADER", "SkinReader", "skinPath = " + skinPath);

            this.skinPath = skinPath;
            isPluginReader = true;

            try
            {
                // The file is always skin.xml inside skinPath. Its XmlDocument is kept as well,
                // because the XPath-based lookups read the document while other lookups use
                // SkinFile's dictionaries.
                pluginSkinFile = SkinFile.FromFile(Path.Combine(skinPath, "skin.xml"));
                pluginXmlDoc = pluginSkinFile._xmldoc;

                // Starts from the main skin's size, so a plugin skin without width or height
                // scales like the main skin. TryParse leaves this fallback in place for a missing
                // or non-numeric value: width='800' gives 800, and an absent width keeps
                // skinWidth.
                int pluginSkinWidth = skinWidth;
                int pluginSkinHeight = skinHeight;
                int parsed;
                if (int.TryParse(GetSkinAttribute("width"), out parsed)) pluginSkinWidth = parsed;
                if (int.TryParse(GetSkinAttribute("height"), out parsed)) pluginSkinHeight = parsed;

                // Ratios are computed only when Load has already stored the screen arrays. For
                // example, a screen width of 1024 and a plugin skin width of 800 give 1024/800 =
                // 1.28. Each ratio array is sized from its own screen array.
                if (screenWidths != null && screenHeights != null)
                {
                    skinWidthRatio = new double[screenWidths.Length];
                    skinHeightRatio = new double[screenHeights.Length];
                    for (int i = 0; i < screenWidths.Length; i++)
                        skinWidthRatio[i] = (double)(screenWidths[i]) / (double)pluginSkinWidth;
                    for (int i = 0; i < screenHeights.Length; i++)
                        skinHeightRatio[i] = (double)(screenHeights[i]) / (double)pluginSkinHeight;
                }

                // Creates the shared tables when Load has not run yet, so the loaders below have
                // somewhere to add. When the tables exist, nothing is cleared and only new ids are
                // added, so an id the main skin already defined keeps the main skin's value.
                if (effectsHash == null) effectsHash = new Dictionary<string, Effect>();
                if (sectionTransitions == null) sectionTransitions = new Dictionary<string, string>();
                if (fontClasses == null) fontClasses = new Dictionary<string, SkinFonts.SkinFontInfo>(StringComparer.OrdinalIgnoreCase);

                LoadEffects(pluginXmlDoc);
                LoadSectionTransitions(pluginXmlDoc);
                LoadFontClasses(pluginXmlDoc);
                // initialLoad false keeps the existing advanced-list entries. Cache image paths
                // resolve under the plugin's own skin folder.
                LoadAdvancedListCache(false, pluginXmlDoc, skinPath);
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }
        /// <summary>
        /// Loads a skin's main config file
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static bool Load(string _skin, int[] width, int[] height, int xpos, int ypos)
        {
            CFTools.writeLog("SKINREADER", "Load", "width = " + width + ", height = " + height + "xpos = " + xpos + ", ypos = " + ypos);

            try
            {
                // Builds StartupPath/Skins/<_skin>/skin.xml. A missing folder or file returns
                // false before any static state changes, so the previously loaded skin stays in
                // effect.
                string fileName = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + _skin + Path.DirectorySeparatorChar + "skin.xml";

                if (!Directory.Exists(Path.GetDirectoryName(fileName)) || !File.Exists(fileName))
                    return false;

                // create our skin / plugin parsing and dimension scaling components

                skinFile = SkinFile.FromFile(fileName);
                // skinXmlDoc has to be set before the GetSkinAttribute calls below, because with a
                // null reader they read this document.
                skinXmlDoc = skinFile._xmldoc;

                // The arrays are stored as given, not copied, so the caller, CFDimensions and
                // SkinReader all share them.
                screenWidths = width;
                screenHeights = height;
                screenX = xpos;
                screenY = ypos;

                try
                {
                    skinWidth = int.Parse(GetSkinAttribute("width", null));
                    skinHeight = int.Parse(GetSkinAttribute("height", null));
                }
                catch
                {
                    //do nothing - leave values as they are
                }

                // The ratios are built after the skin size is known and before LoadEffects, which
                // scales effect bounds by widthRatios[0] and heightRatios[0]. Both arrays are
                // sized by the number of screen widths.
                widthRatios = new double[screenWidths.Length];
                heightRatios = new double[screenWidths.Length];
                for (int i = 0; i < screenWidths.Length; i++)
                {
                    widthRatios[i] = (double)(screenWidths[i]) / (double)skinWidth;
                    heightRatios[i] = (double)(screenHeights[i]) / (double)skinHeight;
                }

                // A new attributes object on each Load, so values from the previous skin do not
                // carry over. Each count below falls back to its default on its own.
                CF_skinAttributes = new CFSkinAttributes();

                try
                {
                    // GetSkinAttribute returns an empty string for a missing attribute, and
                    // int.Parse rejects it. Missing and malformed values therefore both take the
                    // default.
                    CF_skinAttributes.mainbuttoncount = int.Parse(SkinReader.GetSkinAttribute("mainbuttoncount", null));
                }
                catch
                {
                    CF_skinAttributes.mainbuttoncount = 6;
                }

                try
                {
                    CF_skinAttributes.nestedbuttoncount = int.Parse(SkinReader.GetSkinAttribute("nestedbuttoncount", null));
                }
                catch
                {
                    CF_skinAttributes.nestedbuttoncount = 6;
                }

                try
                {
                    CF_skinAttributes.globalbuttoncount = int.Parse(SkinReader.GetSkinAttribute("globalbuttoncount", null));
                }
                catch
                {
                    CF_skinAttributes.globalbuttoncount = 4;
                }

                try
                {
                    // Boolean.Parse accepts 'true' or 'false' in any case, with surrounding white
                    // space. Anything else, including a missing attribute, leaves the flag true.
                    CF_skinAttributes.nowplayingbuttonon = Boolean.Parse(SkinReader.GetSkinAttribute("nowplayingbuttonon", null));
                }
                catch
                {
                    CF_skinAttributes.nowplayingbuttonon = true;
                }

                // The shared tables are emptied before loading because each loader below skips ids
                // already present. Without the clear, entries left from the previous skin would
                // shadow the new skin's definitions with the same ids. Code holding a reference to
                // one of these tables sees it emptied.
                if (effectsHash != null) effectsHash.Clear();
                else effectsHash = new Dictionary<string, Effect>();

                if (sectionTransitions != null) sectionTransitions.Clear();
                else sectionTransitions = new Dictionary<string, string>();

                if (fontClasses != null) fontClasses.Clear();
                else fontClasses = new Dictionary<string, SkinFonts.SkinFontInfo>(StringComparer.OrdinalIgnoreCase);

                if (imageHash != null) imageHash.Clear();
                else imageHash = new System.Collections.Hashtable();

                if (iconCache != null) iconCache.Clear();
                else iconCache = new Dictionary<string, System.Drawing.Image>();

                // Falls back to background.png when SKIN@backgroundimage is absent or empty. The
                // result is stored on CFTools rather than here.
                CFTools.backgroundimage = SkinReader.GetSkinAttribute("backgroundimage", null);
                if (string.IsNullOrEmpty(CFTools.backgroundimage))
                    CFTools.backgroundimage = "background.png";

                // these next four functions load themsleves

                LoadEffects(skinXmlDoc);			// Load the Effects section if our main skin
                // These loaders run after the tables are cleared, in this order, all against the
                // main skin's document.
                LoadSectionTransitions(skinXmlDoc);
                LoadFontClasses(skinXmlDoc);


                bool initialLoad = true;
                // initialLoad true empties the advanced-list tables before filling them. Cache
                // image paths resolve under the main skin's folder.
                LoadAdvancedListCache(initialLoad, skinXmlDoc, CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + _skin);

                // currentSkin changes only after every step above has succeeded. An exception
                // returns false after some static state has already been replaced, and currentSkin
                // then still names the earlier skin.
                currentSkin = _skin;

                return true;
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
                return false;
            }

        }


        ///<summary>
        ///Converts a string in the format left;top;width;height to a Rectangle
        ///</summary>
        public static System.Drawing.Rectangle ParseBounds(string bounds)
        {
            // Result used when the string is too short and for any field that fails: position 0,0
            // and size 10x10.
            System.Drawing.Rectangle returnBounds = new System.Drawing.Rectangle(0, 0, 10, 10);

            // Anything shorter than seven characters, the length of "1;2;3;4", is too short to hold
            // four fields and yields the default 0,0,10,10 rectangle.
            if (bounds == null || bounds == "" || bounds.Length < 7)
                return returnBounds;
            try
            {
                // Commas, colons and dots all act as separators, so '10,20,300,40' parses like
                // '10;20;300;40'. A dot splits a number too: '1.5;2;3;4' gives X=1, Y=5, Width=2
                // and Height=3.
                bounds = bounds.Replace(',', ';');
                bounds = bounds.Replace(':', ';');
                bounds = bounds.Replace('.', ';');

                string[] boundsArray = bounds.Split(';');
                // Each field is parsed on its own, so a bad or missing field keeps its default and
                // does not stop the others. '5;5;abc;40' gives 5,5,10,40, and '100;200' gives
                // 100,200,10,10. Fields after the fourth are ignored.
                try { returnBounds.X = int.Parse(boundsArray[0]); }
                catch { }
                try { returnBounds.Y = int.Parse(boundsArray[1]); }
                catch { }
                try { returnBounds.Width = int.Parse(boundsArray[2]); }
                catch { }
                try { returnBounds.Height = int.Parse(boundsArray[3]); }
                catch { }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return returnBounds;
        }

        ///<summary>
        ///Returns an 'SKIN' attribute from skin.xml
        ///</summary>
        public static string GetSkinAttribute(string attributename, SkinReader pluginSkinReader)
        {
            // A null or empty name returns an empty string, and so does any failure below. Callers
            // cannot tell a missing attribute from an empty one.
            if (attributename == null || attributename == "")
                return "";

            // A null reader reads the main skin's document, and a reader reads its plugin
            // document. When the chosen document was never loaded it is null, and the call below
            // throws into the catch, which returns an empty string.
            System.Xml.XmlDocument m_xmldoc = (pluginSkinReader == null ? skinXmlDoc : pluginSkinReader.pluginXmlDoc);

            try
            {
                XmlNode skinNode = m_xmldoc.SelectSingleNode("/SKIN");
                if (skinNode == null)
                    return "";

                // Only attributes of the root SKIN element are read. For a missing attribute
                // SelectSingleNode returns null, and reading InnerText then throws, which the
                // catch turns into ''.
                return skinNode.SelectSingleNode("@" + attributename).InnerText;
            }
            catch { }

            return "";
        }

        ///<summary>
        ///Sets an 'SKIN' attribute from skin.xml
        ///</summary>
        public static void SetSkinAttribute(string attributename, string attributevalue, SkinReader pluginSkinReader)
        {
            if (attributename == null || attributename == "")
                return;

            // The document is chosen the same way as in GetSkinAttribute: the main skin for null,
            // otherwise the reader's plugin document.
            System.Xml.XmlDocument m_xmldoc = (pluginSkinReader == null ? skinXmlDoc : pluginSkinReader.pluginXmlDoc);

            try
            {
                XmlNode skinNode = m_xmldoc.SelectSingleNode("/SKIN");
                if (skinNode == null)
                    return;

                // A missing attribute throws and nothing is saved. Only existing attributes can be
                // changed. The document is saved to the file it was read from.
                skinNode.SelectSingleNode("@" + attributename).InnerText = attributevalue;
                // Saving writes back the whole in-memory document, including any other changes
                // made to it. A failure to save is swallowed with the rest.
                m_xmldoc.Save(pluginSkinReader == null ? skinFile.skinFileName : pluginSkinReader.pluginSkinFile.skinFileName);
            }
            catch { }
        }

        /// <summary>
        /// Returns an 'SKIN' attribute from skin.xml
        /// </summary>
        public string GetSkinAttribute(string attributename)
        {
            // Passes this reader, so the plugin's document is read, not the main skin's.
            return GetSkinAttribute(attributename, this);
        }

        ///<summary>
        ///Checks whether or not a $section node exists in Skin.xml
        ///</summary>
        public static bool SectionExists(string sectionid, SkinReader pluginSkinReader)
        {
            if (string.IsNullOrEmpty(sectionid))
                return false;

            // A null reader uses the main skinFile. That file must already be loaded, because this
            // call is not wrapped in a try.
            SkinFile skinFile = (pluginSkinReader == null ? SkinReader.skinFile : pluginSkinReader.pluginSkinFile);

            // Lookup keys are upper-cased ids, so 'MainMenu' and 'MAINMENU' find the same section.
            // Sections are checked before dialogs.
            sectionid = sectionid.ToUpper();

            if (skinFile.Sections.ContainsKey(sectionid)) return true;
            if (skinFile.Dialogs.ContainsKey(sectionid)) return true;

            return false;
        }

        ///<summary>
        ///Gets a parameter from a $section node in skin.xml, but only if same-named parameter in section node does not exist
        ///</summary>
        public static string GetSectionAttribute(string sectionid, string attributename, SkinReader pluginSkinReader)
        {
            if (sectionid == null || sectionid == "" || attributename == null || attributename == "")
                return "";


            SkinFile skinFile = (pluginSkinReader == null ? SkinReader.skinFile : pluginSkinReader.pluginSkinFile);

            SkinSection skinSection;

            sectionid = sectionid.ToUpper();
            // A section wins over a dialog with the same id. The dialog table is tried only when
            // no section matches.
            if (!skinFile.Sections.TryGetValue(sectionid, out skinSection))
            {
                if (!skinFile.Dialogs.TryGetValue(sectionid, out skinSection))
                {
                    return "";
                }
            }

            string attribute;
            // Attribute names are upper-cased too, so 'Icon' and 'ICON' read the same value. A
            // missing section or a missing attribute both give ''.
            attributename = attributename.ToUpper();
            if (skinSection.Attributes.TryGetValue(attributename, out attribute))
            {
                return attribute;
            }

            return "";
        }

        ///<summary>
        ///Gets a parameter from a $section node in skin.xml, but only if same-named parameter in section node does not exist
        ///</summary>
        public string GetSectionAttribute(string sectionid, string attributename)
        {
            return GetSectionAttribute(sectionid, attributename, this);
        }

        ///<summary>
        ///Returns a $control attribute from the /skin/sections section
        ///</summary>
        public static string GetControlAttribute(string sectionid, string controlid, string attributename, SkinReader pluginSkinReader)
        {
            if (sectionid == null || sectionid == "" || controlid == null || controlid == "" || attributename == null || attributename == "")
                return "";

            try
            {
                System.Xml.XmlDocument m_xmldoc = (pluginSkinReader == null ? skinXmlDoc : pluginSkinReader.pluginXmlDoc);

                // Works on the raw XML rather than on SkinFile. It scans SECTIONS/SECTION, or
                // SCREENS/SCREEN when there are no SECTION nodes, and then DIALOGS/DIALOG.
                XmlNodeList sections = m_xmldoc.SelectNodes("/SKIN/SECTIONS/SECTION");

                if (sections.Count == 0)
                {
                    sections = m_xmldoc.SelectNodes("/SKIN/SCREENS/SCREEN");
                    if (sections == null)
                        return "";
                }

                // The first section whose id matches ends the search. Its controls decide the
                // result, and dialogs are not searched even when the control is absent from it.
                foreach (XmlNode nSection in sections)
                {
                    try
                    {
                        // Comparison is case-insensitive, as in GetControls. A section
                        // without an @id throws and only that section is skipped.
                        if (nSection.SelectSingleNode("@id").InnerText.ToUpper() == sectionid.ToUpper())
                        {
                            XmlNodeList nControls = nSection.SelectNodes("CONTROLS/CONTROL");

                            if (nControls != null)
                            {
                                // Controls are tried in document order, and the first match
                                // returns. A control whose @id matches returns at once. Otherwise
                                // only the first present of @action, @cmlaction and @cmlcommand is
                                // compared, so a control whose @action does not match is skipped
                                // without looking at its @cmlaction. For example, controlid 'play'
                                // matches <CONTROL id='btn1' action='PLAY'/> through its action.
                                for (int j = 0; j < nControls.Count; j++)
                                {
                                    if (nControls[j].SelectSingleNode("@id") != null && nControls[j].SelectSingleNode("@id").InnerText.ToUpper() == controlid.ToUpper())
                                    {
                                        // A matched control that lacks the attribute returns ''
                                        // instead of going on to later controls.
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@action") != null)
                                    {
                                        if (nControls[j].SelectSingleNode("@action").InnerText.ToUpper() != controlid.ToUpper())
                                            continue;
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@cmlaction") != null)
                                    {
                                        if (nControls[j].SelectSingleNode("@cmlaction").InnerText.ToUpper() != controlid.ToUpper())
                                            continue;
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@cmlcommand") != null &&
                                            nControls[j].SelectSingleNode("@cmlcommand").InnerText.ToUpper() == controlid.ToUpper())
                                    {
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                }
                            }
                            // Reached when the section matched but none of its controls did.
                            return "";
                        }
                    }
                    catch (Exception e)
                    {
                        CFTools.writeError(e.Message, e.StackTrace);
                    }
                }

                // Dialogs are searched only when no section or screen id matched. The
                // control-matching rules are the same as above.
                sections = m_xmldoc.SelectNodes("/SKIN/DIALOGS/DIALOG");

                if (sections == null)
                    return "";

                foreach (XmlNode nSection in sections)
                {
                    try
                    {
                        if (nSection.SelectSingleNode("@id").InnerText.ToUpper() == sectionid.ToUpper())
                        {
                            XmlNodeList nControls = nSection.SelectNodes("CONTROLS/CONTROL");

                            if (nControls != null)
                            {
                                for (int j = 0; j < nControls.Count; j++)
                                {
                                    if (nControls[j].SelectSingleNode("@id") != null && nControls[j].SelectSingleNode("@id").InnerText.ToUpper() == controlid.ToUpper())
                                    {
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@action") != null)
                                    {
                                        if (nControls[j].SelectSingleNode("@action").InnerText.ToUpper() != controlid.ToUpper())
                                            continue;
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@cmlaction") != null)
                                    {
                                        if (nControls[j].SelectSingleNode("@cmlaction").InnerText.ToUpper() != controlid.ToUpper())
                                            continue;
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                    else if (nControls[j].SelectSingleNode("@cmlcommand") != null && nControls[j].SelectSingleNode("@cmlcommand").InnerText.ToUpper() == controlid.ToUpper())
                                    {
                                        if (nControls[j].SelectSingleNode("@" + attributename) != null)
                                            return nControls[j].SelectSingleNode("@" + attributename).InnerText;
                                        else
                                            return "";
                                    }
                                }
                            }
                            return "";
                        }
                    }
                    catch (Exception e)
                    {
                        CFTools.writeError(e.Message, e.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
            // Reached when neither a section nor a dialog has the id, or after an error has been
            // logged.
            return "";
        }

        ///<summary>
        ///Returns a $control attribute from the /skin/sections section
        ///</summary>
        public string GetControlAttribute(string sectionid, string controlid, string attributename)
        {
            // Passes this reader, so the plugin's document is searched.
            return GetControlAttribute(sectionid, controlid, attributename, this);
        }

        ///<summary>
        ///Checks whether or not a $control node exists in the $section section of skin.xml
        ///</summary>
        public static bool ControlExists(string sectionid, string controlid, SkinReader pluginSkinReader, string controlSection)
        {
            CFTools.writeLog("SKINREADER", "ControlExists", "");
            // useSectionOverride is false here, so the check reads the given controlSection even
            // when controlSectionOverride is set.
            SkinControls.SkinControlInfo[] controls = GetControls(sectionid, controlid, pluginSkinReader, controlSection, false);
            return (controls.Length > 0);
        }

        internal static SkinControls.SkinControlInfo GetControl(string sectionid, string controlid,
                                       SkinReader pluginSkinReader)
        {
            if (sectionid == null || sectionid == "" || controlid == null || controlid == "")
                return null;

            SkinControls.SkinControlInfo[] controls = GetControls(
                                            sectionid, controlid, pluginSkinReader);

            // Takes the first control returned. With a non-empty controlid, GetControls returns at
            // most one control.
            if (controls.Length > 0)
                return controls[0];
            else
                return null;
        }

        internal static SkinControls.SkinControlInfo[] GetControls(
                string sectionid, string controlid, SkinReader pluginSkinReader)
        {
            // Reads the default CONTROLS section. When controlSectionOverride is set, that section
            // is read instead.
            return GetControls(sectionid, controlid, pluginSkinReader, "CONTROLS", true);
        }

        /// <summary>
        /// GetControls under the name CFPlugin.CreateControls.cs uses, each control as a ControlDescription.
        /// </summary>
        internal static ControlDescription[] GetSkinControlType(string sectionid, string controlid,
                                        SkinReader pluginSkinReader, string controlSection, bool useSectionOverride)
        {
            // Each description wraps its control without copying it, so a write through a
            // description changes the SkinControlInfo it came from.
            SkinControls.SkinControlInfo[] controls = GetControls(sectionid, controlid, pluginSkinReader, controlSection, useSectionOverride);
            ControlDescription[] descriptions = new ControlDescription[controls.Length];
            for (int i = 0; i < controls.Length; i++)
                descriptions[i] = new ControlDescription(controls[i]);
            return descriptions;
        }

        /// <summary>
        /// GetControl under the name CFPlugin.CreateControls.cs uses; null when the control is not found.
        /// </summary>
        internal static ControlDescription GetSkinControlDesc(string sectionid, string controlid,
                                       SkinReader pluginSkinReader)
        {
            SkinControls.SkinControlInfo control = GetControl(sectionid, controlid, pluginSkinReader);
            return (control == null ? null : new ControlDescription(control));
        }

        /// <summary>
        /// One parsed control (SkinControls.SkinControlInfo) under the names CFPlugin.CreateControls.cs uses.
        /// Every member reads and writes the control it was made from.
        /// </summary>
        public class ControlDescription
        {
            /// <summary>
            /// The wrapped control. buttondesc wraps the same instance, so buttondesc.action and
            /// displaytext read and write the same Action value.
            /// </summary>
            internal readonly SkinControls.SkinControlInfo info;

            internal ControlDescription(SkinControls.SkinControlInfo info)
            {
                this.info = info;
                buttondesc = new ButtonDescription(info);
            }

            /// <summary>
            /// The control's action; empty when it has none.
            /// </summary>
            public class ButtonDescription
            {
                private readonly SkinControls.SkinControlInfo info;
                internal ButtonDescription(SkinControls.SkinControlInfo info) { this.info = info; }
                public string action { get => info.Action; set => info.Action = value; }
            }

            public readonly ButtonDescription buttondesc;
            public string name { get => info.Id; set => info.Id = value; }
            public CFSkinControlType type { get => info.Type; set => info.Type = value; }
            public string text { get => info.Text; set => info.Text = value; }
            // The CML action handed to the host with the control (CFControlDesc.cmlAction).
            public string displaytext { get => info.Action; set => info.Action = value; }
            public Rectangle xyPosition { get => info.Bounds; set => info.Bounds = value; }
            public Rectangle gaugeBounds { get => info.GaugeBounds; set => info.GaugeBounds = value; }
            public int currentPosition { get => info.CurrentPosition; set => info.CurrentPosition = value; }
            public int minValue { get => info.Min; set => info.Min = value; }
            public int maxValue { get => info.Max; set => info.Max = value; }
            public int needleWidth { get => info.NeedleWidth; set => info.NeedleWidth = value; }
            public int needleRadius { get => info.NeedleRadius; set => info.NeedleRadius = value; }
            public string needleColor { get => info.NeedleColor1; set => info.NeedleColor1 = value; }
            public string shadowColor { get => info.NeedleColor2; set => info.NeedleColor2 = value; }
            public string needleType { get => info.NeedleType; set => info.NeedleType = value; }
            public int arcStart { get => info.ArcStart; set => info.ArcStart = value; }
            public int sweep { get => info.Sweep; set => info.Sweep = value; }
        }

        /// <summary>
        /// One parsed control (SkinControls.SkinControlInfo) under the names CFPlugin.Loaders.cs uses.
        /// Every member reads and writes the control it was made from.
        /// </summary>
        public class Control
        {
            internal readonly SkinControls.SkinControlInfo info;

            internal Control(SkinControls.SkinControlInfo info)
            {
                // The four nested views are created once here and all wrap the same info, so their
                // setters write into this control's data.
                this.info = info;
                icon = new IconInfo(info);
                indicatoricon = new IndicatorIconInfo(info);
                imagesource = new ImageSourceInfo(info);
                gestureareavisibleonly = new GestureAreaInfo(info);
            }

            /// <summary>
            /// The control's icon: controlname is the icon id, sourcepath its alignment, width and
            /// height its x and y offsets.
            /// </summary>
            public class IconInfo
            {
                private readonly SkinControls.SkinControlInfo info;
                internal IconInfo(SkinControls.SkinControlInfo info) { this.info = info; }
                public string controlname { get => info.Icon.Image; set => info.Icon.Image = value; }
                public string sourcepath { get => info.Icon.Align; set => info.Icon.Align = value; }
                public int width { get => info.Icon.XOffset; set => info.Icon.XOffset = value; }
                public int height { get => info.Icon.YOffset; set => info.Icon.YOffset = value; }
            }

            /// <summary>
            /// A position indicator's off and down images.
            /// </summary>
            public class IndicatorIconInfo
            {
                private readonly SkinControls.SkinControlInfo info;
                internal IndicatorIconInfo(SkinControls.SkinControlInfo info) { this.info = info; }
                public string sourcepath { get => info.ButtonImages.OffImage; set => info.ButtonImages.OffImage = value; }
                public string downpath { get => info.ButtonImages.DownImage; set => info.ButtonImages.DownImage = value; }
            }

            /// <summary>
            /// A picture box's image path.
            /// </summary>
            public class ImageSourceInfo
            {
                private readonly SkinControls.SkinControlInfo info;
                internal ImageSourceInfo(SkinControls.SkinControlInfo info) { this.info = info; }
                public string controlname { get => info.Image.Path; set => info.Image.Path = value; }
            }

            /// <summary>
            /// A gesture area's VISIBLEONLY flag.
            /// </summary>
            public class GestureAreaInfo
            {
                private readonly SkinControls.SkinControlInfo info;
                internal GestureAreaInfo(SkinControls.SkinControlInfo info) { this.info = info; }
                public bool controlname { get => info.GestureArea.VisibleOnly; set => info.GestureArea.VisibleOnly = value; }
            }

            public readonly IconInfo icon;
            public readonly IndicatorIconInfo indicatoricon;
            public readonly ImageSourceInfo imagesource;
            public readonly GestureAreaInfo gestureareavisibleonly;
            public string controlname { get => info.Id; set => info.Id = value; }
            public Rectangle controlboundary { get => info.Bounds; set => info.Bounds = value; }
            public string action { get => info.Action; set => info.Action = value; }
            public string cmltext { get => info.CmlText; set => info.CmlText = value; }
            public string content { get => info.Text; set => info.Text = value; }
            // The font class id (the key into skinStates) and the inline font style.
            public string colormain { get => info.FontClass; set => info.FontClass = value; }
            public string colorsecond { get => info.FontStyle; set => info.FontStyle = value; }
            public bool enabled { get => info.Enabled; set => info.Enabled = value; }
            public bool autosize { get => info.AutoSize; set => info.AutoSize = value; }
            public float autosizeminsize { get => info.AutoSizeMin; set => info.AutoSizeMin = value; }
            public bool trimming { get => info.Trimming; set => info.Trimming = value; }
            public string holdaction { get => info.HoldAction; set => info.HoldAction = value; }
            public int holdtime { get => info.HoldTime; set => info.HoldTime = value; }
            public int holdparam { get => info.HoldParam; set => info.HoldParam = value; }
            public int linespacing { get => info.LineSpacing; set => info.LineSpacing = value; }
            public int currentposition { get => info.CurrentPosition; set => info.CurrentPosition = value; }
            public int positioncount { get => info.PositionCount; set => info.PositionCount = value; }
            public string Orientation { get => info.Orientation; set => info.Orientation = value; }
            public string Alignment { get => info.PositionAlignment; set => info.PositionAlignment = value; }
            public string AdvancedListID { get => info.AdvancedListId; set => info.AdvancedListId = value; }
            public bool autoscroll { get => info.Scroll; set => info.Scroll = value; }
            public bool repeat { get => info.SmoothScroll; set => info.SmoothScroll = value; }
            public int repeatdelay { get => info.ScrollDelay; set => info.ScrollDelay = value; }
            /// <summary>
            /// Several names on this class differ from the SkinControlInfo members they reach. The
            /// getter and setter of each property give the mapping, for example imagebounds reaches
            /// Offset and usegesturescreen reaches Background.
            /// </summary>
            public bool usegesturescreen { get => info.Background; set => info.Background = value; }
            public int imagebounds { get => info.Offset; set => info.Offset = value; }
            public Rectangle imagenfo { get => info.IndicatorImageBounds; set => info.IndicatorImageBounds = value; }
        }

        /// <summary>
        /// This evaluates skin.xml and spits out an array of SKIN_CONTROL 
        /// instances for String sectionid. If controlid is Empty/Null then all controls 
        /// in sectionid are returned (useful of enumerating controls in a section). If 
        /// controlid is valid then only the control with that id  is returned. In this 
        /// case either a single SKIN_CONTROL instance is returned or, if controlid is 
        /// not found, an empty array is returned.
        /// 
        /// Another added feature is the ability of controlSection to point to a sub section of the main section.
        /// For example a panel may define a nested CONTROLS section as well as the main one. You can return the controls
        /// in the nested section along with the positional data defined in the main panel control definition.
        /// 
        /// Use sectionid = -1 to autodetect section from the Skin's sectionCounter during user input operations
        /// </summary>
        internal static SkinControls.SkinControlInfo[] GetControls(string sectionid, string controlid,
                                        SkinReader pluginSkinReader, string controlSection, bool useSectionOverride)// . maintain compatibility with PCControl

        {
            // Logs every call along with its section, control and control-section arguments.
            CFTools.writeLog("SKINREADER", "GetControls", "sectionid = " + sectionid + ", controlid = " + controlid + ", controlSection = " + controlSection);

            System.Xml.XmlDocument xmlDoc = (pluginSkinReader == null ? skinXmlDoc : pluginSkinReader.pluginXmlDoc);

            // Parsed attributes come from the chosen SkinFile. Child elements such as LAYOUT,
            // LISTIMAGE, PATH and BUTTON are read later from each control's own XmlNode.
            SkinFile skinFile = (pluginSkinReader == null ? SkinReader.skinFile : pluginSkinReader.pluginSkinFile);

            List<SkinControls.SkinControlInfo> controls = new List<SkinControls.SkinControlInfo>();

            // No loaded file or no section id gives an empty array. Every exit from this method
            // returns an array, never null.
            if (skinFile == null || string.IsNullOrEmpty(sectionid))
                return controls.ToArray();

            sectionid = sectionid.ToUpper();

            // The override replaces controlSection only when the caller opted in.
            if (controlSectionOverride != "")
            {
                if (useSectionOverride) controlSection = controlSectionOverride;
            }

            try
            {
                // A null or empty controlid returns every control in the section. Otherwise the id
                // is trimmed and upper-cased so it can be compared with upper-cased attribute
                // values.
                bool returnAll = string.IsNullOrEmpty(controlid);

                // use this control id to select just one control.
                // Maintains PowerControl functionality
                if (!string.IsNullOrEmpty(controlid))
                    controlid = controlid.Trim().ToUpper();

                // Get the SKIN_SECTION instance that applies to our specified section id 
                SkinSection skinSection;
                // Sections are tried before dialogs, as in the other lookups.
                if (!skinFile.Sections.TryGetValue(sectionid, out skinSection))
                {
                    if (!skinFile.Dialogs.TryGetValue(sectionid, out skinSection))
                    {
                        return controls.ToArray();
                    }
                }

                try
                {
                    List<SkinControl> skinControls = new List<SkinControl>();

                    // And get ALL skin controls definitions that match the defined controls section: "CONTROLS" default or nested: "PANEL"
                    Dictionary<string, SkinControl> controlList = skinSection.GetControlList(controlSection);
                    // An unknown control section, or one without controls, gives an empty array.
                    if (controlList == null || controlList.Count == 0)
                        return controls.ToArray();

                    // if method is called wihtout a sectionId we return values for all controls defined in the passed in sectionId. 
                    // Usefull to enumerate all controls in a passed in section.
                    if (returnAll)
                    {
                        // The controls come in the order controlList.Values enumerates them.
                        skinControls.AddRange(controlList.Values);
                    }
                    else
                    {
                        // limit the list of matching nodes to just the id we a looking for. 
                        // PCControl compatibility: you can use a control's id, action, cmlaction or cmlcommand attributes

                        foreach (SkinControl skinControl in controlList.Values)
                        {
                            // For example, controlid ' Play ' becomes 'PLAY' and matches a control
                            // whose ACTION is 'play' in any case. skinControl.Id is compared
                            // exactly against that upper-cased value, without being upper-cased
                            // here.
                            string attributeValue;

                            // The ACTION, CMLACTION and CMLCOMMAND values are upper-cased like the
                            // controlid, so matching ignores case. The first match ends the
                            // search, so at most one control is returned for a given id.
                            if (
                                    (skinControl.Id == controlid) ||		// if we are looking for the skin control's id attribute
                                    (skinControl.Attributes.TryGetValue("ACTION", out attributeValue) && attributeValue.ToUpper() == controlid) ||			// if we are looking for a CMD's action attribute or a PC Control's action atrribute
                                    (skinControl.Attributes.TryGetValue("CMLACTION", out attributeValue) && attributeValue.ToUpper() == controlid) ||		// .. a PC Command's cmlaction attribute
                                    (skinControl.Attributes.TryGetValue("CMLCOMMAND", out attributeValue) && attributeValue.ToUpper() == controlid)			// .. a PC Control's cmlcommand attribute
                                    )
                            {
                                skinControls.Add(skinControl);
                                break;
                            }
                        }
                    }

                    // for each node create a SKIN_CONTROL instance, parse the controls
                    // attributes and iconImageNode. Add the instance to our array of
                    // SKIN_CONTROL instances

                    List<XmlNode> nodes = new List<XmlNode>(skinControls.Count);
                    foreach (SkinControl control in skinControls)
                    {
                        // nodes and skinControls stay index-aligned: nodes[i] is the XML element
                        // of skinControls[i]. It supplies the child elements that the attribute
                        // table does not hold.
                        nodes.Add(control.Node);
                    }


                    for (int index = 0; index < nodes.Count; index++)
                    {
                        SkinControls.SkinControlInfo controlInfo = new SkinControls.SkinControlInfo();
                        // The entry is added to the result before its type is known. The
                        // 'continue' in the type switch therefore still leaves it in the array,
                        // with only Id set and Type Undefined. A control with no TYPE attribute
                        // stays Undefined but has all its other attributes parsed.
                        controls.Add(controlInfo);

                        controlInfo.Id = skinControls[index].Id;
                        controlInfo.Type = CFSkinControlType.Undefined;

                        string typeName;
                        // TYPE matching ignores case. DYNAMICBUTTON and DYNBUTTON give a Button
                        // marked dynamic, and VIS and VISUALIZATION both give Visualization.
                        if (skinControls[index].Attributes.TryGetValue("TYPE", out typeName))
                        {
                            typeName = typeName.ToUpper();
                            switch (typeName)
                            {
                                case "CAROUSEL": controlInfo.Type = CFSkinControlType.Carousel; break;
                                case "DYNAMICBUTTON":
                                case "DYNBUTTON":
                                    controlInfo.Type = CFSkinControlType.Button;
                                    controlInfo.ButtonImages.Dynamic = true;
                                    break;
                                case "BUTTON": controlInfo.Type = CFSkinControlType.Button; break;
                                case "LABEL": controlInfo.Type = CFSkinControlType.Label; break;
                                case "PICTUREBOX": controlInfo.Type = CFSkinControlType.PictureBox; break;
                                case "PICTUREBOX2": controlInfo.Type = CFSkinControlType.PictureBox2; break;
                                case "POSITIONINDICATOR": controlInfo.Type = CFSkinControlType.PositionIndicator; break;
                                case "ADVANCEDLISTINDEXER": controlInfo.Type = CFSkinControlType.AdvancedListIndexer; break;
                                case "SLIDER": controlInfo.Type = CFSkinControlType.Slider; break;
                                case "LISTVIEW": controlInfo.Type = CFSkinControlType.ListView; break;
                                case "ADVANCEDLIST": controlInfo.Type = CFSkinControlType.AdvancedList; break;
                                case "PANEL": controlInfo.Type = CFSkinControlType.Panel; break;
                                case "VIS":
                                case "VISUALIZATION": controlInfo.Type = CFSkinControlType.Visualization; break;
                                case "GAUGE": controlInfo.Type = CFSkinControlType.Gauge; break;
                                case "GESTUREAREA": controlInfo.Type = CFSkinControlType.GestureArea; break;
                                default: continue;
                            }
                        }

                        string value;

                        // Each optional attribute below is read only when present. A value that
                        // fails to parse is ignored and the SkinControlInfo default is kept,
                        // except AUTOLOAD, which becomes true, and TABINDEX, which becomes 0.
                        if (skinControls[index].Attributes.TryGetValue("FORCEMOUSEUP", out value))
                        {
                            try
                            {
                                controlInfo.ForceMouseUp = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("AUTOLOAD", out value))
                        {
                            try
                            {
                                controlInfo.AutoLoad = Boolean.Parse(value);
                            }
                            catch
                            {
                                controlInfo.AutoLoad = true;
                            }
                        }

                        if (skinControls[index].Attributes.TryGetValue("BOUNDS", out value))
                        {
                            // BOUNDS goes through ParseBounds, so a short or partly bad value
                            // still gives a rectangle, with 0,0,10,10 defaults for the bad fields.
                            controlInfo.Bounds = ParseBounds(value);
                        }

                        if (skinControls[index].Attributes.TryGetValue("OFFSET", out value))
                        {
                            try
                            {
                                controlInfo.Offset = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("ENABLED", out value))
                        {
                            try
                            {
                                controlInfo.Enabled = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("AUTOSIZE", out value))
                        {
                            try
                            {
                                controlInfo.AutoSize = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("AUTOSIZEMIN", out value))
                        {
                            try
                            {
                                // AUTOSIZEMIN and ICONSIZERATIO parse with the invariant culture,
                                // so '12.5' reads the same under any system locale. The integer
                                // fields use int.Parse with the current culture.
                                controlInfo.AutoSizeMin = float.Parse(value, CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("TRIMMING", out value))
                        {
                            try
                            {
                                controlInfo.Trimming = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("SLIDERENABLED", out value))
                        {
                            try
                            {
                                controlInfo.SliderEnabled = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("ORIENTATION", out value))
                        {
                            try
                            {
                                controlInfo.Orientation = value;
                            }
                            catch { }
                        }

                        // The long attribute name wins over its short form: when OFFIMAGE is
                        // present, the || skips the OFF lookup. DOWN and DISABLED follow the same
                        // rule.
                        if (skinControls[index].Attributes.TryGetValue("OFFIMAGE", out value) || skinControls[index].Attributes.TryGetValue("OFF", out value))
                        {
                            controlInfo.ButtonImages.OffImage = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("DOWNIMAGE", out value) || skinControls[index].Attributes.TryGetValue("DOWN", out value))
                        {
                            controlInfo.ButtonImages.DownImage = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("DISABLEDIMAGE", out value) || skinControls[index].Attributes.TryGetValue("DISABLED", out value))
                        {
                            controlInfo.ButtonImages.DisabledImage = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("ICONIMAGE", out value))
                        {
                            // The value comes from the parsed attribute table, so any case of the
                            // attribute name works, and is trimmed.
                            controlInfo.Icon.Image = value.Trim();
                        }

                        if (skinControls[index].Attributes.TryGetValue("ICONALIGN", out value))
                        {
                            controlInfo.Icon.Align = value.Trim();
                        }

                        if (skinControls[index].Attributes.TryGetValue("ICONXOFFSET", out value))
                        {
                            try
                            {
                                controlInfo.Icon.XOffset = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("ICONYOFFSET", out value))
                        {
                            try
                            {
                                controlInfo.Icon.YOffset = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("ICONSIZERATIO", out value))
                        {
                            try
                            {
                                controlInfo.Icon.SizeRatio = double.Parse(value, CultureInfo.InvariantCulture);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("FONTCLASS", out value))
                        {
                            controlInfo.FontClass = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("FONTSTYLE", out value))
                        {
                            controlInfo.FontStyle = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("TEXT", out value))
                        {
                            controlInfo.Text = value;
                        }


                        // ACTION, CMLACTION and CMLCOMMAND fill the same Action field, and the
                        // first present in that order wins. ACTION='x' together with CMLACTION='y'
                        // gives Action 'x'.
                        if (skinControls[index].Attributes.TryGetValue("ACTION", out value) || skinControls[index].Attributes.TryGetValue("CMLACTION", out value) || skinControls[index].Attributes.TryGetValue("CMLCOMMAND", out value))
                        {
                            controlInfo.Action = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("CMLTEXT", out value))
                        {
                            controlInfo.CmlText = value;
                        }

                        // CMLDATA is read after CMLTEXT and overwrites it when both are present.
                        if (skinControls[index].Attributes.TryGetValue("CMLDATA", out value))
                        {
                            controlInfo.CmlText = value;
                        }

                        // The hold-action names are read in sequence, and each present one
                        // overwrites the last. The last present of HOLDACTION, HOLDCMLACTION,
                        // HOLDCMLCOMMAND and CMLHOLDCOMMAND wins, which is the reverse of the
                        // ACTION rule above.
                        if (skinControls[index].Attributes.TryGetValue("HOLDACTION", out value))
                        {
                            controlInfo.HoldAction = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("HOLDCMLACTION", out value))
                        {
                            controlInfo.HoldAction = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("HOLDCMLCOMMAND", out value))
                        {
                            controlInfo.HoldAction = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("CMLHOLDCOMMAND", out value))
                        {
                            controlInfo.HoldAction = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("HOLDTIME", out value))
                        {
                            try
                            {
                                controlInfo.HoldTime = int.Parse(value);
                            }
                            catch { }
                        }

                        // CMLHOLDTIME is read second, so it overrides a parsed HOLDTIME. A
                        // CMLHOLDTIME that fails to parse leaves the HOLDTIME value. HOLDPARAM and
                        // CMLHOLDPARAM follow the same rule.
                        if (skinControls[index].Attributes.TryGetValue("CMLHOLDTIME", out value))
                        {
                            try
                            {
                                controlInfo.HoldTime = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("HOLDPARAM", out value))
                        {
                            try
                            {
                                controlInfo.HoldParam = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("CMLHOLDPARAM", out value))
                        {
                            try
                            {
                                controlInfo.HoldParam = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("TABINDEX", out value))
                        {
                            try
                            {
                                controlInfo.TabIndex = int.Parse(value);
                            }
                            catch
                            {
                                controlInfo.TabIndex = 0;
                            }
                        }

                        if (skinControls[index].Attributes.TryGetValue("MIN", out value))
                        {
                            try
                            {
                                controlInfo.Min = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("MAX", out value))
                        {
                            try
                            {
                                controlInfo.Max = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("IMAGE", out value))
                        {
                            controlInfo.Image.Path = value;
                        }

                        // Set false for every control that gets this far, whatever its attributes
                        // say.
                        controlInfo.Image.IsIcon = false;		// depreciated but used all over the place in Skins

                        if (skinControls[index].Attributes.TryGetValue("DOWNSTATE", out value))
                        {
                            try
                            {
                                controlInfo.DownState = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        // TEXTENABLE is preferred over ENABLETEXT when both exist.
                        if (skinControls[index].Attributes.TryGetValue("TEXTENABLE", out value) || skinControls[index].Attributes.TryGetValue("ENABLETEXT", out value))
                        {
                            try
                            {
                                controlInfo.TextEnabled = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("FULLBOUNDS", out value))
                        {
                            controlInfo.FullBounds = ParseBounds(value);
                        }

                        if (skinControls[index].Attributes.TryGetValue("SECBOUNDS", out value))
                        {
                            controlInfo.SecondaryBounds = ParseBounds(value);
                        }

                        if (skinControls[index].Attributes.TryGetValue("TOGGLEGROUP", out value))
                        {
                            controlInfo.ToggleGroup = value;
                        }

                        if (skinControls[index].Attributes.TryGetValue("BACKGROUND", out value))
                        {
                            try
                            {
                                controlInfo.Background = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("SCROLL", out value))
                        {
                            try
                            {
                                controlInfo.Scroll = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("SMOOTHSCROLL", out value))
                        {
                            try
                            {
                                controlInfo.SmoothScroll = Boolean.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("SCROLLDELAY", out value))
                        {
                            try
                            {
                                controlInfo.ScrollDelay = int.Parse(value);
                            }
                            catch { }
                        }

                        // Smooth scrolling implies scrolling: SMOOTHSCROLL='true' sets Scroll true
                        // even when SCROLL='false'.
                        if (controlInfo.SmoothScroll) controlInfo.Scroll = true;

                        if (skinControls[index].Attributes.TryGetValue("CURRENTPOSITION", out value))
                        {
                            try
                            {
                                controlInfo.CurrentPosition = int.Parse(value);
                            }
                            catch { }
                        }

                        if (skinControls[index].Attributes.TryGetValue("LINESPACING", out value))
                        {
                            try
                            {
                                controlInfo.LineSpacing = int.Parse(value);
                            }
                            catch { }
                        }

                        // Gesture Area parameters
                        if (controlInfo.Type == CFSkinControlType.GestureArea)
                        {
                            if (skinControls[index].Attributes.TryGetValue("VISIBLEONLY", out value))
                            {
                                try
                                {
                                    controlInfo.GestureArea.VisibleOnly = Boolean.Parse(value);
                                }
                                catch { }
                            }
                        }

                        //slider parameters
                        if (controlInfo.Type == CFSkinControlType.Slider)
                        {
                            // Slider attributes are stored as the strings given. They are read
                            // only for Slider controls, so the same attributes on other types are
                            // ignored.
                            if (skinControls[index].Attributes.TryGetValue("SLIDERALIGNMENT", out value))
                            {
                                controlInfo.SliderAlignment = value;
                            }

                            if (skinControls[index].Attributes.TryGetValue("SLIDERBACKGROUND", out value))
                            {
                                controlInfo.SliderBackground = value;
                            }

                            if (skinControls[index].Attributes.TryGetValue("SLIDERFOREGROUND", out value))
                            {
                                controlInfo.SliderForeground = value;
                            }

                            if (skinControls[index].Attributes.TryGetValue("SLIDEROFF", out value))
                            {
                                controlInfo.SliderOff = value;
                            }

                            if (skinControls[index].Attributes.TryGetValue("SLIDERDOWN", out value))
                            {
                                controlInfo.SliderDown = value;
                            }
                        }


                        //advancedlistindexer parameters
                        if (controlInfo.Type == CFSkinControlType.AdvancedListIndexer)
                        {
                            if (skinControls[index].Attributes.TryGetValue("ADVANCEDLISTID", out value))
                            {
                                try
                                {
                                    controlInfo.AdvancedListId = value;
                                }
                                catch { }
                            }
                        }

                        //positionindicator parameters
                        if (controlInfo.Type == CFSkinControlType.PositionIndicator)
                        {
                            // POSITIONCOUNT is parsed as an integer, and alignment and image
                            // bounds are stored as given. PositionIndicator and Gauge both read
                            // INDICATORIMAGEBOUNDS into the same IndicatorImageBounds field.
                            if (skinControls[index].Attributes.TryGetValue("POSITIONCOUNT", out value))
                            {
                                try { controlInfo.PositionCount = int.Parse(value); }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("POSITIONALIGNMENT", out value))
                            {
                                try
                                {
                                    controlInfo.PositionAlignment = value;
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("INDICATORIMAGEBOUNDS", out value))
                            {
                                try
                                {
                                    controlInfo.IndicatorImageBounds = ParseBounds(value);
                                }
                                catch { }
                            }
                        }

                        //Gauge parameters
                        if (controlInfo.Type == CFSkinControlType.Gauge)
                        {
                            // Gauge attributes are read only when TYPE is GAUGE. Numeric values
                            // keep their defaults when they fail to parse, and the needle colours
                            // and needle type are kept as strings.
                            if (skinControls[index].Attributes.TryGetValue("GAUGEBOUNDS", out value))
                            {
                                try
                                {
                                    controlInfo.GaugeBounds = ParseBounds(value);
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("NEEDLEWIDTH", out value))
                            {
                                try
                                {
                                    controlInfo.NeedleWidth = int.Parse(value);
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("NEEDLERADIUS", out value))
                            {
                                try
                                {
                                    controlInfo.NeedleRadius = int.Parse(value);
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("NEEDLECOLOR1", out value))
                            {
                                controlInfo.NeedleColor1 = value;
                            }

                            if (skinControls[index].Attributes.TryGetValue("NEEDLECOLOR2", out value))
                            {
                                try
                                {
                                    controlInfo.NeedleColor2 = value;
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("NEEDLETYPE", out value))
                            {
                                try
                                {
                                    controlInfo.NeedleType = value;
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("ARCSTART", out value))
                            {
                                try
                                {
                                    controlInfo.ArcStart = int.Parse(value);
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("SWEEP", out value))
                            {
                                try
                                {
                                    controlInfo.Sweep = int.Parse(value);
                                }
                                catch { }
                            }

                            if (skinControls[index].Attributes.TryGetValue("INDICATORIMAGEBOUNDS", out value))
                            {
                                try
                                {
                                    controlInfo.IndicatorImageBounds = ParseBounds(value);
                                }
                                catch { }
                            }
                        }

                        //advancedlist parameters
                        if (controlInfo.Type == CFSkinControlType.AdvancedList)
                        {
                            // Wraps the inner XML of the control's LAYOUT child in a new LAYOUT
                            // root, giving each list its own document. Without a LAYOUT child the
                            // InnerXml access throws. The catch below then logs it and the method
                            // returns the controls built so far, including this one, only partly
                            // filled.
                            controlInfo.AdvancedList.Layout = new XmlDocument();

                            controlInfo.AdvancedList.Layout.LoadXml("<LAYOUT>"
                                                 + Environment.NewLine
                                                 + nodes[index].SelectSingleNode("LAYOUT").InnerXml
                                                 + Environment.NewLine + "</LAYOUT>");

                            // Unlike the other attributes, xsdfile and xmlfile are read straight
                            // from the XML node, case-sensitively, and trimmed.
                            if (nodes[index].SelectSingleNode("@xsdfile") != null)
                            {
                                controlInfo.AdvancedList.XsdFile =
                                        nodes[index].SelectSingleNode("@xsdfile").InnerText.Trim();
                            }

                            if (nodes[index].SelectSingleNode("@xmlfile") != null)
                            {
                                controlInfo.AdvancedList.XmlFile =
                                        nodes[index].SelectSingleNode("@xmlfile").InnerText.Trim();
                            }
                        }

                        //listview parameters
                        if (controlInfo.Type == CFSkinControlType.ListView)
                        {
                            if (skinControls[index].Attributes.TryGetValue("HLCOLOR", out value))
                            {
                                controlInfo.ListView.HighlightColor = value;
                            }
                            if (skinControls[index].Attributes.TryGetValue("SELFONTCOLOR", out value))
                            {
                                controlInfo.ListView.SelectedFontColor = value;
                            }
                            if (skinControls[index].Attributes.TryGetValue("ARTFONTCLASS", out value))
                            {
                                controlInfo.ListView.ArtFontClass = value;
                            }
                            if (skinControls[index].Attributes.TryGetValue("ARTFONTSTYLE", out value))
                            {
                                controlInfo.ListView.ArtFontStyle = value;
                            }
                            if (skinControls[index].Attributes.TryGetValue("ROWHEIGHT", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.RowHeight = int.Parse(value);
                                }
                                catch { }
                            }
                            if (skinControls[index].Attributes.TryGetValue("ARTWIDTH", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.ArtWidth = int.Parse(value);
                                }
                                catch { }
                            }
                            if (skinControls[index].Attributes.TryGetValue("ARTHEIGHT", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.ArtHeight = int.Parse(value);
                                }
                                catch { }
                            }
                            if (skinControls[index].Attributes.TryGetValue("ARTSPACER", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.ArtSpacer = int.Parse(value);
                                }
                                catch { }
                            }
                            // One ListImage per LISTIMAGE child, in document order. The path comes
                            // from the first present of @image, @path, @imagepath and @iconimage,
                            // and only @iconimage sets IsIcon. A child with none of these still
                            // gets a ListImage with default values.
                            XmlNodeList nButtons = nodes[index].SelectNodes("LISTIMAGE");

                            if (nButtons != null)
                            {
                                controlInfo.ListView.Images = new SkinControls.SkinControlInfo.ListImage[nButtons.Count];
                                for (int m = 0; m < nButtons.Count; m++)
                                {
                                    controlInfo.ListView.Images[m] = new SkinControls.SkinControlInfo.ListImage();

                                    if (nButtons[m].SelectSingleNode("@image") != null)
                                    {
                                        controlInfo.ListView.Images[m].IsIcon = false;
                                        controlInfo.ListView.Images[m].Path = nButtons[m].SelectSingleNode("@image").InnerText.Trim();
                                    }
                                    else if (nButtons[m].SelectSingleNode("@path") != null)
                                    {
                                        controlInfo.ListView.Images[m].IsIcon = false;
                                        controlInfo.ListView.Images[m].Path = nButtons[m].SelectSingleNode("@path").InnerText.Trim();
                                    }
                                    else if (nButtons[m].SelectSingleNode("@imagepath") != null)
                                    {
                                        controlInfo.ListView.Images[m].IsIcon = false;
                                        controlInfo.ListView.Images[m].Path = nButtons[m].SelectSingleNode("@imagepath").InnerText.Trim();
                                    }
                                    else if (nButtons[m].SelectSingleNode("@iconimage") != null)
                                    {
                                        controlInfo.ListView.Images[m].IsIcon = true;
                                        controlInfo.ListView.Images[m].Path = nButtons[m].SelectSingleNode("@iconimage").InnerText.Trim();
                                    }
                                }
                            }
                        }

                        //carousel parameters
                        if (controlInfo.Type == CFSkinControlType.Carousel)
                        {
                            // Carousels reuse the ListView storage: ICONWIDTH and ICONHEIGHT go to
                            // ArtWidth and ArtHeight, and the BUTTON children fill
                            // ListView.Images.
                            if (skinControls[index].Attributes.TryGetValue("ICONWIDTH", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.ArtWidth = int.Parse(value);
                                }
                                catch { }
                            }
                            if (skinControls[index].Attributes.TryGetValue("ICONHEIGHT", out value))
                            {
                                try
                                {
                                    controlInfo.ListView.ArtHeight = int.Parse(value);
                                }
                                catch { }
                            }

                            // The PATH child's @data, trimmed, becomes CarouselPath.Data. Without
                            // a PATH child it stays unset.
                            XmlNode nPath = nodes[index].SelectSingleNode("PATH");
                            if (nPath != null)
                            {
                                if (nPath.SelectSingleNode("@data") != null)
                                {
                                    try
                                    {
                                        controlInfo.CarouselPath.Data = nPath.SelectSingleNode("@data").InnerText.Trim();
                                    }
                                    catch { }
                                }
                            }

                            XmlNodeList nButtons = nodes[index].SelectNodes("BUTTON");

                            if (nButtons != null)
                            {
                                controlInfo.ListView.Images = new SkinControls.SkinControlInfo.ListImage[nButtons.Count];

                                for (int q = 0; q < nButtons.Count; q++)
                                {
                                    controlInfo.ListView.Images[q] = new SkinControls.SkinControlInfo.ListImage();

                                    if (nButtons[q].SelectSingleNode("@image") != null)
                                    {
                                        controlInfo.ListView.Images[q].IsIcon = false;
                                        controlInfo.ListView.Images[q].Path = nButtons[q].SelectSingleNode("@image").InnerText.Trim();
                                    }
                                    else if (nButtons[q].SelectSingleNode("@path") != null)
                                    {
                                        controlInfo.ListView.Images[q].IsIcon = false;
                                        controlInfo.ListView.Images[q].Path = nButtons[q].SelectSingleNode("@path").InnerText.Trim();
                                    }
                                    else if (nButtons[q].SelectSingleNode("@imagepath") != null)
                                    {
                                        controlInfo.ListView.Images[q].IsIcon = false;
                                        controlInfo.ListView.Images[q].Path = nButtons[q].SelectSingleNode("@imagepath").InnerText.Trim();
                                    }
                                    else if (nButtons[q].SelectSingleNode("@iconimage") != null)
                                    {
                                        controlInfo.ListView.Images[q].IsIcon = true;
                                        controlInfo.ListView.Images[q].Path = nButtons[q].SelectSingleNode("@iconimage").InnerText.Trim();
                                    }

                                    // Actions are assigned in the order cmlcommand, cmlaction,
                                    // action, each overwriting the last, so @action wins when
                                    // several are present.
                                    if (nButtons[q].SelectSingleNode("@cmlcommand") != null)
                                    {
                                        controlInfo.ListView.Images[q].Action = nButtons[q].SelectSingleNode("@cmlcommand").InnerText.Trim();
                                    }

                                    if (nButtons[q].SelectSingleNode("@cmlaction") != null)
                                    {
                                        controlInfo.ListView.Images[q].Action = nButtons[q].SelectSingleNode("@cmlaction").InnerText.Trim();
                                    }

                                    if (nButtons[q].SelectSingleNode("@action") != null)
                                    {
                                        controlInfo.ListView.Images[q].Action = nButtons[q].SelectSingleNode("@action").InnerText.Trim();
                                    }
                                }
                            }
                        }
                    }

                    // Normal exit: every collected control, in the order collected.
                    return controls.ToArray();

                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            // After an error this returns whatever was collected before it, which may be empty.
            return controls.ToArray();
        }

        /// <summary>
        /// Returns full icon path based on sectionid and imageid
        /// </summary>
        public static string GetSkinIconPath(string sectionid, string imageid, SkinReader pluginSkinReader)
        {


            try
            {
                // First decides whether imageid is already a file reference. It is when it
                // contains '.png' or '.gif' anywhere, in any case, or names an existing file under
                // the plugin's skin folder or else the main skin's folder, with '/' turned into
                // the platform separator. Such an id is returned unchanged.
                bool isLiteralPath = false;
                if (imageid == null)
                    isLiteralPath = false;
                else if (imageid.ToLower().IndexOf(".png") != -1 || imageid.ToLower().IndexOf(".gif") != -1)
                    isLiteralPath = true;
                else if (pluginSkinReader != null && File.Exists(Path.Combine(pluginSkinReader.skinPath, imageid.Replace('/', Path.DirectorySeparatorChar))))
                {
                    isLiteralPath = true;
                }
                else
                {
                    if (File.Exists(CFTools.CombinePath(CFTools.StartupPath, "Skins", currentSkin, imageid.Replace('/', Path.DirectorySeparatorChar))))
                        isLiteralPath = true;
                }

                if (isLiteralPath) return imageid;

                // With neither id there is nothing to resolve.
                if ((imageid == null || imageid == "") && (sectionid == null || sectionid == ""))
                    return "";

                // A null reader uses the main skinFile. An unloaded file throws into the catch,
                // which gives ''.
                SkinFile skinFile = (pluginSkinReader == null ? SkinReader.skinFile : pluginSkinReader.pluginSkinFile);

                if (sectionid != null && sectionid != "")
                {
                    sectionid = sectionid.ToUpper();

                    SkinSection skinSection;
                    if (!skinFile.Sections.TryGetValue(sectionid, out skinSection))
                    {
                        if (!skinFile.Dialogs.TryGetValue(sectionid, out skinSection))
                        {
                            return "";
                        }
                    }

                    string imageKey = null;
                    // The section attribute named by imageid gives the key; with no imageid the
                    // section's own ICON attribute does. The resolved key is looked up first among
                    // icons, then among button images.
                    if (string.IsNullOrEmpty(imageid))
                    {
                        skinSection.Attributes.TryGetValue("ICON", out imageKey);
                    }
                    else
                    {
                        skinSection.Attributes.TryGetValue(imageid.ToUpper(), out imageKey);
                    }

                    // For example, sectionid 'main' with imageid 'homeicon' reads MAIN's HOMEICON
                    // attribute. If that attribute is 'btnHome', the key BTNHOME is looked up in
                    // Icons, then in ButtonImages, and the first hit's Path is returned.
                    if (!string.IsNullOrEmpty(imageKey))
                    {
                        imageKey = imageKey.ToUpper();

                        SkinIcon icon;
                        if (skinFile.Icons.TryGetValue(imageKey, out icon))
                        {
                            return icon.Path;
                        }
                        else
                        {
                            SkinButtonImage buttonImage;
                            if (skinFile.ButtonImages.TryGetValue(imageKey, out buttonImage))
                            {
                                return buttonImage.Path;
                            }
                        }
                    }

                }
                else if (imageid != null && imageid != "")
                {
                    // Without a section the id itself is the key. It is upper-cased and tried in
                    // Icons, then in ButtonImages.
                    imageid = imageid.ToUpper();

                    SkinIcon icon;
                    if (skinFile.Icons.TryGetValue(imageid, out icon))
                    {
                        return icon.Path;
                    }
                    else
                    {
                        SkinButtonImage buttonImage;
                        if (skinFile.ButtonImages.TryGetValue(imageid, out buttonImage))
                        {
                            return buttonImage.Path;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            // No match at any step gives an empty string.
            return "";
        }

        ///<summary>
        ///Release allocated memory for this icon
        ///</summary>
        public static void ReleaseIcon(string icon)
        {
            CFTools.writeLog("SKINREADER", "ReleaseIcon", "icon = " + icon);
            // Cache keys are upper-cased ids, so any case of the name releases the same entry, and
            // an id that is not cached is ignored. The image is disposed before it is removed, so
            // anything still holding it should not draw it afterwards.
            if (iconCache != null && iconCache.ContainsKey(icon.ToUpper()))
            {
                CFTools.writeLog("SKINREADER", "ReleaseIcon", "removing");
                iconCache[icon.ToUpper()].Dispose();
                iconCache.Remove(icon.ToUpper());
            }
        }

        /// <summary>
        /// Returns full image path based on sectionid and imageid
        /// </summary>
        public static string GetSkinImagePath(string sectionid, string imageid, SkinReader pluginSkinReader)
        {
            try
            {
                // Unlike GetSkinIconPath, both ids are required here.
                if (sectionid == null || sectionid == "" || imageid == null || imageid == "")
                    return "";

                bool isLiteralPath = false;
                // An id containing .png, .jpg, .bmp or .gif, in any case, or naming an existing
                // file under the plugin or main skin folder, is already a path and is returned as
                // given.
                if (imageid.ToLower().IndexOf(".png") != -1 ||
                    imageid.ToLower().IndexOf(".jpg") != -1 ||
                    imageid.ToLower().IndexOf(".bmp") != -1 ||
                    imageid.ToLower().IndexOf(".gif") != -1)
                    isLiteralPath = true;
                else if (pluginSkinReader != null && File.Exists(Path.Combine(pluginSkinReader.skinPath, imageid.Replace('/', Path.DirectorySeparatorChar))))
                {
                    isLiteralPath = true;
                }
                else
                {
                    if (File.Exists(CFTools.CombinePath(CFTools.StartupPath, "Skins", currentSkin, imageid.Replace('/', Path.DirectorySeparatorChar))))
                        isLiteralPath = true;
                }

                if (isLiteralPath) return imageid;

                SkinFile skinFile = (pluginSkinReader == null ? SkinReader.skinFile : pluginSkinReader.pluginSkinFile);

                SkinSection skinSection = null;

                sectionid = sectionid.ToUpper();

                if (!skinFile.Sections.TryGetValue(sectionid, out skinSection))
                {
                    if (!skinFile.Dialogs.TryGetValue(sectionid, out skinSection))
                    {
                        return "";
                    }
                }

                string imageKey = null;

                imageid = imageid.ToUpper();
                // The section attribute named by imageid gives an image key, which is upper-cased
                // and looked up in Images only. For example, section PLAYER with
                // BACKGROUNDIMG='playerBg' resolves imageid 'backgroundimg' through
                // Images['PLAYERBG'].
                if (skinSection.Attributes.TryGetValue(imageid, out imageKey) && !string.IsNullOrEmpty(imageKey))
                {
                    SkinImage image;
                    if (skinFile.Images.TryGetValue(imageKey.ToUpper(), out image))
                    {
                        return image.Path;
                    }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return "";
        }

        ///<summary>
        ///Checks whether a given dialog exists
        ///</summary>
        internal static bool DialogExists(string dialogid, SkinReader pluginSkinReader)
        {
            if (string.IsNullOrEmpty(dialogid))
                return false;

            // A null reader uses the main skinFile. An unloaded file throws into the catch, which
            // gives false.
            SkinFile file = (pluginSkinReader == null ? skinFile : pluginSkinReader.pluginSkinFile);

            try
            {
                // Dialog ids are compared in upper case, like the other lookups.
                return file.Dialogs.ContainsKey(dialogid.ToUpper());
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Parses our Effects xml nodes
        /// </summary>
        public static void LoadEffects(XmlDocument xmldoc)
        {
            try
            {
                // SKIN@effectprofile is read from the main skin's document, because the reader
                // argument is null. It selects the EFFECTS element with that @id, and the value is
                // also kept on CFTools.
                CFTools.effectprofile = GetSkinAttribute("effectprofile", null);

                //try to select the xml node associated with the effect profile - if we can't find one, show no effects
                XmlNode nEffectEffects = xmldoc.SelectSingleNode("/SKIN/EFFECTS[@id='" + CFTools.effectprofile + "']");

                // Without a matching profile element, no effects are added and the four scroll
                // settings keep their current values.
                if (nEffectEffects != null)
                {
                    try
                    {
                        // Each setting is read from the profile's ADVANCEDLIST child. A missing
                        // node or a value that fails to parse resets it to its default. The float
                        // values parse with the invariant culture, so '0.8' means 0.8 under any
                        // locale.
                        minscrolldistance = int.Parse(nEffectEffects.SelectSingleNode("ADVANCEDLIST/MINSCROLLDISTANCE").InnerText);
                    }
                    catch
                    {
                        minscrolldistance = 8;
                    }

                    try
                    {
                        decellerationfactor = float.Parse(nEffectEffects.SelectSingleNode("ADVANCEDLIST/DECELLERATIONFACTOR").InnerText, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        decellerationfactor = 1f;
                    }
                    try
                    {
                        holdtimefactor = float.Parse(nEffectEffects.SelectSingleNode("ADVANCEDLIST/HOLDTIMEFACTOR").InnerText, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        holdtimefactor = 1f;
                    }
                    try
                    {
                        distancefactor = float.Parse(nEffectEffects.SelectSingleNode("ADVANCEDLIST/DISTANCEFACTOR").InnerText, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        distancefactor = 1f;
                    }

                    XmlNodeList nEffects = nEffectEffects.SelectNodes("EFFECT");
                    foreach (XmlNode nEffect in nEffects)
                    {
                        try
                        {

                            // Effects without @id are skipped, and an id already in effectsHash
                            // keeps its existing entry.
                            if (nEffect.SelectSingleNode("@id") == null)
                                continue;

                            if (effectsHash.ContainsKey(nEffect.SelectSingleNode("@id").InnerText))
                                continue;

                            Effect effect = new Effect();
                            effect.Id = nEffect.SelectSingleNode("@id").InnerText;
                            // @assembly and @parameters must be present: a missing one throws, and
                            // the catch skips only this effect. A missing @bounds does the same,
                            // because its InnerText is read before the empty check.
                            effect.Assembly = nEffect.SelectSingleNode("@assembly").InnerText;
                            effect.Parameters = nEffect.SelectSingleNode("@parameters").InnerText;
                            if (nEffect.SelectSingleNode("@bounds").InnerText != null && nEffect.SelectSingleNode("@bounds").InnerText != "")
                            {
                                // Bounds are skin pixels 'x;y;w;h', scaled to the first screen and
                                // offset by the screen origin. With both ratios at 1.5 and origin
                                // 0,0, '10;20;100;50' gives 15,30,150,75, and the int casts
                                // truncate fractions. Only ';' separates the fields here, unlike
                                // ParseBounds.
                                string[] ary = nEffect.SelectSingleNode("@bounds").InnerText.Split(';');
                                effect.Bounds = new System.Drawing.Rectangle((int)(int.Parse(ary[0]) * widthRatios[0]) + screenX, (int)(int.Parse(ary[1]) * heightRatios[0]) + screenY, (int)(int.Parse(ary[2]) * widthRatios[0]), (int)(int.Parse(ary[3]) * heightRatios[0]));
                            }
                            else
                            {
                                effect.Bounds = new System.Drawing.Rectangle(0, 0, 0, 0);
                            }


                            effectsHash.Add(effect.Id, effect);


                        }
                        catch (Exception e)
                        {
                            CFTools.writeError(e.Message, e.StackTrace);
                        }
                    }

                    // Logs the number of EFFECT nodes in the profile, not the number actually
                    // added.
                    CFTools.writeLog("SKINREADER", "Load", "Effect Count = " + nEffects.Count.ToString());
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }
        private static void LoadSectionTransitions(XmlDocument xmldoc)
        // Extract a hashtable of our section specific entrance transitions.
        // h_Section = SectionId , Transition ID
        // eg mainmenu, clockslide
        {
            // Sections, or screens when there are no sections, are read before dialogs. A dialog
            // that shares an id with a section is therefore skipped.
            XmlNodeList sections = xmldoc.SelectNodes("/SKIN/SECTIONS/SECTION");

            // SelectNodes returns an empty list rather than null when nothing matches, so the
            // SCREENS fallback here and in GetControlAttribute is taken when that list is empty.
            if (sections.Count == 0)
            {
                sections = xmldoc.SelectNodes("/SKIN/SCREENS/SCREEN");
                if (sections == null)
                    return;
            }

            foreach (XmlNode nSection in sections)
            {
                try
                {
                    // An entry needs both @id and @effect. An id already present keeps its first
                    // transition, and keys keep the case used in the XML.
                    if (nSection.SelectSingleNode("@id") == null || nSection.SelectSingleNode("@effect") == null)
                        continue;

                    if (sectionTransitions.ContainsKey(nSection.SelectSingleNode("@id").InnerText))
                        continue;

                    sectionTransitions.Add(nSection.SelectSingleNode("@id").InnerText, nSection.SelectSingleNode("@effect").InnerText);

                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            // The logged counts are node counts, not the number of entries added.
            CFTools.writeLog("SKINREADER", "Load", "Transitions Count = " + sections.Count.ToString());

            XmlNodeList dialogs = xmldoc.SelectNodes("/SKIN/DIALOGS/DIALOG");

            foreach (XmlNode nDialog in dialogs)
            {
                try
                {
                    if (nDialog.SelectSingleNode("@id") == null || nDialog.SelectSingleNode("@effect") == null)
                        continue;

                    if (sectionTransitions.ContainsKey(nDialog.SelectSingleNode("@id").InnerText))
                        continue;

                    sectionTransitions.Add(nDialog.SelectSingleNode("@id").InnerText, nDialog.SelectSingleNode("@effect").InnerText);

                }
                catch (Exception ex)
                {
                    CFTools.writeError(ex.Message, ex.StackTrace);
                }
            }

            CFTools.writeLog("SKINREADER", "Load", "Transitions Count = " + dialogs.Count.ToString());
        }
        private static void LoadFontClasses(XmlDocument xmldoc)
        {
            // Each FONTCLASS node is parsed by SkinFontInfo, and one that throws is logged and
            // skipped without stopping the rest. For a duplicate id, compared ignoring case, the
            // first class is kept and the repeat is logged.
            foreach (XmlNode n in xmldoc.SelectNodes("/SKIN/FONTCLASSES/FONTCLASS"))
            {
                try
                {
                    SkinFonts.SkinFontInfo fc = new SkinFonts.SkinFontInfo(n);
                    if (!fontClasses.ContainsKey(fc.Id))
                        fontClasses.Add(fc.Id, fc);
                    else
                        CFTools.writeLog("FontClasses already contains id = " + fc.Id);
                }
                catch (Exception e)
                {
                    CFTools.writeError(e.Message, e.StackTrace);
                }
            }

            // Logs the table's total size, which includes classes from skins loaded earlier.
            CFTools.writeLog("SKINREADER", "Load", "FontClassList Count = " + fontClasses.Count.ToString());
        }
        private static void LoadAdvancedListCache(bool initialLoad, XmlDocument xmldoc, string skinDirectory)
        {
            try
            {
                // Only the main skin's Load empties the tables; plugin readers add to them.
                if (initialLoad)
                {
                    advancedListImages.Clear();
                    advancedListTexts.Clear();
                }

                XmlNodeList nodes = xmldoc.SelectNodes("/SKIN/ADVANCEDLISTCACHE/IMAGES");

                foreach (XmlNode n in nodes)
                {
                    try
                    {
                        // An IMAGES entry needs @id and @path. Ids already present, compared
                        // exactly as written, are skipped.
                        if (n.SelectSingleNode("@id") == null)
                            continue;

                        if (n.SelectSingleNode("@path") == null)
                            continue;

                        if (advancedListImages.ContainsKey(n.SelectSingleNode("@id").InnerText))
                            continue;

                        // An id of 'default', in any case, is stored under the CacheKeys._Default
                        // name. Paths are relative to skinDirectory, and a file that does not
                        // exist is skipped without logging.
                        if (n.SelectSingleNode("@id").InnerText.ToLower() == "default")
                        {
                            if (File.Exists(skinDirectory + Path.DirectorySeparatorChar + n.SelectSingleNode("@path").InnerText))
                                advancedListImages.Add(CFControlsExtender.ItemsBuilder.CacheKeys._Default.ToString(), CFTools.ImageFromFile(skinDirectory + Path.DirectorySeparatorChar + n.SelectSingleNode("@path").InnerText));
                            continue;
                        }
                        else
                        {
                            if (File.Exists(skinDirectory + Path.DirectorySeparatorChar + n.SelectSingleNode("@path").InnerText))
                                advancedListImages.Add(n.SelectSingleNode("@id").InnerText, CFTools.ImageFromFile(skinDirectory + Path.DirectorySeparatorChar + n.SelectSingleNode("@path").InnerText));
                        }
                    }
                    catch (Exception e)
                    {
                        CFTools.writeError(e.Message, e.StackTrace);
                    }

                }

                // Logs the number of IMAGES nodes, not the number of images loaded.
                CFTools.writeLog("SKINREADER", "Load", "AdvancedListCache Images Count = " + nodes.Count.ToString());




                nodes = xmldoc.SelectNodes("/SKIN/ADVANCEDLISTCACHE/TEXT");

                foreach (XmlNode n in nodes)
                {
                    try
                    {
                        if (n.SelectSingleNode("@id") == null)
                            continue;

                        // A TEXT entry needs @id and @textvalue. 'indexchars', in any case, goes
                        // under CacheKeys._IndexChars, and other ids are stored under themselves.
                        if (n.SelectSingleNode("@textvalue") == null)
                            continue;

                        if (advancedListTexts.ContainsKey(n.SelectSingleNode("@id").InnerText))
                            continue;

                        if (n.SelectSingleNode("@id").InnerText.ToLower() == "indexchars")
                        {
                            advancedListTexts.Add(CFControlsExtender.ItemsBuilder.CacheKeys._IndexChars.ToString(), n.SelectSingleNode("@textvalue").InnerText);
                            continue;
                        }
                        else
                        {
                            advancedListTexts.Add(n.SelectSingleNode("@id").InnerText, n.SelectSingleNode("@textvalue").InnerText);
                        }
                    }
                    catch (Exception e)
                    {
                        CFTools.writeError(e.Message, e.StackTrace);
                    }

                }

                CFTools.writeLog("SKINREADER", "Load", "AdvancedListCache Text Count = " + nodes.Count.ToString());

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Read a special field on a plug-in's dedicated config file. 
        /// Also HTMLDecode the result to catch any embedded html escape sequences.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Obsolete]
        public string readPluginField(string xpath)
        {
            try
            {
                // Any XPath may be given. A missing node, or a reader without a plugin document,
                // throws into the catch and returns ''. The text is HTML-decoded by CFTools.
                return CFTools.HtmlDecode(pluginXmlDoc.SelectSingleNode(xpath).InnerText);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Read a special field on a skin's main config file. 
        /// HTMLDecode the result to catch any embedded html escape sequences.
        /// </summary>
        [Obsolete]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static string readField(string xpath)
        {
            // Selects the node twice, once to test for it and once to read it, and a missing node
            // returns ''. The main skin must already be loaded.
            if (skinXmlDoc.SelectSingleNode(xpath) != null)
                return CFTools.HtmlDecode(skinXmlDoc.SelectSingleNode(xpath).InnerText);
            else
                return "";
        }
    }
}
