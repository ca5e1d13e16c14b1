/*
 * Declares a project-wide alias, SkinReader_Control, so both names refer to this same class. The
 * class is a plain mutable record of one control's skin settings. Several properties are second
 * names that read and write the same storage, either a field of this object (Type, Action, Min,
 * Max, Id, Enabled) or a field of the ButtonImages object. The constructor empties the string
 * fields it lists and creates the first group of nested settings objects; the second group,
 * declared after Options, starts out null.
 */
global using SkinReader_Control = SkinControls.SkinControlInfo;

using System;
using System.Drawing;
using System.Xml;
using valleza.Plugins;

namespace SkinControls
{
	/// <summary>
	/// Holds every setting a skin can give one control (SkinReader.GetControls fills it). The
	/// constructor creates the nested settings objects; CFPlugin.Sections.cs calls this record
	/// SkinReader_Control and reads it through the CF_* names below.
	/// </summary>
	internal class SkinControlInfo
	{
		public string Id;

		public CFSkinControlType Type;

		/// <summary>
		/// Shares storage with Type, and CF_ControlType does too, so a write through any of these
		/// names is seen through the other two.
		/// </summary>
		public CFSkinControlType ControlType { get => Type; set => Type = value; }

		public string Text;

		public string FontClass;

		public SkinControlInfo.ListImage Image;

		/// <summary>
		/// Forwards to ButtonImages. If ButtonImages is set to null, reading or writing this
		/// property throws.
		/// </summary>
		public string DownImage { get => ButtonImages.DownImage; set => ButtonImages.DownImage = value; }

		public string Action;

		/// <summary>
		/// Action is reached through four names: this one, CF_OperationType, the field itself and
		/// CF_Options.setFlag.
		/// </summary>
		public string CmlAction { get => Action; set => Action = value; }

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

		public int Min;

		public int Max;

		/// <summary>
		/// Minimum and Maximum are the same values as Min and Max.
		/// </summary>
		public int Minimum { get => Min; set => Min = value; }

		public int Maximum { get => Max; set => Max = value; }

		public int Step;

		public int InitialValue;

		public int Opacity;

		public bool Toggle;

		/// <summary>
		/// OffImage and DisabledImage live in ButtonImages. OnImage and HoverImage, by contrast,
		/// are plain fields of this class.
		/// </summary>
		public string OffImage { get => ButtonImages.OffImage; set => ButtonImages.OffImage = value; }

		public string OnImage;

		public string HoverImage;

		public string DisabledImage { get => ButtonImages.DisabledImage; set => ButtonImages.DisabledImage = value; }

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

		public bool ForceMouseUp;

		public bool AutoLoad;

		public float AutoSizeMin;

		public bool Trimming;

		public bool SliderEnabled;

		public bool DownState;

		public bool TextEnabled;

		public bool Background;

		public bool Scroll;

		public bool SmoothScroll;

		public Rectangle FullBounds;

		public Rectangle SecondaryBounds;

		public Rectangle IndicatorImageBounds;

		public Rectangle GaugeBounds;

		public int Offset;

		public int HoldTime;

		public int HoldParam;

		public int TabIndex;

		public int ScrollDelay;

		public int CurrentPosition;

		public int LineSpacing;

		public int PositionCount;

		public int NeedleWidth;

		public int NeedleRadius;

		public int ArcStart;

		public int Sweep;

		public string FontStyle;

		public string CmlText;

		public string HoldAction;

		public string ToggleGroup;

		public string SliderAlignment;

		public string SliderBackground;

		public string SliderForeground;

		public string SliderOff;

		public string SliderDown;

		public string AdvancedListId;

		public string PositionAlignment;

		public string NeedleColor1;

		public string NeedleColor2;

		public string NeedleType;

		public SkinControlInfo.ButtonImageSettings ButtonImages;

		public SkinControlInfo.IconSettings Icon;

		public SkinControlInfo.GestureAreaSettings GestureArea;

		public SkinControlInfo.AdvancedListSettings AdvancedList;

		public SkinControlInfo.ListViewSettings ListView;

		public SkinControlInfo.CarouselPathSettings CarouselPath;

		// The names CFPlugin.Sections.cs reads. CF_Options.setFlag is the control's action: empty
		// means the control is removed, anything else that it is only disabled.
		public string CF_ControlName { get => Id; set => Id = value; }

		public CFSkinControlType CF_ControlType { get => Type; set => Type = value; }

		public bool CF_Enabled { get => Enabled; set => Enabled = value; }

		public string CF_OperationType { get => Action; set => Action = value; }

