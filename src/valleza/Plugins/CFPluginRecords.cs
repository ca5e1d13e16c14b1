using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace valleza.Plugins
{
    /// <summary>One entry of the keyboard navigation order: a buttonArray index and its TabIndex.</summary>
    public struct CFButtonIndexes
    {
        public int index;
        public int tabindex;
    }

    /// <summary>Sorts CFButtonIndexes by tabindex.</summary>
    public class TabIndexComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return ((CFButtonIndexes)x).tabindex.CompareTo(((CFButtonIndexes)y).tabindex);
        }
    }

    /// <summary>A serial port: its number (COM3 gives 3) and its description.</summary>
    public class CFComPort
    {
        public int portNumber;
        public string description;

        public CFComPort(int portNumber, string description)
        {
            this.portNumber = portNumber;
            this.description = description;
        }
    }

    public static class CF
    {
        /// <summary>
        /// The font and colour state of a skin control (a skin font class, merged with the control's
        /// inline style).
        /// </summary>
        public class CF_SKIN_STATE
        {
            public string strFontName = "Century Gothic";
            public int intFontSize = 16;
            public string strFontStyle = "BOLD";
            public string strAlignment = "CENTER";
            public string strTextCase = "";
            public bool bitWordWrap;
            public string colorPrimary = "#000000";
            public string colorSecondary = "#000000";
            public string disabledColor = "#000000";
            public int intOffsetX;
            public int intOffsetY;

            public CF_SKIN_STATE() { }

            public CF_SKIN_STATE(CF_SKIN_STATE other)
            {
                CopyFrom(other);
            }

            public void CopyFrom(CF_SKIN_STATE other)
            {
                strFontName = other.strFontName;
                intFontSize = other.intFontSize;
                strFontStyle = other.strFontStyle;
                strAlignment = other.strAlignment;
                strTextCase = other.strTextCase;
                bitWordWrap = other.bitWordWrap;
                colorPrimary = other.colorPrimary;
                colorSecondary = other.colorSecondary;
                disabledColor = other.disabledColor;
                intOffsetX = other.intOffsetX;
                intOffsetY = other.intOffsetY;
            }
        }
    }

    public static class eQs7WlNUAJQbCPiBDy
    {
        /// <summary>CF.CF_SKIN_STATE under the names CFPlugin.6.cs and CFPlugin_Events.cs use.</summary>
        public class elZdYWc1nSvNmHwmN4 : CF.CF_SKIN_STATE
        {
            public elZdYWc1nSvNmHwmN4() { }
            public elZdYWc1nSvNmHwmN4(CF.CF_SKIN_STATE other) : base(other) { }

            public string eaRnQATbC { get => strFontName; set => strFontName = value; }
            public int e3j67Pp7D { get => intFontSize; set => intFontSize = value; }
            public string ee7N74HD9 { get => strFontStyle; set => strFontStyle = value; }
            public string eK0RH5eW7 { get => strAlignment; set => strAlignment = value; }
            public string eQlmkcpel { get => strTextCase; set => strTextCase = value; }
            public bool evcJPQE70 { get => bitWordWrap; set => bitWordWrap = value; }
            public string eBTPl8T3h { get => colorPrimary; set => colorPrimary = value; }
            public string edsh6ICPP { get => colorSecondary; set => colorSecondary = value; }
            public string eSkI8k16Q { get => disabledColor; set => disabledColor = value; }
            public int efc2PQT8s { get => intOffsetX; set => intOffsetX = value; }
            public int eC2UoXJrd { get => intOffsetY; set => intOffsetY = value; }
        }
    }

    /// <summary>Window functions of user32 that the plugin forms and controls call.</summary>
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);
    }
}

namespace valleza.Plugins
{
    /// <summary>
    /// A control definition of a plugin skin, under the names the loaders of CFPlugin.6.cs and
    /// CFPlugin_Events.cs use: id, bounds, font class and inline style, actions, texts, flags, and
    /// the icon, dynamic-image, slider, list and carousel settings.
    /// </summary>
    public class CFIXml
    {
        public string eMDbFCnj6 = "";                        // id
        public System.Drawing.Rectangle ewpvE9DiS;           // bounds
        public string eBTPl8T3h = "";                        // font class
        public string edsh6ICPP = "";                        // inline font style
        public string eSkI8k16Q = "";                        // action
        public string evcJPQE70 = "";                        // hold action
        public int eQlmkcpel;                                // hold time
        public int efc2PQT8s = 1;                            // hold param
        public string ee7N74HD9 = "";                        // CML text
        public string e3j67Pp7D = "";                        // text
        public bool eK0RH5eW7;                               // show text
        public bool ewhEuYWYD;                               // always draw
        public int eGeLV5RfS;                                // tab index
        public bool ePeMevOAN = true;                        // enabled
        public string e0QoaP8pN = "";                        // toggle group
        public bool eW49xuPO8;                               // force mouse up
        public IconInfo etcYpLc7O = new IconInfo();
        public DynamicInfo epJTIre4I = new DynamicInfo();
        // Slider
        public bool el60fZxdX = true;                        // slider enabled
        public string epQfWkGZu = "";                        // background
        public string e5RHECRY4 = "";                        // foreground
        public string eagFIQBI2 = "";                        // thumb
        public string eI0BAgTtb = "";                        // thumb down
        public string eJxKWDhG9 = "";                        // orientation
        public string euDqsUTai = "";                        // alignment
        public int eiyQupM7M;                                // max
        public int eEsy6F6pt;                                // min
        public AdvancedListInfo eCNCgAyCk = new AdvancedListInfo();
        public ListInfo ekCZGyp82 = new ListInfo();
        public PathInfo etd3WbYYw = new PathInfo();

        public class IconInfo
        {
            public string eMDbFCnj6 = "";                    // icon id
            public string eaRnQATbC = "";                    // align
            public double eBTPl8T3h = 1;                     // size ratio
            public int edsh6ICPP;                            // x offset
            public int eSkI8k16Q;                            // y offset
        }

        public class DynamicInfo
        {
            public bool eMDbFCnj6;                           // dynamic
            public string eaRnQATbC = "";                    // off image
            public string eBTPl8T3h = "";                    // down image
            public string edsh6ICPP = "";                    // disabled image
        }

        public class AdvancedListInfo
        {
            public string eMDbFCnj6 = "";                    // template file
            public string ee7N74HD9 = "";                    // data XML file
            public string eSkI8k16Q = "";                    // XSD file
        }

        public class ListInfo
        {
            public string eMDbFCnj6 = "";                    // highlight colour
            public string eaRnQATbC = "";                    // selected font colour
            public int eSkI8k16Q;                            // row height
            public int eK0RH5eW7;                            // art spacer
            public int e3j67Pp7D;                            // art width
            public int ee7N74HD9;                            // art height
            public string eBTPl8T3h = "";                    // art font class
            public ImageInfo[] eQlmkcpel = new ImageInfo[0]; // images
        }

        public class ImageInfo
        {
            public bool eBTPl8T3h;                           // is icon
            public string eMDbFCnj6 = "";                    // path
            public string eaRnQATbC = "";                    // action
        }

        public class PathInfo
        {
            public string eMDbFCnj6 = "";                    // WPF path data
        }
    }

    public static class eYjHIxh0Gew3qaEt9f
    {
        /// <summary>CFIXml under the name CFPlugin.6.cs uses.</summary>
        public class e2M0I7CcuTBMIaGfrw : CFIXml
        {
        }
    }
}
