/*
 * Gathers the static helpers that plugin code shares. Logging goes through the writeLog and
 * writeError overloads, which all end in writeModuleLog and write under AppDataPath, so the path
 * fields must be settled before the first message. CombinePath builds every path here. Image
 * helpers load, scale and draw bitmaps, and text helpers measure, shorten and convert strings for
 * drawing. ParseCMLParams splits a CML command into its name and its arguments. All state lives in
 * public static fields that any caller may change at any time.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace valleza.Plugins
{
    /// <summary>
    /// Static helpers shared by the plugin base, the skin readers and the controls: logging, the
    /// program's paths, image and text helpers.
    /// </summary>
    public static class CFTools
    {
        /// <summary>
        /// The values start at 1, so the comparison in writeLog is numeric: TWO is 2 and passes
        /// only when LogLevel is TWO or higher.
        /// </summary>
        public enum DebugLevel { ONE = 1, TWO, THREE, FOUR, FIVE }
        public enum TextFormatFlag { StartEllipses, EndEllipses, NoEllipses }
        public enum ExtensionType { Music, Video }

        // Messages above this level are not written.
        public static DebugLevel LogLevel = DebugLevel.ONE;

        public static string backgroundimage;
        public static string effectprofile;
        /// <summary>
        /// Names the user whose sub-folder AppDataPath picks, and null or empty means
        /// AppDataPathBase itself. The getter reads it on every call, so a change takes effect at
        /// once unless AppDataPath was set.
        /// </summary>
        public static string CurrentUser;

        // The running program's folder, unless the host or a test sets another.
        public static string StartupPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        // The folder that holds one sub-folder a user.
        public static string AppDataPathBase = CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CFPlugin");

        // Shared by all users.
        public static string AppDataPathGlobal = CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CFPlugin");

        private static string appDataPath;

        // The current user's folder under AppDataPathBase, unless the host or a test sets another.
        public static string AppDataPath
        {
            // Example: with nothing set and CurrentUser "user1", the result is AppDataPathBase, a
            // separator and "user1". Setting the property back to null returns to this computed
            // value.
            get { return appDataPath ?? (string.IsNullOrEmpty(CurrentUser) ? AppDataPathBase : CombinePath(AppDataPathBase, CurrentUser)); }
            set { appDataPath = value; }
        }

        public static Screen[] AllScreens
        {
            get { return Screen.AllScreens; }
        }

        private static readonly string[] musicExtensions = { ".mp3", ".wma", ".wav", ".ogg", ".flac", ".m4a", ".aac", ".mpc", ".ape" };
        private static readonly string[] videoExtensions = { ".avi", ".mpg", ".mpeg", ".wmv", ".mp4", ".m4v", ".mkv", ".mov", ".vob", ".divx", ".flv" };

        #region Logging
        public static void writeLog(string message)
        {
            writeLog("", "", message, DebugLevel.ONE);
        }

        public static void writeLog(string module, string message)
        {
            writeLog(module, "", message, DebugLevel.ONE);
        }

        public static void writeLog(string module, string method, string message)
        {
            writeLog(module, method, message, DebugLevel.ONE);
        }

        /// <summary>
        /// Only this overload filters. With the default LogLevel only level ONE passes, and setting
        /// LogLevel to THREE lets ONE to THREE through. The line reads "module.method: message", or
        /// "module: message" when method is empty, so ("Skin", "Load", "ok") gives "Skin.Load: ok".
        /// </summary>
        public static void writeLog(string module, string method, string message, DebugLevel level)
        {
            if (level > LogLevel)
                return;
            writeModuleLog(module + (method == "" ? "" : "." + method) + ": " + message, CombinePath(AppDataPath, "debug.log"));
        }

        public static void writeError(string message)
        {
            writeError(message, "");
        }

        public static void writeError(string message, string stackTrace)
        {
            writeModuleLog("ERROR " + message + (string.IsNullOrEmpty(stackTrace) ? "" : Environment.NewLine + stackTrace), CombinePath(AppDataPath, "error.log"));
        }

        // Appends a time-stamped line to the given file; a log that can't be written is skipped.
        public static void writeModuleLog(string message, string logFile)
        {
            try
            {
                // The folder is created first because File.AppendAllText throws when it is
                // missing, and CreateDirectory does nothing if the folder exists. The
                // invariant-culture stamp keeps the format the same under every locale.
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
            }
            catch (Exception) { }
        }
        #endregion

        #region Paths and files
        public static string CombinePath(params string[] parts)
        {
            string path = "";
            foreach (string part in parts)
            {
                if (string.IsNullOrEmpty(part))
                    continue;
                // Joins the parts with one separator whatever slashes meet at the seam, and drops
                // null or empty parts. For example, ("C:\data\", "/skin", "", "a.xml") gives
                // C:\data\skin\a.xml on Windows. Slashes at the outer ends of the whole path are
                // kept.
                path = path == "" ? part : path.TrimEnd(Path.DirectorySeparatorChar, '/', '\\') + Path.DirectorySeparatorChar + part.TrimStart(Path.DirectorySeparatorChar, '/', '\\');
            }
            return path;
        }

        public static bool checkExtension(string extension, ExtensionType type)
        {
            if (string.IsNullOrEmpty(extension))
                return false;
            // Accepts "mp3", ".MP3" and "Mp3" alike: a dot is added when missing and the result is
            // lower-cased, so each of them is found as ".mp3". A full name such as "a.mp3" becomes
            // ".a.mp3" and so is not found.
            string ext = (extension.StartsWith(".") ? extension : "." + extension).ToLowerInvariant();
            return Array.IndexOf(type == ExtensionType.Music ? musicExtensions : videoExtensions, ext) >= 0;
        }

        public static string GetVersion(string file)
        {
            try
            {
                return AssemblyName.GetAssemblyName(file).Version.ToString();
            }
            catch (Exception) { return ""; }
        }

        // Sets the text at xpath, creating the elements of the path that are missing.
        public static void writeXMLField(XmlDocument doc, string xpath, string value)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            if (node == null)
            {
                XmlNode parent = doc;
                // Walks the path one element name at a time from the document, reusing each child
                // that exists and appending each one that does not. For example, "config/skin" on
                // an empty document creates <config><skin/></config>, and the text goes into skin.
                foreach (string name in xpath.Trim('/').Split('/'))
                {
                    XmlNode child = parent.SelectSingleNode(name);
                    if (child == null)
                        child = parent.AppendChild(doc.CreateElement(name));
                    parent = child;
                }
                node = parent;
            }
            node.InnerText = value;
        }
        #endregion

        #region Images
        // Loads a copy of the image, so that the file is not kept open.
        public static Image ImageFromFile(string file)
        {
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                using (Image image = Image.FromStream(stream))
                {
                    // Copying into a new Bitmap lets the stream and the decoded image both be
                    // disposed here. The caller owns the copy, and a failure gives null after an
                    // entry in error.log.
                    return new Bitmap(image);
                }
            }
            catch (Exception ex)
            {
                writeError(file + ": " + ex.Message, ex.StackTrace);
                return null;
            }
        }

        public static Image ImageResize(Image image, int width, int height)
        {
            // Null input or a size of zero or less returns the same object, not a copy. Otherwise
            // the result is a new bitmap, and the caller owns it as well as the original.
            if (image == null || width <= 0 || height <= 0)
                return image;
            Bitmap resized = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            return resized;
        }

        // Draws the part of the image at (srcX, srcY) with the given size at (x, y).
        public static void ImageDisplay(Graphics g, Image image, int x, int y, int width, int height, int srcX, int srcY)
        {
            if (image == null)
                return;
            // Both rectangles have the same size, so the part is copied 1:1 in pixels with no
            // scaling. For example, (10, 20, 50, 50, 100, 0) copies the 50x50 square at (100, 0)
            // to (10, 20).
            g.DrawImage(image, new Rectangle(x, y, width, height), new Rectangle(srcX, srcY, width, height), GraphicsUnit.Pixel);
        }

        // The art of a folder or of a file's folder: folder.jpg beside it.
        public static Image getAlbumArt(string file)
        {
            string folder = Directory.Exists(file) ? file : Path.GetDirectoryName(file);
            string art = CombinePath(folder, "folder.jpg");
            return File.Exists(art) ? ImageFromFile(art) : null;
        }

        // The embedded pictures of a media file as Tag objects, for the attribute "WM/Picture" (the
        // only one read); any other attribute gives an empty list.
        public static ArrayList WMGetAllAttrib(string file, string attribute)
        {
            return Tag.ReadAll(file, attribute);
        }
        #endregion

        #region Text
        public static Size MeasureString(Graphics g, string text, Font font)
        {
            // Size.Ceiling rounds each side up, so a measured 10.2 x 14.6 becomes 11 x 15 and the
            // text never gets less room than it needs.
            return Size.Ceiling(g.MeasureString(text ?? "", font));
        }

        public static Size MeasureString(Graphics g, string text, Rectangle bounds, Font font)
        {
            return Size.Ceiling(g.MeasureString(text ?? "", font, bounds.Width));
        }

        // Shortens the text to fit the width, marking the cut with "..." at the start or the end.
        public static string checkTextLength(string text, Graphics g, Font font, int width, TextFormatFlag flag)
        {
            if (string.IsNullOrEmpty(text) || MeasureString(g, text, font).Width <= width)
                return text;
            string ellipses = flag == TextFormatFlag.NoEllipses ? "" : "...";
            // Tries ever shorter text, one character at a time, and returns the first that fits,
            // measuring up to once per character. StartEllipses keeps the end, so "Hello World"
            // may become "...o World", and EndEllipses keeps the start, as in "Hello...". If even
            // one character with the mark is too wide, the mark alone is returned.
            for (int length = text.Length - 1; length > 0; length--)
            {
                string shortened = flag == TextFormatFlag.StartEllipses ? ellipses + text.Substring(text.Length - length) : text.Substring(0, length) + ellipses;
                if (MeasureString(g, shortened, font).Width <= width)
                    return shortened;
            }
            return ellipses;
        }

        public static string ConvertTextCase(string text, TextCases textCase)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            switch (textCase)
            {
                case TextCases.LowerCase: return text.ToLower();
                case TextCases.UpperCase: return text.ToUpper();
                // Lower-cases first because TextInfo.ToTitleCase leaves all-capital words
                // unchanged, so "HELLO WORLD" becomes "Hello World". All three conversions follow
                // the current culture.
                case TextCases.TitleCase: return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower());
                default: return text;
            }
        }

        public static string HtmlDecode(string text)
        {
            return System.Web.HttpUtility.HtmlDecode(text);
        }

        // "Plugin.Command(a,b)" gives { "a", "b" } and leaves "Plugin.Command" in the command.
        public static string[] ParseCMLParams(ref string command)
        {
            int open = command.IndexOf('(');
            if (open < 0 || !command.TrimEnd().EndsWith(")"))
                return new string[0];
            string args = command.TrimEnd();
            // open is an index into the untrimmed command; it stays valid because TrimEnd only
            // removes characters from the end. For example, "P.Cmd(a, b) " gives open 5 and args
            // "a, b", and then the trimmed params "a" and "b". An empty pair of brackets still
            // cuts the command down to "P.Cmd".
            args = args.Substring(open + 1, args.Length - open - 2);
            command = command.Substring(0, open).Trim();
            if (args.Trim() == "")
                return new string[0];
            string[] cmlParams = args.Split(',');
            for (int i = 0; i < cmlParams.Length; i++)
                cmlParams[i] = cmlParams[i].Trim();
            return cmlParams;
        }

        public static bool Int32TryParse(string text, out int value)
        {
            // Invariant culture with NumberStyles.Integer allows white space around the number and
            // a leading sign, but no group separators: " -42 " gives -42, and "1,000" fails.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public static bool BooleanTryParse(string text, out bool value)
        {
            return bool.TryParse(text == null ? null : text.Trim(), out value);
        }
        #endregion
    }
}
