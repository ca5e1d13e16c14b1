using System.Collections.Generic;

namespace valleza.Plugins
{
  public class SkinSection : SkinIdElement
  {
    internal Dictionary<string, string> nodes;
    private Dictionary<string, Dictionary<string, SkinControl>> controls;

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
