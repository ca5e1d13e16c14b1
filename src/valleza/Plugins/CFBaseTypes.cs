/*
 * Shared plugin types: the text-case choices that StyleItem and ItemRenderer use, two plain event
 * delegates, and small EventArgs classes that carry a buffer's live flag or a drive letter.
 */
using System;

namespace valleza.Plugins
{
    /// <summary>
    /// Passed with a text to CFTools.ConvertTextCase before item text is drawn.
    /// </summary>
    public enum TextCases { Default, LowerCase, UpperCase, TitleCase }

    public delegate void AudioCmpltHandler(object sender, EventArgs e);

    public delegate void CFNavVoiceEventHandler(object sender, EventArgs e);

    public class CFBufferStatusArgs : EventArgs
    {
        /// <summary>
        /// Public fields set once by the constructor.
        /// </summary>
        public bool live;

        public CFBufferStatusArgs(bool live)
        {
            this.live = live;
        }
    }

    public class CFDriveEventArgs : EventArgs
    {
        public string driveLetter;

        public CFDriveEventArgs(string driveLetter)
        {
            this.driveLetter = driveLetter;
        }
    }

    public class CFPowerModeChangedEventArgs : EventArgs
    {
    }

    // The tags of a file or stream, as the host reads them.
    public class CFTagInformation : EventArgs
    {
    }
}
