/*
 * Declares the native Windows Media Format call that creates a metadata editor and hands it back
 * through an out parameter.
 */
using System.Runtime.InteropServices;

namespace WMFSDKWrapper
{
    public class WMFSDKFunctions
    {
        /// <summary>
        /// The uint result is the call's status code, and SetLastError keeps the Win32 error
        /// readable afterwards.
        /// </summary>
        [DllImport("WMVCore.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint WMCreateEditor([MarshalAs(UnmanagedType.Interface)] out IWMMetadataEditor ppMetadataEditor);
    }
}
