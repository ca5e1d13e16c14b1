namespace SkinFonts
{
	/// <summary>
	/// Font settings for a skin text class; the defaults give 16 point bold black Century Gothic,
	/// centred, with no case change and no shadow.
	/// </summary>
	internal class SkinFontInfo
	{
		public string Id;

		public string FontName;

		public string Color;

		public string ShadowColor;

		public string OutlineColor;

		public string Style;

		public int Size;

		public string Alignment;

		public string TextCase;

		public bool Shadow;

		public int ShadowOffsetX;

		public int ShadowOffsetY;

		public SkinFontInfo()
		{
			FontName = "Century Gothic";
			Color = "#000000";
			ShadowColor = "#000000";
			OutlineColor = "#000000";
			Style = "BOLD";
			Size = 16;
			Alignment = "CENTER";
			TextCase = "None";
		}
	}
}
