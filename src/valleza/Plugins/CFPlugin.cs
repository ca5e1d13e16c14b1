/*
 * Holds the plugin base class's shared plumbing. It builds a tab-ordered list of navigable
 * buttons, picks a plugin skin folder through a chain of fallbacks, reads serial port friendly
 * names from the registry, raises host events inside the plugin, and forwards plugin requests to
 * the host. Nearly every forwarding method goes through the static mainClass reference. When
 * mainClass is null or the call throws, these methods return a fixed default such as null, false,
 * Normal, NOTHING or Cancel; most log the exception through CFTools.writeError, but the dialog
 * calls drop it silently. The CF_systemCommand and CF_systemDisplayDialog overloads all reduce to
 * one full-parameter version each, filling the omitted arguments with defaults.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Net.Sockets;
using System.IO;
using Microsoft.Win32;
using valleza.Plugins;
using static valleza.Plugins.CFControls;

namespace valleza.Plugins
{	
	/// <summary>
	/// The base class for all CF plugins.
	/// </summary>
	public abstract partial class CFPlugin : CFForm
	{		
        /// <summary>
        /// Rebuilds buttonIndexes only when it is still null or forceRefresh is true, so repeated
        /// calls reuse the first result. Candidates are enabled buttons whose array positions are
        /// collected, paired with their TabIndex and sorted with TabIndexComparer. buttonStartIndex
        /// and buttonEndIndex then hold the array positions of the first and last sorted entries.
        /// When restriction flag 4 is set, the method returns at once and every field keeps its
        /// earlier value.
        /// </summary>
        internal void InitButtonArray(bool forceRefresh, bool usedefaultbuttonlocation)
        {
            if (CFRestrictions.Flags.IsSet(4)) { return; }

            try
            {
                if (buttonIndexes == null || forceRefresh)
                {
                    setButtonDefaultLocations(usedefaultbuttonlocation);
                    buttonLocation = 1;
                    ArrayList tempButton = new ArrayList();

                    // The full type name is lowercased before the comparison, so only a form of
                    // type valleza.CFMain, in any casing, takes the main-screen branches. Every
                    // other plugin type uses the first loop.
                    if (this.GetType().ToString().ToLower() != "valleza.cfmain")
                    {
                        // Regular Plugin - Get all enabled buttons with a non-zero tab index
                        for (int i = 0; i < buttonArray.Length; i++)
                        {
                            // For ordinary plugins, any nonzero TabIndex qualifies, so negative
                            // tab indexes are included. Both main-screen branches instead require
                            // TabIndex > 0.
                            if (buttonArray[i].buttonEnabled && buttonArray[i].TabIndex != 0)
                                tempButton.Add(i);
                        }

                    }
                    else
                    { 
                        // The front and rear main screens split the same button set. Buttons whose
                        // CMLAction starts with Valleza.Main.Button or Valleza.Main.Page go only
                        // to the rear list, and all other non-empty actions go only to the front
                        // list. StartsWith is case-sensitive here, so a lowercase prefix counts as
                        // a front-screen action.
                        if (!rearScreen)
                        {
                            // Front Main Screen - Get all buttons except Valleza.Main.Button.* and Valleza.Main.Page.*
                            for (int i = 0; i < buttonArray.Length; i++)
                            {
                                if (buttonArray[i].CMLAction != "" && !buttonArray[i].CMLAction.StartsWith("Valleza.Main.Button") && !buttonArray[i].CMLAction.StartsWith("Valleza.Main.Page") && buttonArray[i].buttonEnabled && buttonArray[i].TabIndex > 0)
                                    tempButton.Add(i);
                            }
                        }
                        else
                        {
                            // Rear Main Screen - Get only the buttons with Valleza.Main.Button.* and Valleza.Main.Page.* tags
                            for (int i = 0; i < buttonArray.Length; i++)
                            {
                                // An empty CMLAction never starts with either prefix, so the rear
                                // branch needs no separate empty-string test.
                                if (buttonArray[i].CMLAction.StartsWith("Valleza.Main.Button") || buttonArray[i].CMLAction.StartsWith("Valleza.Main.Page"))
                                {
                                    if (buttonArray[i].buttonEnabled && buttonArray[i].TabIndex > 0)
                                        tempButton.Add(i);
                                }
                            }
                        }
                    }

                    buttonIndexes = new CFButtonIndexes[tempButton.Count];
                    
                    for (int i = 0; i < tempButton.Count; i++)
                    {
                        // tempButton stores boxed ints, and converting each through ToString and
                        // int.Parse recovers the array position.
                        buttonIndexes[i].index = int.Parse(tempButton[i].ToString());
                        buttonIndexes[i].tabindex = buttonArray[buttonIndexes[i].index].TabIndex;
                    }

                    // With no qualifying buttons, buttonIndexes becomes an empty array, but
                    // buttonStartIndex and buttonEndIndex keep the values from the previous build.
                    if (buttonIndexes.Length > 0)
                    {
                        Array.Sort(buttonIndexes, new TabIndexComparer());
                        buttonStartIndex = buttonIndexes[0].index;
                        buttonEndIndex = buttonIndexes[buttonIndexes.Length - 1].index;

                    }
                }
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }
        }


        /// <summary>
        /// Returns whatever the host reports as its main form, or null when there is no host or the
        /// host call throws.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CFPlugin GetMainForm()
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    return CFPlugin.mainClass.CF_Main_getMainForm();
                }
                else { return null; }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
            return null;            
        }

        /// <summary>
        /// Same pattern as GetMainForm, but asks the host for the rear form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CFPlugin GetRearForm()
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    return CFPlugin.mainClass.CF_Main_getRearForm();
                }
                else { return null; }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
            return null;
        }

        /// <summary>
        /// Looks a plugin form up by name through the host. A missing host or an exception yields
        /// null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public CFPlugin GetPluginForm(String pluginname)
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    return mainClass.CF_Main_getPluginForm(pluginname);
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
            return null;
        }
        
        /// <summary>
        /// Walks three key levels under HKLM SYSTEM\CURRENTCONTROLSET\ENUM, descending from each
        /// child key to its children and then to theirs. An instance qualifies when its Class is
        /// PORTS or VSPORTS, or its ClassGUID equals the GUID below, all compared
        /// case-insensitively. For a qualifying instance, the PortName value under its Device
        /// Parameters subkey is mapped to its FriendlyName. Any exception stops the walk, and the
        /// partly filled table is still returned.
        /// </summary>
        private static System.Collections.Hashtable getSerialPortFriendlyNames()
        {
            System.Collections.Hashtable hashSP = new System.Collections.Hashtable();
            try
            {
                String oPorts = "PORTS";
                String vsPorts = "VSPORTS";
                String myGUID = "{4D36E978-E325-11CE-BFC1-08002BE10318}";

                Microsoft.Win32.RegistryKey rk2 = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CURRENTCONTROLSET\ENUM");
                String[] hkey1 = rk2.GetSubKeyNames();

                for (int i = 0; i < hkey1.Length; i++)
                {
                    Microsoft.Win32.RegistryKey rk3 = rk2.OpenSubKey(hkey1[i]);
                    String[] hkey2 = rk3.GetSubKeyNames();

                    for (int ii = 0; ii < hkey2.Length; ii++)
                    {
                        Microsoft.Win32.RegistryKey rk4 = rk3.OpenSubKey(hkey2[ii]);
                        String[] hkey3 = rk4.GetSubKeyNames();

                        for (int iii = 0; iii < hkey3.Length; iii++)
                        {
                            Microsoft.Win32.RegistryKey rk5 = rk4.OpenSubKey(hkey3[iii]);

                            String pClass = (String)rk5.GetValue("Class");
                            String pGuid = (String)rk5.GetValue("ClassGUID");

                            // Both sides are uppercased, so a stored class of Ports or ports
                            // matches just as PORTS does.
                            if ((pClass != null && pClass.ToUpper() == oPorts.ToUpper()) || (pGuid != null && pGuid.ToUpper() == myGUID.ToUpper()) || (pClass != null && pClass.ToUpper() == vsPorts.ToUpper()))
                            {
                                String fdName = (String)rk5.GetValue("FriendlyName");

                                Microsoft.Win32.RegistryKey rk6 = rk5.OpenSubKey(@"Device Parameters");
                                if (rk6 != null)
                                {
                                    String key = (String)rk6.GetValue("PortName");                                    

                                    // An entry is added only when PortName contains COM anywhere
                                    // once uppercased and a FriendlyName exists. For example,
                                    // PortName COM3 with FriendlyName set is kept, while an
                                    // instance with no FriendlyName is skipped.
                                    if ((key != null && key.ToUpper().IndexOf("COM") != -1) && fdName != null)
                                    {
                                        // Hashtable.Add throws on a duplicate key, so an existing
                                        // entry is removed first. This means the last instance
                                        // found for a port name wins.
                                        if (hashSP.Contains(key)) { hashSP.Remove(key); }
                                        hashSP.Add(key, fdName);
                                    }
                                    rk6.Close();
                                }                                
                            }
                            rk5.Close();
                        }
                        rk4.Close();
                    }
                    rk3.Close();
                }
                rk2.Close();
            }
            catch (Exception ex) { CFTools.writeError(ex.Message, ex.StackTrace); }

            // Keys keep the PortName casing exactly as stored in the registry.
            return hashSP;
        }
        
        /// <summary>
        /// Builds the path StartupPath/Plugins/&lt;plugin&gt;/Skins/&lt;skin&gt; and tests whether
        /// each candidate folder exists. It tries the configured skin first, then Clean, Aura, Onyx
        /// WS Night and Onyx WS Day in that order, stopping at the first folder that exists. If
        /// none exists, it falls back to scanning the Skins folder.
        /// </summary>
        private void CheckPluginSkin()
        {
            // When restriction flag 8 is set, nothing is logged and pluginSkin and pluginSkinPath
            // keep their current values.
            if (CFRestrictions.Flags.IsSet(8)) { return; }
            CFTools.writeLog("CFPLUGIN", "CheckPluginSkin", "");                    
            pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;
            
            if (!Directory.Exists(CF_params.pluginSkinPath))
            {
                pluginSkin = "Clean";
                pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;                                

                if (!Directory.Exists(CF_params.pluginSkinPath))
                {
                    pluginSkin = "Aura";
                    pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;                    
                    
                    if (!Directory.Exists(CF_params.pluginSkinPath))
                    {
                        pluginSkin = "Onyx WS Night";
                        pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;                        

                        if (!Directory.Exists(CF_params.pluginSkinPath))
                        {
                            pluginSkin = "Onyx WS Day";
                            pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin;                            

                            if (!Directory.Exists(CF_params.pluginSkinPath))
                            {

                                // If the plugin has no Skins folder at all, the scan is skipped
                                // and the final skin.xml check decides the outcome.
                                if (Directory.Exists(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins"))
                                {
                                    DirectoryInfo folderInfo = new DirectoryInfo(CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins");
                                    // The loop takes the first subfolder, in GetDirectories order,
                                    // that contains skin.xml. If no subfolder has one, the last
                                    // folder visited stays assigned and the check below then
                                    // rejects it.
                                    foreach (System.IO.DirectoryInfo d in folderInfo.GetDirectories())
                                    {
                                        pluginSkin = d.Name;
                                        pluginSkinPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + plugin + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + pluginSkin;
                                        if (File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "skin.xml")) { break; }
                                    }
                                }

                                // The named fallbacks above only need their folder to exist, but
                                // this last step requires skin.xml to be present. When it fails,
                                // the skin becomes Unknown with an empty path.
                                if (!File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "skin.xml"))
                                {
                                    CFTools.writeLog("CFPLUGIN", "CheckPluginSkin", "ERROR: NO VALID PLUGIN SKIN PATH");
                                    pluginSkin = "Unknown";
                                    pluginSkinPath = "";
                                    return;
                                }
                            }                           
                        }
                    }
                }
            }

            CFTools.writeLog("CFPLUGIN", "CheckPluginSkin", "Skin = " + pluginSkin + ", Skin Path = " + pluginSkinPath);
        }
        /// <summary>
        /// Focuses the first advanced list when there is one, otherwise the first list view. If
        /// both arrays are empty, nothing happens.
        /// </summary>
        public void CF_setListFocus()
        {
            try
            {
                if (advancedlistArray.Length >= 1) { advancedlistArray[0].Focus(); }
                else if (listviewArray.Length >= 1) { listviewArray[0].Focus(); }
            } catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
        }
		#region Events Sent From Main CF's That Get Fired Within The Plugins
		/// <summary>
		/// Each fire method below raises its event only when a handler is attached and passes this
		/// plugin as sender, so a plugin with no subscribers ignores the call. The host calls these
		/// methods to deliver its notifications.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireBufferStatus(bool live)
		{
			if(StatusEvent != null)
			{
				StatusEvent(this, new CFBufferStatusArgs(live));
			}
		}
		/// <summary>
		/// The drive letter is wrapped in CFDriveEventArgs exactly as received; CF_fireDiscRemoved
		/// does the same.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireDiscInserted(string driveletter)
		{
			if(DriveInserted != null)
			{
				DriveInserted(this, new CFDriveEventArgs(driveletter));  
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireDiscRemoved(string driveletter)
		{
			if(DriveRemoved != null)
			{
				DriveRemoved(this, new CFDriveEventArgs(driveletter));
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireConnectionEstablished()
		{
			if(ConnectionEstablished != null)
			{
				ConnectionEstablished(this, new EventArgs());
			}		
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireConnectionError()
		{
			if(ConnectionError != null)
			{
				ConnectionError(this, new EventArgs());
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireConnectionLost()
		{
			if(ConnectionLost != null)
			{
				ConnectionLost(this, new EventArgs());
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireTrackPositionChanged(int trackPosition)
		{
			if(TrackPositionChanged != null)
			{
				TrackPositionChanged(this, new TrackPositionChangedArgs(trackPosition));
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireNextTrack()
		{
			if(NextTrack != null)
			{
				NextTrack(this, new EventArgs());
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_firePreviousTrack()
		{
			if(PreviousTrack != null)
			{
				PreviousTrack(this, new EventArgs());
			}		
		}
		/// <summary>
		/// The host's PowerModeChangedEventArgs is passed on unchanged rather than copied into new
		/// arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_firePowerModeChange(PowerModeChangedEventArgs e)
		{
			if(PowerModeChanged != null)
			{
				PowerModeChanged(this, e);
			}		
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireCFPowerModeChange(CFPowerModeChangedEventArgs e)
		{
			if(CFPowerModeChanged != null)
			{
				CFPowerModeChanged(this, e);
			}		
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireApplicationLoaded()
		{
			if(ApplicationLoaded != null)
			{
				ApplicationLoaded(this, new EventArgs());
			}		
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CF_fireApplicationClosing()
		{
			if(ApplicationClosing != null)
			{
				ApplicationClosing(this, new EventArgs());
			}
		}
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_fireSpeechComplete()
        {
            if (SpeechCompleted != null)
            {
                SpeechCompleted(this, new EventArgs());
            }
        }
        /// <summary>
        /// Unlike the other fire methods, this invokes the handler with the playlist array and push
        /// flag directly, with no sender argument.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_firePlaylistLoaded(CFListViewItem[] playlist, bool push)
        {
            if (PlaylistLoaded != null) { PlaylistLoaded(playlist, push); }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_fireAudioStreamDataChange(CFTagInformation e)
        {
            if (TagInformationRecieved != null)
            {
                TagInformationRecieved(this, e);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_fireAudioStreamMessageChange(String e)
        {
            if (AudioMessageRecieved != null)
            {
                AudioMessageRecieved(this, e);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_firePluginEvent(CFPluginEventArgs e)
        {
            if(PluginEvent!=null)
            {
                PluginEvent(this,e);
            }
        }
		#endregion Events Sent From Main CF's That Get Fired Within The Plugins
        #region ValleZa Specific Subs That Can Be Accessed By The Plugins 
        /// <summary>
        /// Starts from Normal, so Normal is returned whenever there is no host or the host call
        /// throws.
        /// </summary>
        public CFPlugin.FormWindowState CF_getWindowState()
        {
            CFPlugin.FormWindowState current = CFPlugin.FormWindowState.Normal;

            try
            {
                if (CFPlugin.mainClass != null)
                {
                    current = CFPlugin.mainClass.CF_Main_getWindowState();
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }

            return current;
        }
        public void CF_setWindowState(CFPlugin.FormWindowState state)
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    CFPlugin.mainClass.CF_Main_setWindowState(state);
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
        }
        /// <summary>
        /// Toggling Enabled off and then on restarts the timer's countdown. It only happens when
        /// WindowUnderMouse is nonzero and a timer exists.
        /// </summary>
        public void CF_resetAutoHideTimer()
        {
            try
            {
                if (WindowUnderMouse != 0 && autoHideTimer != null)
                {
                    autoHideTimer.Enabled = false;
                    autoHideTimer.Enabled = true;
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
        }
        /// <summary>
        /// param1 is set to an empty string first, so the out value is always assigned. A missing
        /// host or an exception leaves the result as NOTHING with param1 empty.
        /// </summary>
        public CF_Actions CF_systemGetCurrentLocation(out string param1)
        {
            param1 = "";
            CF_Actions act = CF_Actions.NOTHING;

            try
            {
                if (CFPlugin.mainClass != null)
                {
                    act = CFPlugin.mainClass.CF_Main_getCurrentLocation(out param1);
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }
            return act;
        }
        /// <summary>
        /// Never returns null. If there is no host, the host returns null, or the call throws, an
        /// Arial font with the requested size and style is created instead.
        /// </summary>
        public Font CF_getFont(string fontname, float fontsize, FontStyle fontstyle)
        {
            Font f = null;

            try{
                    if (CFPlugin.mainClass != null)
                    {
                        f = CFPlugin.mainClass.CF_Main_getFont(fontname, fontsize, fontstyle);
                    }
            } catch(Exception e) { CFTools.writeError(e.Message, e.StackTrace); }

            if (f == null) { f = new Font("Arial", fontsize, fontstyle); }

            return f;
        }
        /// <summary>
        /// These shorter overloads pad the missing parameters with empty strings and call the
        /// five-parameter version.
        /// </summary>
        public void CF_systemCommand(CF_Actions command)
        {
            CF_systemCommand(command, "", "", "", "");
        }
        public void CF_systemCommand(CF_Actions command, string param1)
        {
            CF_systemCommand(command, param1, "", "", "");
        }
        public void CF_systemCommand(CF_Actions command, string param1, string param2)
        {
            CF_systemCommand(command, param1, param2, "", "");
        }
        public void CF_systemCommand(CF_Actions command, string param1, string param2, string param3)
        {
            CF_systemCommand(command, param1, param2, param3, "");
        }
        /// <summary>
        /// Forwards the command to the host, possibly tagging it for a rear display first. Tagging
        /// happens only when CF_displayHooks.rearScreen is true and, after lowercasing, no
        /// parameter equals disablerearcheck or contains screen or zone. In that case, the first
        /// empty parameter is set to rearscreen followed by displayNumber minus 1. In every other
        /// case, the parameters are forwarded unchanged.
        /// </summary>
        public void CF_systemCommand(CF_Actions command, string param1, string param2, string param3, string param4)
        {
            // Restriction flag 12 stops the command from being forwarded; it is then dropped
            // without logging.
            if (CFRestrictions.Flags.IsSet(12)) { return; }

            try
            {
                if (CFPlugin.mainClass != null)
                {
                    if (CF_displayHooks.rearScreen  && param1.ToLower() != "disablerearcheck" && param2.ToLower() != "disablerearcheck" && param3.ToLower() != "disablerearcheck" && param4.ToLower() != "disablerearcheck" && param1.ToLower() != "frontscreen" && param2.ToLower() != "frontscreen" && param3.ToLower() != "frontscreen" && param4.ToLower() != "frontscreen" && param1.ToLower().IndexOf("screen") == -1 && param2.ToLower().IndexOf("screen") == -1 && param3.ToLower().IndexOf("screen") == -1 && param4.ToLower().IndexOf("screen") == -1 && param1.ToLower().IndexOf("zone") == -1 && param2.ToLower().IndexOf("zone") == -1 && param3.ToLower().IndexOf("zone") == -1 && param4.ToLower().IndexOf("zone") == -1)
                    {
                        if (param1.ToLower().IndexOf("rearscreen") == -1 && param2.ToLower().IndexOf("rearscreen") == -1 && param3.ToLower().IndexOf("rearscreen") == -1 && param4.ToLower().IndexOf("rearscreen") == -1)
                        {
                            // For example, with displayNumber 3 and params ("play", "", "", ""),
                            // param2 becomes rearscreen2. If all four parameters are already
                            // filled, no tag is added.
                            if (param1 == "" || param1 == null) { param1 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                            else if (param2 == "" || param2 == null) { param2 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                            else if (param3 == "" || param3 == null) { param3 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                            else if (param4 == "" || param4 == null) { param4 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                        }
                        else if (param1.ToLower() == "rearscreen") { param1 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                        else if (param2.ToLower() == "rearscreen") { param2 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                        else if (param3.ToLower() == "rearscreen") { param3 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                        else if (param4.ToLower() == "rearscreen") { param4 = "rearscreen" + (CF_displayHooks.displayNumber - 1).ToString(); }
                    }

                    // The host receives the command whether or not a rear tag was added. An
                    // exception thrown above is logged and stops the command from being sent.
                    CFPlugin.mainClass.CF_Main_systemCommands(command, param1, param2, param3, param4);                                        
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }            
        }
        public CFComPort[] CF_getSerialPorts()
        {
            return CFS_getSerialPorts();
        }
        /// <summary>
        /// Returns false when there is no host or the host call throws.
        /// </summary>
        public Boolean CF_getGPSVisible()
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    return CFPlugin.mainClass.CF_Main_getGPSVisible();
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }

            return false;
        }
        public Boolean CF_getMuteStatus()
        {
            return CF_getMuteStatus(-1);
        }
        /// <summary>
        /// Returns the host's mute state for the given zone. The one-argument overload passes -1.
        /// The result is false when there is no host or the call fails.
        /// </summary>
        public Boolean CF_getMuteStatus(int zone)
        {
            try
            {
                if (CFPlugin.mainClass != null)
                { 
                    return CFPlugin.mainClass.CF_Main_getMute(zone);
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }

            return false;
        }
        /// <summary>
        /// Reports the host's connection state, with false whenever the host is missing or the call
        /// throws.
        /// </summary>
        public Boolean CF_getConnectionStatus()
        {
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    return CFPlugin.mainClass.CF_connectionEstablished();
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); return false; }
         
            return false;
        }
        public Rectangle CF_createRect(int x, int y, int width, int height)
        {
            return CF_createRect(new Rectangle(x, y, width, height), false);
        }
        public Rectangle CF_createRect(Rectangle rect)
        {
            return CF_createRect(rect, false);
        }
        /// <summary>
        /// Scales a skin-space rectangle by the current display's width and height ratios. The
        /// ratios come from the plugin's own skin reader when it has one, otherwise from the global
        /// SkinReader, and they are stored in widthRatios and heightRatios as a side effect.
        /// Display numbers are 1-based because ratio index 0 belongs to display 1. Each product is
        /// truncated by the int cast. Any exception returns an empty rectangle at 0,0.
        /// </summary>
        public Rectangle CF_createRect(Rectangle rect, bool applydisplaynumber)
        {
            Rectangle tempRect = new Rectangle(0, 0, 0, 0);
            try
            {                
                widthRatios = (pluginSkinReader == null ? SkinReader.m_widthRatio : pluginSkinReader.skinWidthRatio);
                heightRatios = (pluginSkinReader == null ? SkinReader.m_heightRatio : pluginSkinReader.skinHeightRatio);
                double widthRatio = widthRatios[currentDisplayNumber - 1];
                double heightRatio = heightRatios[currentDisplayNumber - 1];

                if (!applydisplaynumber)
                {
                    // Example: a width ratio of 1.25, a height ratio of 1.25 and rect (100, 40,
                    // 200, 80) give (125, 50, 250, 100).
                    tempRect = new Rectangle((int)(rect.X * widthRatio), (int)(rect.Y * heightRatio), (int)(rect.Width * widthRatio), (int)(rect.Height * heightRatio));
                }
                else
                {
                    // In desktop coordinates, the skin's screen offset and the target screen's
                    // bounds origin are added to the position only, never to the size. Example: a
                    // scaled X of 125, m_screenBoundsX 0 and a screen at X 1024 give X 1149.
                    tempRect = new Rectangle((int)(rect.X * widthRatio) + SkinReader.m_screenBoundsX + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.X,
                                             (int)(rect.Y * heightRatio) + SkinReader.m_screenBoundsY + CFTools.AllScreens[currentDisplayNumber - 1].Bounds.Y,
                                             (int)(rect.Width * widthRatio), (int)(rect.Height * heightRatio));
                }
            }
            catch (Exception e) { CFTools.writeError(e.Message, e.StackTrace); }

            return tempRect;
        }
        /// <summary>
        /// The shorter overloads fill the full version with showfiles, browseable, showextension
        /// and enablesubactions set to true, both fire flags false, and currentDisplayNumber. The
        /// listitems overload is the exception: it keeps showfiles true and sets the other three to
        /// false.
        /// </summary>
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext)
        {
            Object outObject; string outResultV; string outResultT;
            return CF_systemDisplayDialog(dialog, displaytext, null, null, out outResultV, out outResultT, out outObject, null,
                                          true, true, true, true, false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, out string resultvalue, out string resulttext)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, null, null, out resultvalue, out resulttext, out outObject, null,
                                          true, true, true, true, false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, out string resultvalue, out string resulttext)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, param, null, out resultvalue, out resulttext, out outObject, null,
                                          true, true, true, true, false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, out string resultvalue, out string resulttext, bool showfiles, bool browseable, bool showextension, bool enablesubactions)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, param, null, out resultvalue, out resulttext, out outObject, null, showfiles, browseable, showextension, enablesubactions,
                                          false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, string param2, out string resultvalue, out string resulttext)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, param, param2, out resultvalue, out resulttext, out outObject, null,
                                          true, true, true, true, false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, string param2, out string resultvalue, out string resulttext, bool showfiles, bool browseable, bool showextension, bool enablesubactions)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, param, param2, out resultvalue, out resulttext, out outObject, null, showfiles, browseable, showextension, enablesubactions,
                                          false, false, currentDisplayNumber);
        }
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, string param2, out string resultvalue, out string resulttext, CFListViewItem[] listitems)
        {
            Object outObject;
            return CF_systemDisplayDialog(dialog, displaytext, param, param2, out resultvalue, out resulttext, out outObject, listitems, true, false, false, false,
                                          false, false, currentDisplayNumber);
        }
        /// <summary>
        /// Clears all three outputs, packs the arguments into a new CFDialogParams with an empty
        /// list header, and asks the host to show the dialog. Here display is passed as given,
        /// unlike CF_displayDialog, which remaps values of 1 or below.
        /// </summary>
        public DialogResult CF_systemDisplayDialog(CF_Dialogs dialog, string displaytext, string param, string param2, out string resultvalue, out string resulttext, out Object resultobject, CFListViewItem[] listitems,
                                                   bool showfiles, bool browseable, bool showextension, bool enablesubactions, bool fireforwardback, bool fireplusminus, int display)
        {
            resulttext = "";
            resultvalue = "";
            resultobject = null;
            DialogResult d = DialogResult.Cancel;

            CFDialogParams dlgParams = new CFDialogParams();
            // Fills in this plugin as the dialog owner if the new parameter object has no owner
            // set.
            if (dlgParams.dlgowner == null) { dlgParams.dlgowner = this; }
            dlgParams.displaytext = displaytext;
            dlgParams.listheader = "";
            dlgParams.param = param;
            dlgParams.param2 = param2;
            dlgParams.listitems = listitems;
            dlgParams.showfiles = showfiles;
            dlgParams.browseable = browseable;
            dlgParams.showextension = showextension;
            dlgParams.enablesubactions = enablesubactions;
            dlgParams.fireforwardback = fireforwardback;
            dlgParams.fireplusminus = fireplusminus;
            dlgParams.display = display;

            CFDialogResults dlgResults = new CFDialogResults();
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    // Exceptions are swallowed here without logging, and the result stays Cancel.
                    d = CFPlugin.mainClass.CF_Main_displayDialog(dialog, dlgParams, dlgResults);
                }
            }
            catch { }

            // The outputs are copied from dlgResults even when no host was called, so they then
            // hold whatever a fresh CFDialogResults contains.
            resulttext = dlgResults.resulttext;
            resultvalue = dlgResults.resultvalue;
            resultobject = dlgResults.resultobject;
            
            return d;
        }
        public DialogResult CF_displayDialog(CF_Dialogs dialog, CFDialogParams dlgParams)
        {
            CFDialogResults dlgResults = new CFDialogResults();
            return CF_displayDialog(dialog, dlgParams, dlgResults);
        }
        /// <summary>
        /// Uses caller-built parameters and sets this plugin as owner when none is given. Any
        /// display value of 1 or below is replaced with CF_displayHooks.displayNumber. For example,
        /// display 0 on hook display 2 becomes 2. Host exceptions are silently turned into Cancel.
        /// </summary>
        public DialogResult CF_displayDialog(CF_Dialogs dialog, CFDialogParams dlgParams, CFDialogResults dlgResults)
        {
            DialogResult d = DialogResult.Cancel;
            if (dlgParams.dlgowner == null) { dlgParams.dlgowner = this; }
			if(dlgParams.display <=1)
			{
				dlgParams.display = CF_displayHooks.displayNumber;
			}
            try
            {
                if (CFPlugin.mainClass != null)
                {
                    d = CFPlugin.mainClass.CF_Main_displayDialog(dialog, dlgParams, dlgResults);
                }
            }
            catch { }

            return d;
        }
        /// <summary>
        /// Shows an OkBox on CF_displayHooks.displayNumber, while the CF_systemDisplayDialog
        /// overloads default to currentDisplayNumber.
        /// </summary>
        public DialogResult CF_displayMessage(string message)
        {
            Object outObject; string outResultV; string outResultT;
            return CF_systemDisplayDialog(CF_Dialogs.OkBox, message, null, null, out outResultV, out outResultT, out outObject, null,
                                          true, true, true, true, false, false, CF_displayHooks.displayNumber);
        }
        /// <summary>
        /// Same OkBox as above, sent to the display number the caller supplies.
        /// </summary>
        public DialogResult CF_displayMessage(string message, int display)
        {
            Object outObject; string outResultV; string outResultT;
            return CF_systemDisplayDialog(CF_Dialogs.OkBox, message, null, null, out outResultV, out outResultT, out outObject, null,
                                          true, true, true, true, false, false, display);
        }
        /// <summary>
        /// Forwards the text to the two-argument overload with the flag set to false.
        /// </summary>
        public void CF_textToSpeech(string text)
        {
            CF_textToSpeech(text, false);
        }        
        #endregion ValleZa Specific Subs That Can Be Accessed By The Plugins        
	}
}
