using System;
using System.Collections.Generic;
using System.Xml;

namespace valleza.Plugins
{
  public class SkinSection : SkinIdElement
  {
    internal Dictionary<string, string> sectionAttributes;
    private Dictionary<string, Dictionary<string, SkinControl>> controls;

    /// <summary>
    /// The section's attributes by upper-cased name.
    /// </summary>
    public Dictionary<string, string> Attributes { get => sectionAttributes; set => sectionAttributes = value; }

    /// <summary>
    /// Reads a SECTION or DIALOG node: its attributes, and each child element as a control list
    /// keyed by the element name as written (CONTROLS, SHOWNOWPLAYINGCONTROLS ...), holding its
    /// CONTROL children by upper-cased id. A control without an id, or with an id already in its
    /// list, is logged and skipped.
    /// </summary>
    public SkinSection(XmlNode node) : base(node)
    {
      sectionAttributes = new Dictionary<string, string>();
      controls = new Dictionary<string, Dictionary<string, SkinControl>>();
      foreach (XmlNode aNode in node.SelectNodes("@*"))
      {
        sectionAttributes.Add(aNode.Name.ToUpper(), aNode.InnerText);
      }
      foreach (XmlNode listNode in node.SelectNodes("*"))
      {
        Dictionary<string, SkinControl> controlList;
        if (!controls.TryGetValue(listNode.Name, out controlList))
        {
          controlList = new Dictionary<string, SkinControl>();
          controls.Add(listNode.Name, controlList);
        }
        foreach (XmlNode controlNode in listNode.SelectNodes("CONTROL"))
        {
          try
          {
            SkinControl skinControl = new SkinControl(controlNode);
            if (controlList.ContainsKey(skinControl.Id))
            {
              throw new Exception("Section " + Id + " already contains control id = " + skinControl.Id);
            }
            controlList.Add(skinControl.Id, skinControl);
          }
          catch (Exception ex)
          {
            CFTools.writeError(ex.Message, ex.StackTrace);
          }
        }
      }
    }

    /// <summary>
    /// Returns null, not an empty dictionary, when no control list has this name.
    /// </summary>
    public Dictionary<string, SkinControl> GetControlList(string name)
    {
      if (controls.ContainsKey(name))
      {
        return controls[name];
      }
      else
      {
        return null;
      }
    }
  }
}
