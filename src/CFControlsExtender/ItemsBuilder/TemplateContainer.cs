/*
 * Loads a carousel item template from XML into memory, scaling sizes, positions and fonts by
 * ScaleRatio. The Read overloads funnel into the three-argument Read. On the first call it fills
 * the font and style caches. Each call then checks for a matching TEMPLATE node and rebuilds
 * ItemGroupTemplate. ReadItemGroup is then called once per ItemGroupType, and it sets the matching
 * Has flag for each group it adds. Set ScaleRatio before calling Read, because sizes and fonts are
 * scaled as they are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using CFControlsExtender.Interfaces;

namespace CFControlsExtender.ItemsBuilder
{
	/// <summary>
	/// Container for all graphic and style definitions of the of the Carousel items.
	/// </summary>
	public class TemplateContainer : ITemplateContainer
	{
		#region Public properties

		/// <summary>
		/// Keyed by font id, plus a fallback entry under the CacheKeys._Default key; built once and
		/// shared by every later Read.
		/// </summary>
		public IDictionary<String, Font> FontCache { get; private set; }

		/// <summary>
		/// Styles keyed by id, plus a fallback under CacheKeys._Default; styles can refer to fonts,
		/// so this cache is filled after FontCache.
		/// </summary>
		public IDictionary<String, StyleItem> StyleCache { get; private set; }

		public ItemGroupTemplate ItemGroupTemplate { get; private set; }

		/// <summary>
		/// Multiplier applied to sizes, positions and fonts while reading; changing it after a Read
		/// does not rescale what was already loaded.
		/// </summary>
		public PointF ScaleRatio { get; set; }

		/// <summary>
		/// Each Has flag is true only when the group of that type was enabled and added to
		/// ItemGroupTemplate.ItemGroups during the last Read.
		/// </summary>
		public Boolean HasDefault { get; private set; }

		public Boolean HasAlternate { get; private set; }

		public Boolean HasHeader { get; private set; }

		public Boolean HasFooter { get; private set; }

		public Boolean HasSelected { get; private set; }

		public Boolean HasHighlighted { get; private set; }

		public Boolean HasSelectedHighlighted { get; private set; }

		public Boolean HasDeleter { get; private set; }

		public Boolean HasIndexer { get; private set; }

		public Boolean HasSpacer { get; private set; }

		public Boolean HasFocus { get; private set; }

		public Boolean HasHeaderFocus { get; private set; }

		public Boolean HasFooterFocus { get; private set; }

		/// <summary>
		/// Once true, later Reads skip font and style loading and keep the earlier caches; set it
		/// to false to reload them from a new document.
		/// </summary>
		public Boolean TemplateReadDone { get; set; }

		#endregion //Public propeties

		#region Constructor(s)

		/// <summary>
		/// Creates an empty TemplateContainer, later to be populated by an XML file.
		/// </summary>
		public TemplateContainer()
		{
			// A ratio of (1, 1) leaves all template values at their declared size.
			ScaleRatio = new PointF(1, 1);
		}

		#endregion //Constructor(s)

		#region Public methods

		/// <summary>
		/// Read the ItemGroup template definition from an XML file.
		/// </summary>
		/// <param name="filename">Filename of the XML file to read definition from.</param>
		public void Read(String filename)
		{
			// A null filename is ignored silently, leaving the previous template in place.
			if (filename == null)
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			// With no resolver, external DTDs and entities in the file are not fetched.
			document.XmlResolver = null;
			document.Load(filename);
			Read(document);
		}

		/// <summary>
		/// Read the ItemGroup template definition from an XML document.
		/// </summary>
		/// <param name="document">XML document to read the definition from.</param>
		public void Read(XmlDocument document)
		{
			// Selects the TEMPLATE whose id is "default"; no plugin form is passed to the font
			// reader.
			Read(document, "default", null);
		}

		/// <summary>
		/// Read the ItemGroup template with the name of from an XML document.
		/// </summary>
		/// <param name="document">XML document to read the definition from.</param>
		/// <param name="templateName">Name of the ItemGroup template (id attribute of the TEMPLATE node) to read.</param>
		public void Read(XmlDocument document, String templateName, valleza.Plugins.CFPlugin mainform)
		{
			if (document == null)
			{
				return;
			}

			// Reset template properties
			HasDefault = false;
			// The flags are cleared first so that groups missing from this document do not keep
			// flags from an earlier Read.
			HasAlternate = false;
			HasSelected = false;
			HasHighlighted = false;
			HasSelectedHighlighted = false;
			HasHeader = false;
			HasFooter = false;
			HasIndexer = false;
			HasDeleter = false;
			HasSpacer = false;
			HasFocus = false;
			HasHeaderFocus = false;
			HasFooterFocus = false;

			// Read fonts and styles
			if (TemplateReadDone == false)
			{
				// The fallback entry is added before the document's fonts, so lookups that find no
				// match have something to use.
				FontCache = new Dictionary<String, Font>();
				FontCache.Add(CacheKeys._Default.ToString(), new Font("Arial", 12, FontStyle.Italic));
				XmlReaderHelper.ReadFonts(document, ScaleRatio, FontCache, mainform);

				StyleCache = new Dictionary<String, StyleItem>();
				StyleCache.Add(CacheKeys._Default.ToString(), new StyleItem(Color.Red, CacheKeys._Default.ToString(), ItemAlignment.Center, ItemAlignment.Left, 0, 0, true, "", valleza.Plugins.TextCases.Default));
				XmlReaderHelper.ReadStyles(document, StyleCache, FontCache);

				TemplateReadDone = true;
			}

			// Read ItemGroupTemplate into memory
			this.ItemGroupTemplate = new ItemGroupTemplate();
			// ItemGroupTemplate must already exist here, because CheckItemGroupTemplate writes its
			// properties; a false result means no TEMPLATE matched or its attributes failed to
			// parse.
			if (!CheckItemGroupTemplate(document, templateName))
			{
				throw new FormatException("Input XML is missing the ItemGroupTemplate definition.");
			}

			// Create ItemGroups dictionary and read ItemGroups and ItemObjects into memory
			this.ItemGroupTemplate.ItemGroups = new Dictionary<ItemGroupType, ItemGroup>();
			// The dictionary was just replaced, so each Read starts with no groups; types missing
			// from the document stay absent and their flags stay false.
			ReadItemGroup(document, ItemGroupType.Default, templateName);
			ReadItemGroup(document, ItemGroupType.Alternate, templateName);
			ReadItemGroup(document, ItemGroupType.Selected, templateName);
			ReadItemGroup(document, ItemGroupType.Highlighted, templateName);
			ReadItemGroup(document, ItemGroupType.SelectedHighlighted, templateName);
			ReadItemGroup(document, ItemGroupType.Header, templateName);
			ReadItemGroup(document, ItemGroupType.Footer, templateName);
			ReadItemGroup(document, ItemGroupType.Indexer, templateName);
			ReadItemGroup(document, ItemGroupType.Deleter, templateName);
			ReadItemGroup(document, ItemGroupType.Spacer, templateName);
			ReadItemGroup(document, ItemGroupType.Focus, templateName);
			ReadItemGroup(document, ItemGroupType.HeaderFocus, templateName);
			ReadItemGroup(document, ItemGroupType.FooterFocus, templateName);
		}

		#endregion //Public methods

		#region Private methods

		/// <summary>
		/// Copies the attributes of the first matching TEMPLATE into ItemGroupTemplate and returns
		/// true; it returns false if none matches or parsing fails.
		/// </summary>
		private Boolean CheckItemGroupTemplate(XmlNode document, String templateName)
		{
			XmlNodeList templates = document.SelectNodes("//TEMPLATES/TEMPLATE");
			if (templates == null)
			{
				return false;
			}

			foreach (XmlNode template in templates)
			{
				try
				{
					// A TEMPLATE matches when its id equals templateName ignoring case, or when it
					// has no id at all. For example, a template with no id is chosen even for the
					// name "default".
					if (!(XmlReaderHelper.GetNodeAttribute(template, "id") == null) && XmlReaderHelper.GetNodeAttribute(template, "id").ToLower() != templateName.ToLower())
					{
						continue;
					}
					ItemGroupTemplate.IsSelectable = XmlReaderHelper.GetBooleanValue(XmlReaderHelper.GetNodeAttribute(template, "selectable"), false);
					// The baseSize string is parsed and scaled by ScaleRatio; a value that does
					// not parse throws into the catch below.
					ItemGroupTemplate.Size = XmlReaderHelper.GetSizeValue(XmlReaderHelper.GetNodeAttribute(template, "baseSize"), ScaleRatio);
					ItemGroupTemplate.Layout = XmlReaderHelper.GetLayoutTypeValue(XmlReaderHelper.GetNodeAttribute(template, "layout"));
					ItemGroupTemplate.Orientation = XmlReaderHelper.GetOrientationValue(XmlReaderHelper.GetNodeAttribute(template, "orientation"));
					ItemGroupTemplate.Scrollbar = XmlReaderHelper.GetNodeAttribute(template, "scrollbarStyleId");
					return true;
				}
				catch (Exception ex)
				{
					// The error is shown to the user instead of being raised, and the false result
					// makes Read throw a FormatException.
					MessageBox.Show("Wrong ItemGroupTemplate definition.\n" + ex.Message);
					return false;
				}
			}
			// When no TEMPLATE matches, or there are none, Read throws.
			return false;
		}

		/// <summary>
		/// Builds one ItemGroup of the given type from every matching TEMPLATE and records it in
		/// ItemGroupTemplate.ItemGroups.
		/// </summary>
		private void ReadItemGroup(XmlNode document, ItemGroupType type, String templateName)
		{
			XmlNodeList templates = document.SelectNodes("//TEMPLATES/TEMPLATE");
			if (templates == null)
			{
				return;
			}

			foreach (XmlNode template in templates)
			{
				// Uses the same matching rule as CheckItemGroupTemplate, but it does not stop at
				// the first match; it visits every matching template.
				if (!(XmlReaderHelper.GetNodeAttribute(template, "id") == null) && XmlReaderHelper.GetNodeAttribute(template, "id").ToLower() != templateName.ToLower())
				{
					continue;
				}

				// Get the ItemGroup node by its type
				XmlNode itemGroup = template.SelectSingleNode(String.Format("ITEMGROUP[@type='{0}']", type));
				// The node is found by the enum name in the type attribute, for example
				// type='Header'. If one matching template lacks that group, the whole search for
				// this type ends here.
				if (itemGroup == null)
				{
					return;
				}

				// Read ItemGroup
				try
				{
					// A group with no enabled attribute counts as enabled; enabled="false" skips
					// it, so it is not added and its flag stays false.
					if (XmlReaderHelper.GetBooleanValue(XmlReaderHelper.GetNodeAttribute(itemGroup, "enabled"), true))
					{
						ItemGroup newItemGroup = new ItemGroup();
						newItemGroup.Size = XmlReaderHelper.GetSizeValue(XmlReaderHelper.GetNodeAttribute(itemGroup, "size"), ScaleRatio);
						newItemGroup.Location = XmlReaderHelper.GetPointValue(XmlReaderHelper.GetNodeAttribute(itemGroup, "position"), ScaleRatio);
						newItemGroup.Option = XmlReaderHelper.GetNodeAttribute(itemGroup, "option");
						XmlReaderHelper.ReadItems(itemGroup, newItemGroup, ScaleRatio, StyleCache);
						// If a second matching template defines the same type, Add throws, and the
						// catch below reports it and keeps the first group.
						this.ItemGroupTemplate.ItemGroups.Add(type, newItemGroup);
						switch (type)
						{
							case ItemGroupType.Default:
								HasDefault = true;
								break;
							case ItemGroupType.Alternate:
								HasAlternate = true;
								break;
							case ItemGroupType.Selected:
								HasSelected = true;
								break;
							case ItemGroupType.Highlighted:
								HasHighlighted = true;
								break;
							case ItemGroupType.SelectedHighlighted:
								HasSelectedHighlighted = true;
								break;
							case ItemGroupType.Header:
								HasHeader = true;
								break;
							case ItemGroupType.Footer:
								HasFooter = true;
								break;
							case ItemGroupType.Indexer:
								HasIndexer = true;
								break;
							case ItemGroupType.Deleter:
								HasDeleter = true;
								break;
							case ItemGroupType.Spacer:
								HasSpacer = true;
								break;
							case ItemGroupType.Focus:
								HasFocus = true;
								break;
							case ItemGroupType.HeaderFocus:
								HasHeaderFocus = true;
								break;
							case ItemGroupType.FooterFocus:
								HasFooterFocus = true;
								break;
						}
					}
				}
				catch (Exception ex)
				{
					// After the message, the next template is tried; groups added before the
					// failure remain.
					MessageBox.Show(String.Format("Wrong ItemGroup definition for type {0}.\n", type) + ex.Message);
					continue;
				}
			}
		}

		#endregion //Private methods
	}
}
