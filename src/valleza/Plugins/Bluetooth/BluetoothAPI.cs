/*
 * Defines base classes for a Bluetooth layer: integer error codes, general adapter access,
 * hands-free phone control and streaming audio, plus two event records. Every operation is
 * virtual, and its default here reports failure or nothing: BTError.GENERIC, an empty string or
 * array, a new DeviceInfo, a Disabled state, or no action for void members. A subclass overrides
 * what it supports, and callers test the returned codes.
 */
using System;

namespace valleza.Plugins.Bluetooth
{
    /// <summary>
    /// Codes are static fields, not const, so they can be reassigned at run time and cannot serve
    /// as switch case labels. NONE is zero and every other code is nonzero.
    /// </summary>
    public class BTError
    {
      	public static Int32 NONE = 0;
      	public static Int32 GENERIC = 1;
        public static Int32 OPERATION_FAILED = 0x1000;
        public static Int32 INCORRECT_STATE = 0x1001;
        public static Int32 INIT_FAILED = 0x2000;
        public static Int32 BS_NOT_INITIALIZED = 0x2001;
        public static Int32 INVALID_PHONE_NUMBER = 0xA020;
        public static Int32 DEVICE_ALREADY_CONNECTED = 0xA060;
        public static Int32 ALREADY_POLLING_HFCONN = 0xA061;
    }

    /// <summary>
    /// Setters and PinCodeReply return GENERIC by default. The getters return an empty string
    /// rather than null.
    /// </summary>
    public class CFBluetoothGenAccess
    {
        public virtual Int32 SetLocalDevName(String strDevName)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 SetConnectability(Boolean pairable, Boolean discoverable)
        {
            return BTError.GENERIC;
        }

        public virtual String GetLocalDevAddress()
        {
            return "";
        }

        public virtual String GetLocalDevName()
        {
            return "";
        }

        public virtual Int32 PinCodeReply(String pincode)
        {
            return BTError.GENERIC;
        }

    }

    /// <summary>
    /// A plain record with public, unchecked fields: an event kind, the phone state, and two string
    /// and two 64-bit integer payload slots. Nothing here says which slots a given event fills.
    /// </summary>
    public class PhoneEventInfo
    {
        public PhoneEvent hf_event;
        public PhoneState hf_state;
        public String str_data;
        public String str_exdata;
        public UInt64 int_data;
        public UInt64 int_exdata;
    }

    public class CFBluetoothPhone
    {
        public virtual PhoneState State
        {
            // Reports Disabled until overridden, so the base phone always looks unavailable.
            get { return PhoneState.Disabled; }
        }

        public virtual Boolean InBandRingTone
        {
            get { return false; }
        }

        public virtual Int32 Connect(bool poll)
        {
            return BTError.GENERIC;
        }

        /// <summary>
        /// Does nothing in the base, so it is safe to call even when no poll was started.
        /// </summary>
        public virtual void CancelPollConnect()
        {
        
        }

        public virtual Int32 Disconnect(bool synchronous)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Dial(String strPhoneNumber)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 HandleCall(PhoneCallAction callaction)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 TransmitDTMF(Byte DTMFCode)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 TransferAudio()
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Pair(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Search(Boolean cancel)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 GetPhonebook()
        {
            return BTError.GENERIC;
        }

        public virtual Int32 GetCallList(CallListType type)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 SetDefaultPhone(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 DeletePhone(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        /// <summary>
        /// Returns a new zero-length array on each call rather than null, so callers can loop over
        /// it directly.
        /// </summary>
        public virtual DeviceInfo[] GetPhones()
        {
            return new DeviceInfo[0];
        }

        /// <summary>
        /// Returns a freshly built DeviceInfo, not null, so a missing default phone cannot be
        /// detected by a null check.
        /// </summary>
        public virtual DeviceInfo GetDefaultPhone()
        {
            return new DeviceInfo();
        }

        /// <summary>
        /// Does nothing in the base for either value of on.
        /// </summary>
        public virtual void AtPollSignalBattery(Boolean on)
        {

        }
    }

    /// <summary>
    /// Same layout as PhoneEventInfo, with A2DP event and state types in place of the phone ones.
    /// </summary>
    public class A2DPEventInfo
    {
        public A2DPEvent a2dp_event;
        public A2DPState a2dp_state;
        public String str_data;
        public String str_exdata;
        public UInt64 int_data;
        public UInt64 int_exdata;
    }

    public class CFStreamingAudio
    {
        /// <summary>
        /// Only chains to the object constructor and holds no state.
        /// </summary>
        public CFStreamingAudio() : base()
        {

        }

        public virtual A2DPState State
        {
            get { return A2DPState.Disabled; }
        }

        public virtual Int32 Connect()
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Disconnect()
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Pair(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 Search(Boolean cancel)
        {
            return BTError.GENERIC;
        }

        /// <summary>
        /// Returns GENERIC for every command until overridden.
        /// </summary>
        public virtual Int32 DoCommand(AVRCPCommand command)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 SetDefaultSource(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        public virtual Int32 DeleteSource(UInt64 hDevHdl)
        {
            return BTError.GENERIC;
        }

        public virtual DeviceInfo[] GetSources()
        {
            return new DeviceInfo[0];
        }

        public virtual DeviceInfo GetDefaultSource()
        {
            return new DeviceInfo();
        }

    }
}
