using System;
using System.Drawing;
using System.Xml;
using valleza.Plugins;

namespace SkinReader
{
	/// <summary>
	/// Holds every setting a skin can give one control; only the nested settings classes set their
	/// own defaults.
	/// </summary>
	internal class SkinControlInfo
	{
		public string Id;

		public CFSkinControlType ControlType;

		public string Text;

		public string FontClass;

		public string Image;

		public string DownImage;

		public string CmlAction;

		public bool Enabled;

		public int Index;

		public string Value;

		public int Tag;

		public bool Visible;

		public Rectangle Bounds;

		public Rectangle TextBounds;

		public Rectangle ImageBounds;

		public Rectangle ClipBounds;

		public bool Stretch;

		public bool Transparent;

		public int Minimum;

		public int Maximum;

		public int Step;

		public int InitialValue;

		public int Opacity;

		public bool Toggle;

		public string OffImage;

		public string OnImage;

		public string HoverImage;

		public string DisabledImage;

		public string BackgroundImage;

		public string ForegroundImage;

		public string ThumbImage;

		public bool Scrollable;

		public bool WordWrap;

		public float ScaleFactor;

		public bool Password;

		public string Format;

		public TextCases TextCase;

		public string Mask;

		public int MaxLength;

		public int PaddingLeft;

		public int PaddingTop;

		public int PaddingRight;

		public bool AutoSize;

		public bool Multiline;

		public int Columns;

		public int Rows;

		public int Spacing;

		public string HorizontalAlignment;

		public string VerticalAlignment;

		public string Orientation;

		public int ZOrder;

		public int Delay;

		public Rectangle HitArea;

		public bool Locked;

		/// <summary>
		/// These nested settings objects are not created here and stay null until assigned.
		/// </summary>
		public SkinControlInfo.Option DefaultOption;

		public SkinControlInfo.ImageSettings Images;

		public SkinControlInfo.ToggleSettings ToggleInfo;

		public SkinControlInfo.LinkSettings Link;

		public SkinControlInfo.ListSettings List;

		public SkinControlInfo.TemplateSettings Template;

		public SkinControlInfo.VisibilitySettings VisibilityInfo;

		internal class Option
		{
			public string Text;

			public string Value;

			public bool Selected;

			public Option()
			{
				Text = "";
				Value = "";
			}
		}

		internal class ImageSettings
		{
			public string Path;

			public string Alignment;

			public double Scale;

			public int OffsetX;

			public int OffsetY;

			public ImageSettings()
			{
				Path = "";
				// Images default to centred at full scale with no offset.
				Alignment = "CENTER";
				Scale = 1d;
			}
		}

		internal class ToggleSettings
		{
			public bool Enabled;

			public string OnText;

			public string OffText;

			public string Setting;

			public ToggleSettings()
			{
				OnText = "";
				OffText = "";
				Setting = "";
			}
		}

		internal class ListSettings
		{
			public string HighlightColor;

			public string BackgroundColor;

			public string Style;

			public string Template;

			public int ItemHeight;

			public int Width;

			public int Height;

			public int ColumnCount;

			public SkinControlInfo.Option[] Items;

			public ListSettings()
			{
				// List defaults: one column of 43 pixel rows in a 100 by 100 area, standard style.
				HighlightColor = "#3399ff";
				BackgroundColor = "#000066";
				Style = "Standard";
				Template = "";
				ItemHeight = 43;
				Width = 100;
				Height = 100;
				ColumnCount = 1;
			}
		}

		internal class TemplateSettings
		{
			public XmlDocument Document;

			public string Id;

			public string Path;

			public string Section;

			public string DataSource;

			public string Layout;

			public TemplateSettings()
			{
				Id = "";
				Path = "";
				Section = "";
				DataSource = "";
				Layout = "";
			}
		}

		internal class LinkSettings
		{
			public string Target;

			public LinkSettings()
			{
				Target = "";
			}
		}

		internal class VisibilitySettings
		{
			public bool Visible;

			public VisibilitySettings()
			{
				// Visible starts true, unlike the plain bool fields of the outer class, which
				// start false.
				Visible = true;
			}
		}
	}
}
