/*
 * Keeps a skin font node and its attributes, keyed by upper-cased name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace valleza.Plugins
{
  public class SkinFontClass : SkinIdElement
  {
    public Dictionary<string, string> Attributes;
    public XmlNode Node;

    public SkinFontClass(XmlNode node)
      : base(node)
    {
      Attributes = new Dictionary<string, string>();
      this.Node = node;
      foreach (XmlNode aNode in node.SelectNodes("@*"))
      {
        // Two attribute names that differ only in case make Add throw.
        Attributes.Add(aNode.Name.ToUpperInvariant(), aNode.InnerText);
      }
    }
  }
}
