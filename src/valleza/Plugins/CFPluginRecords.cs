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

    public static class eQs7WlNUAJQbCPiBDy
    {
        /// <summary>CF.CF_SKIN_STATE under the names CFPlugin.6.cs and CFPlugin_Events.cs use.</summary>
        public class elZdYWc1nSvNmHwmN4 : CF.CF_SKIN_STATE
        {
            public elZdYWc1nSvNmHwmN4() { }
            public elZdYWc1nSvNmHwmN4(CF.CF_SKIN_STATE other) : base(other) { }
            public elZdYWc1nSvNmHwmN4(SkinFonts.SkinFontInfo fontClass) : base(fontClass) { }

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
    /// <summary>
    /// One parsed skin control (SkinControls.SkinControlInfo, also SkinReader_Control and
    /// SkinReader.Control) under the names the loaders of CFPlugin.6.cs and CFPlugin_Events.cs use.
    /// Every member reads and writes the control it was made from.
    /// </summary>
    public class CFIXml
    {
        internal readonly SkinControls.SkinControlInfo info;

        internal CFIXml(SkinControls.SkinControlInfo info)
        {
            this.info = info;
            etcYpLc7O = new IconInfo(info);
            epJTIre4I = new DynamicInfo(info);
            eCNCgAyCk = new AdvancedListInfo(info);
            ekCZGyp82 = new ListInfo(info);
            etd3WbYYw = new PathInfo(info);
        }

        public string eMDbFCnj6 { get => info.Id; set => info.Id = value; }
        public Rectangle ewpvE9DiS { get => info.Bounds; set => info.Bounds = value; }
        // The font class id (the key into SkinReader.skinStates) and the inline font style.
        public string eBTPl8T3h { get => info.FontClass; set => info.FontClass = value; }
        public string edsh6ICPP { get => info.FontStyle; set => info.FontStyle = value; }
        public string eSkI8k16Q { get => info.Action; set => info.Action = value; }
        public string evcJPQE70 { get => info.HoldAction; set => info.HoldAction = value; }
        public int eQlmkcpel { get => info.HoldTime; set => info.HoldTime = value; }
        public int efc2PQT8s { get => info.HoldParam; set => info.HoldParam = value; }
        public string ee7N74HD9 { get => info.CmlText; set => info.CmlText = value; }
        public string e3j67Pp7D { get => info.Text; set => info.Text = value; }
        // The button shows its text (TEXTENABLE).
        public bool eK0RH5eW7 { get => info.TextEnabled; set => info.TextEnabled = value; }
        // The button is always drawn in its down state (DOWNSTATE).
        public bool ewhEuYWYD { get => info.DownState; set => info.DownState = value; }
        public int eGeLV5RfS { get => info.TabIndex; set => info.TabIndex = value; }
        public bool ePeMevOAN { get => info.Enabled; set => info.Enabled = value; }
        public string e0QoaP8pN { get => info.ToggleGroup; set => info.ToggleGroup = value; }
        public bool eW49xuPO8 { get => info.ForceMouseUp; set => info.ForceMouseUp = value; }
        // Slider
        public bool el60fZxdX { get => info.SliderEnabled; set => info.SliderEnabled = value; }
        public string epQfWkGZu { get => info.SliderBackground; set => info.SliderBackground = value; }
        public string e5RHECRY4 { get => info.SliderForeground; set => info.SliderForeground = value; }
        public string eagFIQBI2 { get => info.SliderOff; set => info.SliderOff = value; }
        public string eI0BAgTtb { get => info.SliderDown; set => info.SliderDown = value; }
        public string eJxKWDhG9 { get => info.Orientation; set => info.Orientation = value; }
        public string euDqsUTai { get => info.SliderAlignment; set => info.SliderAlignment = value; }
        public int eiyQupM7M { get => info.Max; set => info.Max = value; }
        public int eEsy6F6pt { get => info.Min; set => info.Min = value; }

        public readonly IconInfo etcYpLc7O;
        public readonly DynamicInfo epJTIre4I;
        public readonly AdvancedListInfo eCNCgAyCk;
        public readonly ListInfo ekCZGyp82;
        public readonly PathInfo etd3WbYYw;

        /// <summary>The icon: id, alignment, size ratio, x and y offsets.</summary>
        public class IconInfo
        {
            private readonly SkinControls.SkinControlInfo info;
            internal IconInfo(SkinControls.SkinControlInfo info) { this.info = info; }
            public string eMDbFCnj6 { get => info.Icon.Image; set => info.Icon.Image = value; }
            public string eaRnQATbC { get => info.Icon.Align; set => info.Icon.Align = value; }
            public double eBTPl8T3h { get => info.Icon.SizeRatio; set => info.Icon.SizeRatio = value; }
            public int edsh6ICPP { get => info.Icon.XOffset; set => info.Icon.XOffset = value; }
            public int eSkI8k16Q { get => info.Icon.YOffset; set => info.Icon.YOffset = value; }
        }

        /// <summary>The dynamic button images: dynamic flag, off, down and disabled image.</summary>
        public class DynamicInfo
        {
            private readonly SkinControls.SkinControlInfo info;
            internal DynamicInfo(SkinControls.SkinControlInfo info) { this.info = info; }
            public bool eMDbFCnj6 { get => info.ButtonImages.Dynamic; set => info.ButtonImages.Dynamic = value; }
            public string eaRnQATbC { get => info.ButtonImages.OffImage; set => info.ButtonImages.OffImage = value; }
            public string eBTPl8T3h { get => info.ButtonImages.DownImage; set => info.ButtonImages.DownImage = value; }
            public string edsh6ICPP { get => info.ButtonImages.DisabledImage; set => info.ButtonImages.DisabledImage = value; }
        }

        /// <summary>The advanced list: item template (LAYOUT), data XML file and XSD file.</summary>
        public class AdvancedListInfo
        {
            private readonly SkinControls.SkinControlInfo info;
            internal AdvancedListInfo(SkinControls.SkinControlInfo info) { this.info = info; }
            public System.Xml.XmlDocument eMDbFCnj6 { get => info.AdvancedList.Layout; set => info.AdvancedList.Layout = value; }
            public string ee7N74HD9 { get => info.AdvancedList.XmlFile; set => info.AdvancedList.XmlFile = value; }
            public string eSkI8k16Q { get => info.AdvancedList.XsdFile; set => info.AdvancedList.XsdFile = value; }
        }

        /// <summary>The list view: colours, row height, art size, spacer and font class, and its images.</summary>
        public class ListInfo
        {
            private readonly SkinControls.SkinControlInfo info;
            internal ListInfo(SkinControls.SkinControlInfo info) { this.info = info; }
            public string eMDbFCnj6 { get => info.ListView.HighlightColor; set => info.ListView.HighlightColor = value; }
            public string eaRnQATbC { get => info.ListView.SelectedFontColor; set => info.ListView.SelectedFontColor = value; }
            public int eSkI8k16Q { get => info.ListView.RowHeight; set => info.ListView.RowHeight = value; }
            public int eK0RH5eW7 { get => info.ListView.ArtSpacer; set => info.ListView.ArtSpacer = value; }
            public int e3j67Pp7D { get => info.ListView.ArtWidth; set => info.ListView.ArtWidth = value; }
            public int ee7N74HD9 { get => info.ListView.ArtHeight; set => info.ListView.ArtHeight = value; }
            public string eBTPl8T3h { get => info.ListView.ArtFontClass; set => info.ListView.ArtFontClass = value; }
            public string edsh6ICPP { get => info.ListView.ArtFontStyle; set => info.ListView.ArtFontStyle = value; }
            public ImageInfo[] eQlmkcpel
            {
                get
                {
                    if (info.ListView.Images == null) return null;
                    ImageInfo[] images = new ImageInfo[info.ListView.Images.Length];
                    for (int i = 0; i < images.Length; i++) images[i] = new ImageInfo(info.ListView.Images[i]);
                    return images;
                }
            }
        }

        /// <summary>An image of a list view or carousel: icon flag, path and action.</summary>
        public class ImageInfo
        {
            private readonly SkinControls.SkinControlInfo.ListImage image;
            internal ImageInfo(SkinControls.SkinControlInfo.ListImage image) { this.image = image; }
            public bool eBTPl8T3h { get => image.IsIcon; set => image.IsIcon = value; }
            public string eMDbFCnj6 { get => image.Path; set => image.Path = value; }
            public string eaRnQATbC { get => image.Action; set => image.Action = value; }
        }

        /// <summary>The carousel's WPF path data.</summary>
        public class PathInfo
        {
            private readonly SkinControls.SkinControlInfo info;
            internal PathInfo(SkinControls.SkinControlInfo info) { this.info = info; }
            public string eMDbFCnj6 { get => info.CarouselPath.Data; set => info.CarouselPath.Data = value; }
        }
    }

    public static class eYjHIxh0Gew3qaEt9f
    {
        /// <summary>CFIXml under the name CFPlugin.6.cs uses.</summary>
        public class e2M0I7CcuTBMIaGfrw : CFIXml
        {
            internal e2M0I7CcuTBMIaGfrw(SkinControls.SkinControlInfo info) : base(info) { }
        }
    }
}
