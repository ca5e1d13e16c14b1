/*
 * Holds the description of one skin control: its id, CML action, control type, section, owning
 * plugin and mouse handlers. Every shorter constructor forwards to the eight-argument one, filling
 * what it leaves out with false for disableonly, CFSkinControlType.Button for type, "Main" for
 * sectionID and null for the plugin and both handlers.
 */
using System.Windows.Forms;

namespace valleza.Plugins
{
	public class CFControlDesc
	{
		public CFControlDesc(string id, string cmlAction) : this(id, cmlAction, false, CFSkinControlType.Button, "Main", null, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly) : this(id, cmlAction, disableonly, CFSkinControlType.Button, "Main", null, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type) : this(id, cmlAction, disableonly, type, "Main", null, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type, string sectionID) : this(id, cmlAction, disableonly, type, sectionID, null, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type, CFPlugin plugin) : this(id, cmlAction, disableonly, type, "Main", plugin, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type, string sectionID, CFPlugin plugin) : this(id, cmlAction, disableonly, type, sectionID, plugin, null, null)
		{
		}

		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type, string sectionID, CFPlugin plugin, MouseEventHandler mouseClickHandler) : this(id, cmlAction, disableonly, type, sectionID, plugin, mouseClickHandler, null)
		{
		}

		/// <summary>
		/// The two handlers come last in the opposite order from the fields they fill: the seventh
		/// argument is the click handler and the eighth the mouse-down handler.
		/// </summary>
		public CFControlDesc(string id, string cmlAction, bool disableonly, CFSkinControlType type, string sectionID, CFPlugin plugin, MouseEventHandler mouseClickHandler, MouseEventHandler mouseDownHandler)
		{
			// These starting values are replaced by the arguments straight after, so a null id,
			// cmlAction or sectionID passed in stays null.
			this.id = "";
			this.cmlAction = "";
			this.sectionID = "Main";
			this.id = id;
			this.cmlAction = cmlAction;
			this.disableonly = disableonly;
			this.type = type;
			this.sectionID = sectionID;
			this.plugin = plugin;
			this.mouseDownHandler = mouseDownHandler;
			this.mouseClickHandler = mouseClickHandler;
		}

		public string id;

		public string cmlAction;

		public bool disableonly;

		public CFSkinControlType type;

		public string sectionID;

		public MouseEventHandler mouseClickHandler;

		public MouseEventHandler mouseDownHandler;

		public CFPlugin plugin;
	}
}
