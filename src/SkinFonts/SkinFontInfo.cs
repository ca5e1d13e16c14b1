using System.Xml;

namespace SkinFonts
{
	/// <summary>
	/// Font settings for a skin text class; the defaults give 16 point bold black Century Gothic,
	/// centred, with no case change and no shadow.
	/// </summary>
	/// <remarks>
	/// Built from a /SKIN/FONTCLASSES/FONTCLASS node (SkinReader.fontClasses, also named skinStates).
	/// The attribute names are those of a control's inline fontstyle: font, size (e.g. 14px), style,
	/// color, color2, colordisabled, align, textcase or case, wrap, xoffset, yoffset; any case. A value
	/// that does not parse keeps its default. Every attribute stays readable in Attributes.
	/// </remarks>
	public class SkinFontInfo : valleza.Plugins.SkinFontClass
	{
		public string FontName;

		public string Color;

		public string Color2;

		public string ColorDisabled;

		public string ShadowColor;

		public string OutlineColor;

		public string Style;

		public int Size;

		public string Alignment;

		public string TextCase;

		public bool WordWrap;

		public int XOffset;

		public int YOffset;

		public bool Shadow;

		public int ShadowOffsetX;

		public int ShadowOffsetY;

		public SkinFontInfo(XmlNode node)
			: base(node)
		{
			FontName = "Century Gothic";
			Color = "#000000";
			Color2 = "#000000";
			ColorDisabled = "";
			ShadowColor = "#000000";
			OutlineColor = "#000000";
			Style = "BOLD";
			Size = 16;
			Alignment = "CENTER";
			TextCase = "None";

			string value;
			int number;
			bool flag;
			if (Attributes.TryGetValue("FONT", out value)) FontName = value;
			if (Attributes.TryGetValue("SIZE", out value) && int.TryParse(value.Replace(" ", "").Replace("px", ""), out number)) Size = number;
			if (Attributes.TryGetValue("STYLE", out value)) Style = value;
			if (Attributes.TryGetValue("COLOR", out value)) Color = value;
			if (Attributes.TryGetValue("COLOR2", out value)) Color2 = value;
			if (Attributes.TryGetValue("COLORDISABLED", out value)) ColorDisabled = value;
			if (Attributes.TryGetValue("ALIGN", out value)) Alignment = value;
			if (Attributes.TryGetValue("TEXTCASE", out value) || Attributes.TryGetValue("CASE", out value)) TextCase = value;
			if (Attributes.TryGetValue("WRAP", out value) && bool.TryParse(value.Trim(), out flag)) WordWrap = flag;
			if (Attributes.TryGetValue("XOFFSET", out value) && int.TryParse(value.Replace(" ", "").Replace("px", ""), out number)) XOffset = number;
			if (Attributes.TryGetValue("YOFFSET", out value) && int.TryParse(value.Replace(" ", "").Replace("px", ""), out number)) YOffset = number;
		}
	}
}
