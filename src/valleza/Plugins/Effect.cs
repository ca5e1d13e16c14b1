using System.Drawing;

namespace valleza.Plugins
{
	// Moved here from cfplugin_cf2support.cs, which is out of the build until CFPlugin compiles,
	// so that SkinReader (effectsHash) compiles with it.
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
}
