using System.Collections;
using System.Drawing;
using static valleza.Plugins.CFControls;

namespace valleza.Plugins
{
	public class Effect
	{
		private string id;
		private Rectangle bounds;
		private string assembly;
		private string parameters;

		public string Id
		{
			get{return id;}
			set{id = value;}
		}

		public Rectangle Bounds
		{
			get{return bounds;}
			set{bounds = value;}
		}

		public string Assembly
		{
			get{return assembly;}
			set{assembly = value;}
		}

		public string Parameters
		{
			get{return parameters;}
			set{parameters = value;}
		}
	}

	public class CFDialogParams
	{
		public CFPlugin dlgowner;
		public string displaytext;
		public string listheader;
		//for CFfileDialog 
		public string param;
		public string param2;
		public bool showfiles;
		public bool browseable;
		public bool showextension;
		public bool enablesubactions;
		//flags to switch on the event passing
		public bool fireforwardback;
		public bool fireplusminus;
		/// <summary>
		/// source path for browsing virtual directories
		/// </summary>
		public string sourcepath;
		public string destpath;

		public int display;

		public CFListViewItem[] listitems;
		/// <summary>
		/// a collection with CFImageLists that get changed when a tab it clicked.
		/// when there is only a single image, then the display will not change on toggle.
		/// </summary>
		public ArrayList listimages;

		/// <summary>
		/// Chains to the string constructor so display defaults to 1 and listheader to "".
		/// </summary>
		public CFDialogParams():this("")
		{}

		public CFDialogParams(string displaytext)
		{
			// Pre-set to "" and then overwritten by the argument, so a null argument still leaves
			// displaytext null.
			this.displaytext = "";
			this.listheader = "";
			this.display = 1;
			this.displaytext = displaytext;
		}

		public CFDialogParams(string displaytext, string defaultvalue)
		{
			this.displaytext = "";
			this.listheader = "";
			this.display = 1;
			this.displaytext = displaytext;
			// The default value goes into param, the same field a file dialog uses for its first
			// parameter.
			this.param = defaultvalue;
		}
	}

	public class CFDialogResults
	{
		public string resulttext;
		public string resultvalue;
		public object resultobject;

		public CFDialogResults()
		{
			resulttext = "";
			resultvalue = "";
		}
	}

	public class CFAppInfo
	{
		public int AppID;
		public string Name;
		public string AppLocation;
		public int Major;
		public int Minor;
		public int Revision;
		public bool requiresrestart;
		public bool requireuninstallsrestart;
		public CFAppFileInfo[] AppFiles;
		public CFAppType AppType;

		/// <summary>
		/// Describes one file of an add-on: where it is copied from and to, whether an existing
		/// file is replaced, and whether it gets registered.
		/// </summary>
		public struct CFAppFileInfo
		{
			public bool register;
			public bool overwrite;
			public string source;
			public string destination;
		}

		/// <summary>
		/// The numeric values are explicit; keep them fixed if they are stored or exchanged as
		/// integers.
		/// </summary>
		public enum CFAppType : int
		{
			Plugin = 0,
			Bluetooth = 1, 
			Mixer = 2,
			Radio = 3,
			TTS = 4,
			VoiceRec = 5,
			Skin = 6,
		}
	}

	public struct MixerDeviceInput
	{
		/// <summary>
		/// display name
		/// </summary>
		public string Name;
		/// <summary>
		/// device name (non localized id)
		/// </summary>
		public string MixerDevice;
		/// <summary>
		/// input name (non localized id)
		/// </summary>
		public string MixerInput;
		public int MixerDeviceIndex;
		public int MixerInputIndex;
		/// <summary>
		/// in % (0-100)
		/// </summary>
		public int MinVolume;
		public int MaxVolume;
	}
}
