/*
 * Defines a Bluetooth interface base class that subclasses override, plus the parameter and device
 * records passed to it. Every method of the base class returns BTError.GENERIC and both status
 * properties return false, so a caller sees an unavailable stack until a subclass replaces them.
 * WriteLog appends short messages to bluetooth.log under DataFolder and swallows its own failures.
 */
using System;
using System.IO;

namespace valleza.Plugins.Bluetooth
{
	public class InitParams
	{
		public string DevName;
		public string ActivationKey;
		public bool DiscoverableAndPairable;
		public string InitKey;

		/// <summary>
		/// InitKey is not set here and stays null, while the other strings start empty and
		/// discovery and pairing are on.
		/// </summary>
		public InitParams()
		{
			DevName = "";
			ActivationKey = "";
			DiscoverableAndPairable = true;
		}

		/// <summary>
		/// ActivationKey and InitKey stay null with this overload, unlike the parameterless one,
		/// which sets ActivationKey to an empty string.
		/// </summary>
		public InitParams(string devname, bool discoverablepairable)
		{
			DevName = devname;
			DiscoverableAndPairable = discoverablepairable;
		}
	}

	public class DeviceInfo
	{
		public ulong Handle;
		public string BdName;
		public string BdAddr;
		public bool SupportsPBAP;
		public bool IsDefault;

		/// <summary>
		/// Handle stays 0 and the address starts in the all-zero colon form, so code reading BdAddr
		/// gets a string rather than null.
		/// </summary>
		public DeviceInfo()
		{
			BdName = "";
			BdAddr = "00:00:00:00:00:00";
		}

		/// <summary>
		/// The uint handle is widened into the ulong field, so handles from this overload fit in 32
		/// bits.
		/// </summary>
		public DeviceInfo(uint hdl, string bdname, string bdaddr)
		{
			Handle = hdl;
			BdName = bdname;
			BdAddr = bdaddr;
		}
	}

	public class CFBluetooth
	{
		public CFBluetoothPhone Phone;
		public CFBluetoothGenAccess General;
		public CFStreamingAudio StreamingAudio;


		public ICFInterfaceSetup ICFSetup;

		/// <summary>
		/// These handlers are static, so every CFBluetooth instance shares them.
		/// </summary>
		public static PhoneEventHandler PhoneEvent;
		public static PIMEventHandler PIMEvent;
		public static CallListEventHandler CallListEvent;
		public static A2DPEventHandler A2DPEvent;

		public CFBluetooth()
		{
			WriteLog("startup");
			// The base objects answer GENERIC, empty or Disabled; a driver assigns its own
			// subclasses over them.
			Phone = new CFBluetoothPhone();
			General = new CFBluetoothGenAccess();
			StreamingAudio = new CFStreamingAudio();
		}


		#region Properties
		/// <summary>
		/// Rebuilt from CFTools.AppDataPath on every read; the folder is not created here.
		/// </summary>
		public static string DataFolder
		{
			get
			{
				return CFTools.AppDataPath + System.IO.Path.DirectorySeparatorChar + "Bluetooth";
			}
		}

		public virtual bool IsInstalled
		{
			get
			{
				return false;
			}
		}
		public virtual bool IsInitialized
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Methods
		public virtual int Initialize(InitParams btInitParams)
		{
			return BTError.GENERIC;
		}

		public virtual int EnableProfile(Profile profile, bool enable)
		{
			return BTError.GENERIC;
		}
		public virtual int Close()
		{
			return BTError.GENERIC;
		}
		public virtual int IssueProfileStatus()
		{
			return BTError.GENERIC;
		}
		public virtual int ResetChip()
		{
			return BTError.GENERIC;
		}
		/// <summary>
		/// Specifies which device to use when recording audio.
		/// </summary>
		public virtual int SetRecordDevice(string deviceName)
		{
			return BTError.GENERIC;
		}
		/// <summary>
		/// Specifies which device to use when playing back audio in a profile
		/// </summary>
		public virtual int SetPlaybackDevice(Profile btProfile, string deviceName)
		{
			return BTError.GENERIC;
		}

		public virtual int CustomCommand(string command, string param)
		{
			return BTError.GENERIC;
		}

		#endregion


		/// <summary>
		/// Null, empty or over-512-character messages are dropped silently; a 600-character entry
		/// writes nothing. Exceptions go to CFTools.writeError rather than the caller, so logging
		/// cannot break the constructor.
		/// </summary>
		public static void WriteLog(string logentry)
		{
			try
			{
				if(logentry == null || string.Compare(logentry, "") == 0) return;
				if(logentry.Length > 512) return;
				string LogFileName = DataFolder + System.IO.Path.DirectorySeparatorChar + "bluetooth.log";
				CFTools.writeModuleLog(logentry, LogFileName);
			}
			catch (Exception exc)
			{
				CFTools.writeError(exc.Message, exc.StackTrace);
			}
		}
	}//class
}
