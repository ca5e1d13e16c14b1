/*
 * Passes the node straight to SkinPath and adds nothing.
 */
using System.Xml;
namespace valleza.Plugins
{
  public class SkinImage : SkinPath
  {
    public SkinImage(XmlNode rootNode)
      : base(rootNode)
    {
    }
  }
}
