using System.IO;

namespace valleza.Plugins
{
	/// <summary>
	/// Every path is rebuilt on each read, so a change to CFTools.AppDataPath or StartupPath shows
	/// up at once.
	/// </summary>
	public class CFPath
	{
		#region Constructors
		/// <summary>
		/// All members are static, so an instance adds nothing.
		/// </summary>
		public CFPath()
		{
		}
		#endregion

		#region Properties
              
              /// <summary>
              /// Absolute path for the system's config file
              /// </summary>
        	public static string SystemConfigFile
        	{
			get
			{
				// Settings live in a "System" folder under the application data path, e.g.
				// AppDataPath "C:\Data" gives "C:\Data\System\config.xml" on Windows.
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "config.xml";
			}
        	}

        /// <summary>
        /// Absolute path for the system's button action file
        /// </summary>
        public static string SystemButtonActionsFile
        {
            get
            {
                // Same "System" folder as config.xml; the file name must match the one the front
                // end writes.
                return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "buttonactions.xml";
            }
        }

        /// <summary>
        /// Absolute path for the system's setup file
        /// </summary>
		public static string SystemSetupFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "cfsetup.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's exclude locations file
        /// </summary>
		public static string SystemExcludeLocationsFile
		{
			get
			{
				// The path is built by joining strings, so a trailing separator on AppDataPath
				// yields a doubled separator.
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "excludelocations.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's external app file
        /// </summary>
		public static string SystemExternalAppFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "external.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's gesture file
        /// </summary>
		public static string SystemGestureFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "gestures.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's hotkey file
        /// </summary>
		public static string SystemHotkeysFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "hotkeys.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's launch file
        /// </summary>
		public static string SystemLaunchFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "launch.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's radio settings file
        /// </summary>
		public static string SystemRadioFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "radio.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's settings file
        /// </summary>
		public static string SystemSettingsFile
		{
			get
			{
				// Settings are kept in settings.xml here, apart from config.xml and cfsetup.xml.
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "settings.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's throw scrolling settings file
        /// </summary>
		public static string SystemThrowScrollingFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "throwscrolling.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's vfd settings file
        /// </summary>
		public static string SystemVFDFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "vfd.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's weblink setup file
        /// </summary>
		public static string SystemWeblinksFile
		{
			get
			{
				return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "weblinks.xml";
			}
		}

        /// <summary>
        /// Absolute path for the system's removal queue file
        /// </summary>
        public static string SystemRemoveQueueFile
        {
            get
            {
                // Like the other getters, this only builds a path and never checks that the file
                // exists.
                return CFTools.AppDataPath + Path.DirectorySeparatorChar + "System" + Path.DirectorySeparatorChar + "removequeue.xml";
            }
        }

        /// <summary>
        /// Absolute path for the skin folder
        /// </summary>
		public static string SkinFolder
		{
			get
			{
				// Skins sit under StartupPath, not AppDataPath, unlike every settings file above.
				return CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins";
			}
		}
		#endregion
	}
}