		/// <summary>
		/// Each read builds a new Options object around this instance. That object keeps no copy of
		/// its own, so writes through setFlag land in Action.
		/// </summary>
		public SkinControlInfo.Options CF_Options { get => new SkinControlInfo.Options(this); }

		/// <summary>
		/// Creates the settings objects SkinReader writes into. A control is enabled and loads
		/// automatically unless the skin says otherwise, and its texts start empty.
		/// </summary>
		public SkinControlInfo()
		{
			// Only the strings listed here start empty. Other string fields, such as Value,
			// Format, Mask, OnImage, HoverImage and the alignment strings, start null.
			Id = "";
			Text = "";
			FontClass = "";
			FontStyle = "";
			Action = "";
			CmlText = "";
			HoldAction = "";
			Orientation = "";
			ToggleGroup = "";
			SliderAlignment = "";
			SliderBackground = "";
			SliderForeground = "";
			SliderOff = "";
			SliderDown = "";
			AdvancedListId = "";
			PositionAlignment = "";
			NeedleColor1 = "";
			NeedleColor2 = "";
			NeedleType = "";
			// Every other bool field starts false, and the numeric fields start at zero,
			// ScaleFactor included.
			Enabled = true;
			AutoLoad = true;
			// These nested objects always exist after construction, so property forwarding through
			// ButtonImages works on a fresh instance.
			Image = new SkinControlInfo.ListImage();
			ButtonImages = new SkinControlInfo.ButtonImageSettings();
			Icon = new SkinControlInfo.IconSettings();
			GestureArea = new SkinControlInfo.GestureAreaSettings();
			AdvancedList = new SkinControlInfo.AdvancedListSettings();
			ListView = new SkinControlInfo.ListViewSettings();
			CarouselPath = new SkinControlInfo.CarouselPathSettings();
		}

		/// <summary>
		/// An image of a list view or carousel button; also the control's own image.
		/// </summary>
		internal class ListImage
		{
			/// <summary>
			/// Path and Action start empty; IsIcon starts false.
			/// </summary>
			public bool IsIcon;

			public string Path;

			public string Action;

			public ListImage()
			{
				Path = "";
				Action = "";
			}
		}

		internal class ButtonImageSettings
		{
			public bool Dynamic;

			public string OffImage;

			public string DownImage;

			public string DisabledImage;

			public ButtonImageSettings()
			{
				OffImage = "";
				DownImage = "";
				DisabledImage = "";
			}
		}

		internal class IconSettings
		{
			public string Image;

			public string Align;

			public int XOffset;

			public int YOffset;

			public double SizeRatio;

			public IconSettings()
			{
				Image = "";
				Align = "";
			}
		}

		internal class GestureAreaSettings
		{
			public bool VisibleOnly;
		}

		internal class AdvancedListSettings
		{
			public XmlDocument Layout;

			public string XsdFile;

			public string XmlFile;

			public AdvancedListSettings()
			{
				XsdFile = "";
				XmlFile = "";
			}
		}

		internal class ListViewSettings
		{
			public string HighlightColor;

			public string SelectedFontColor;

			public string ArtFontClass;

			public string ArtFontStyle;

			public int RowHeight;

			public int ArtWidth;

			public int ArtHeight;

			public int ArtSpacer;

			public SkinControlInfo.ListImage[] Images;

			public ListViewSettings()
			{
				HighlightColor = "";
				SelectedFontColor = "";
				ArtFontClass = "";
				ArtFontStyle = "";
				// Starts as an empty array rather than null, so it can be enumerated without a
				// null check.
				Images = new SkinControlInfo.ListImage[0];
			}
		}

		internal class CarouselPathSettings
		{
			public string Data;
		}

		internal class Options
		{
			private SkinControlInfo owner;

			public Options(SkinControlInfo owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Reads and writes the owner's Action field directly.
			/// </summary>
			public string setFlag { get => owner.Action; set => owner.Action = value; }
		}

		/// <summary>
		/// These nested settings objects are not created here and stay null until assigned.
		/// </summary>
		public SkinControlInfo.Option DefaultOption;

		/// <summary>
		/// Like DefaultOption, each of these fields holds a settings object created by its own
		/// constructor once assigned, with the defaults shown in that constructor.
		/// </summary>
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
				// Scale is a multiplier, and 1 leaves the size unchanged; OffsetX and OffsetY
				// start at 0.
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
				// ItemHeight, Width and Height are in pixels. The two colours are given as
				// hexadecimal strings rather than Color values.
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
