using System.Collections.Generic;

namespace valleza.Plugins.Bluetooth
{
	/// <summary>
	/// State of the hands-free link and call.
	/// </summary>
	public enum PhoneState
	{
		Disabled,
		Disconnected,
		Connecting,
		Connected,
		IncomingCall,
		OutgoingCall,
		ActiveCall,
		CallOnHold
	}

	/// <summary>
	/// Kind of hands-free event carried by PhoneEventInfo.hf_event.
	/// </summary>
	public enum PhoneEvent
	{
		StateChanged,
		CallerID,
		SignalStrength,
		BatteryLevel,
		SearchResult,
		PairResult,
		Error
	}

	/// <summary>
	/// What HandleCall does with the current call.
	/// </summary>
	public enum PhoneCallAction
	{
		Answer,
		Reject,
		HangUp,
		Hold,
		Resume
	}

	/// <summary>
	/// Which call history GetCallList asks for.
	/// </summary>
	public enum CallListType
	{
		Dialed,
		Received,
		Missed
	}

	/// <summary>
	/// State of the streaming audio link.
	/// </summary>
	public enum A2DPState
	{
		Disabled,
		Disconnected,
		Connecting,
		Connected,
		Streaming,
		Paused
	}

	/// <summary>
	/// Kind of streaming audio event carried by A2DPEventInfo.a2dp_event.
	/// </summary>
	public enum A2DPEvent
	{
		StateChanged,
		TrackInfo,
		SearchResult,
		PairResult,
		Error
	}

	/// <summary>
	/// Remote media command sent by CFStreamingAudio.DoCommand.
	/// </summary>
	public enum AVRCPCommand
	{
		Play,
		Pause,
		Stop,
		Next,
		Previous,
		FastForward,
		Rewind
	}

	/// <summary>
	/// Bluetooth profile switched by CFBluetooth.EnableProfile and SetPlaybackDevice.
	/// </summary>
	public enum Profile
	{
		HandsFree,
		A2DP,
		AVRCP,
		PBAP
	}

	/// <summary>
	/// Receives a hands-free event.
	/// </summary>
	public delegate void PhoneEventHandler(PhoneEventInfo info);

	/// <summary>
	/// Receives the phonebook entries that GetPhonebook asked for.
	/// </summary>
	public delegate void PIMEventHandler(List<Contact> contacts);

	/// <summary>
	/// Receives the call history that GetCallList asked for.
	/// </summary>
	public delegate void CallListEventHandler(CallListType type, List<Contact> calls);

	/// <summary>
	/// Receives a streaming audio event.
	/// </summary>
	public delegate void A2DPEventHandler(A2DPEventInfo info);
}
