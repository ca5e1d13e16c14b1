/*
 * Passes the node straight to SkinPath and adds nothing.
 */
using System.Xml;
namespace valleza.Plugins
{
  public class SkinIcon : SkinPath
  {
    public SkinIcon(XmlNode rootNode)
      : base(rootNode)
    {
    }
  }
}
