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

            /// <summary>The state of a skin font class (SkinReader.skinStates).</summary>
            public CF_SKIN_STATE(SkinFonts.SkinFontInfo fontClass)
            {
                strFontName = fontClass.FontName;
                intFontSize = fontClass.Size;
                strFontStyle = fontClass.Style;
                strAlignment = fontClass.Alignment;
                strTextCase = fontClass.TextCase;
                bitWordWrap = fontClass.WordWrap;
                colorPrimary = fontClass.Color;
                colorSecondary = fontClass.Color2;
                disabledColor = fontClass.ColorDisabled;
                intOffsetX = fontClass.XOffset;
                intOffsetY = fontClass.YOffset;
            }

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

    /// <summary>Window functions of user32 and gdi32 that the plugin forms and controls call.</summary>
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(System.Drawing.Point point);
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, uint rop);
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}

namespace valleza.Plugins
{
    /// <summary>One parsed skin control (SkinControls.SkinControlInfo), as the skin control loaders take it.</summary>
    public class CFIXml
    {
        internal readonly SkinControls.SkinControlInfo info;

        internal CFIXml(SkinControls.SkinControlInfo info)
        {
            this.info = info;
        }
    }
}
