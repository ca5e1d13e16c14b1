/*
 * Gives a plugin form a way to ask the host's main form for speech, settings, audio, mixer,
 * navigation, media and window services, and holds the hooks the host calls back into the plugin.
 * Most public methods pass their arguments to the matching CF_Main_ method on the static
 * s_mainForm. Some add fixed defaults first. Because that field is static, every plugin instance
 * and every static CFS_ helper reaches the same host object. Value-returning wrappers fall back to
 * false, 0, an empty string, an empty array or a freshly built default object. The graffiti
 * methods read this instance's gestureareaArray or the static CFGestureArea state instead of the
 * host. The virtual CF_plugin* members near the end are host-called hooks with empty or minimal
 * defaults for subclasses to override.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace valleza.Plugins
{
    // This class inherits the standard .NET Form class to customize it for Valleza.
    public abstract partial class CFPlugin : CFForm 
    {
        #region methods
        // this subroutine prompts Valleza to speak a message
        public void CF_textToSpeech(string text, bool synchronous)
        {
            // Every wrapper in this class follows the same pattern. When s_mainForm is null the
            // call is skipped, and any exception is logged through CFTools.writeError instead of
            // being thrown. Callers therefore get the fallback value rather than an error.
            try
            {
                if (s_mainForm != null)
                {
                    // text and synchronous go to the host unchanged. Whether the call waits for
                    // speech to finish is decided inside the host method, not here.
                    s_mainForm.CF_Main_textToSpeech(text, synchronous);       
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        // this subroutine tells Main to stop speaking the current message
        public void CF_textToSpeechStop()
        {
            // Takes no arguments and returns nothing, so a caller cannot tell whether speech was
            // stopped, no host was set, or an exception was logged.
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_textToSpeechStop();       
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        // these functions are used to toggle various settings on and off
        public bool CF_getConfigFlag(CF_ConfigFlags configflag)
        {
            // When no host is set or the lookup throws, the result is false. A caller therefore
            // cannot tell a flag that is off from a read that never happened.
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getConfigFlag(configflag);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            // Reached only when s_mainForm is null or the host call threw. A successful lookup
            // returns from inside the try.
            return false;
        }
        /// <summary>
        /// Static twin of CF_getConfigFlag with the same body. It works without a plugin instance
        /// because s_mainForm is a static field shared by all plugins.
        /// </summary>
        public static bool CFS_getConfigFlag(CF_ConfigFlags configflag)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getConfigFlag(configflag);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }
        /// <summary>
        /// Asks the host for its call status. As with the other bool queries, false also stands for
        /// no host or a logged exception.
        /// </summary>
        public bool CF_getCallStatus()
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getCallStatus();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }
        /// <summary>
        /// Returns nothing, so a caller gets no sign of whether the host stored the flag or the
        /// call was skipped. Reading it back with CF_getConfigFlag is the only check available
        /// here.
        /// </summary>
        public void CF_setConfigFlag(CF_ConfigFlags configflag, bool flag)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setConfigFlag(configflag, flag);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        // this allows a plugin to access settings from other plugins
        public string CF_getConfigSetting(CF_ConfigSettings configsetting)
        {
            // The empty-string fallback matches what an empty setting would look like. Code that
            // needs to tell the two apart cannot do so through this method.
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getConfigSetting(configsetting);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return "";
        }
        /// <summary>
        /// Static twin of CF_getConfigSetting. It shares the same host object and the same
        /// empty-string fallback, so helpers with no plugin instance can read settings.
        /// </summary>
        public static string CFS_getConfigSetting(CF_ConfigSettings configsetting)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getConfigSetting(configsetting);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return "";
        }

        /// <summary>
        /// This helper has no try/catch, so an exception thrown by the host reaches the caller
        /// instead of being logged. It sends the request through the host's general system-command
        /// entry, tagged CF_Actions.PLUGIN. plugin, command and param go in that order, and the
        /// last argument is an empty string.
        /// </summary>
        public static void CFS_pluginCommand(string plugin, string command, string param)
        {
            if (s_mainForm != null)
            {
                s_mainForm.CF_Main_systemCommands(CF_Actions.PLUGIN, plugin, command, param, "");
            }
        }

        /// <summary>
        /// Writes a setting through the host. Because the getters share s_mainForm, a later
        /// CF_getConfigSetting from any plugin reads through the same host object.
        /// </summary>
        public void CF_setConfigSetting(CF_ConfigSettings configsetting, string value)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setConfigSetting(configsetting, value);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the host's answer is returned. With no host, or after a logged exception, the rip
        /// state reads as false.
        /// </summary>
        public bool CF_getCDRipState()
        {
            try
            {
                // if the call is to the main object, pass the call through
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getCDRipState();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Lets one plugin ask for data held by the named plugin, routed through the host. An empty
        /// string is returned when that route cannot be used.
        /// </summary>
        public string CF_getPluginData(string plugin, string command, string param)
        {
            try
            {
                // if the call is to the main object, pass the call through
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getPluginData(plugin, command, param);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return "";
        }

        // this subroutine allows the plugin to get and set audio levels on the main object
        public int CF_getAudioLevel(CF_AudioLevels audiolevel)
        {
            // Starts at 0, so 0 is what the caller sees when no host is set or the host call
            // throws. A real level of 0 looks the same.
            int audioLevel = 0;

            try
            {
                if (s_mainForm != null)
                {
                    audioLevel = s_mainForm.CF_Main_getAudioLevel(audiolevel);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return audioLevel;
        }

        /// <summary>
        /// level is passed through with no range check here. Any limits on its value are left to
        /// the host method.
        /// </summary>
        public void CF_setAudioLevel(CF_AudioLevels audiolevel, int level)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setAudioLevel(audiolevel, level);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public float CF_getMixerLevel(string mixerdevice, string mixerinput, bool recordingdevice)
        {
            // Starts at 0.0f, which is returned unchanged when the host is missing or throws. A
            // genuinely silent input cannot be told apart from a failed read.
            float level = 0.0f;

            try
            {
                if (s_mainForm != null)
                {
                    level = s_mainForm.CF_Main_getMixerLevel(mixerdevice, mixerinput, recordingdevice);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return level;
        }

        /// <summary>
        /// Shorthand for the five-argument overload with showdialog fixed to true. For example,
        /// CF_setMixerLevel(dev, input, 50, false) becomes CF_setMixerLevel(dev, input, 50, true,
        /// false).
        /// </summary>
        public void CF_setMixerLevel(string mixerdevice, string mixerinput, int mixerlevel, bool recordingdevice)
        {
            CF_setMixerLevel(mixerdevice, mixerinput, mixerlevel, true, recordingdevice);
        }
        /// <summary>
        /// Full form. showdialog and recordingdevice both reach the host unchanged, and nothing is
        /// returned to confirm the change.
        /// </summary>
        public void CF_setMixerLevel(string mixerdevice, string mixerinput, int mixerlevel, bool showdialog, bool recordingdevice)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setMixerLevel(mixerdevice, mixerinput, mixerlevel, showdialog, recordingdevice);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// This three-argument form calls the host overload that takes no recordingdevice value, so
        /// the host picks its own default. Use the four-argument overload to state it explicitly.
        /// </summary>
        public void CF_setMixerMute(string mixerdevice, string mixerinput, bool mixermute)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setMixerMute(mixerdevice, mixerinput, mixermute);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes recordingdevice through, so a caller can choose whether the mute applies to a
        /// playback or a recording input.
        /// </summary>
        public void CF_setMixerMute(string mixerdevice, string mixerinput, bool mixermute, bool recordingdevice)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setMixerMute(mixerdevice, mixerinput, mixermute, recordingdevice);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// Selects which mixer input the host records from. Nothing is returned, so the choice is
        /// not confirmed to the caller.
        /// </summary>
        public void CF_setMixerRecordSelection(string mixerdevice, string mixerinput)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_setMixerRecordSelection(mixerdevice, mixerinput);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts a recording through the host, with savetofile passed as given. CF_stopRecordVoice
        /// is the paired call that ends it and hands back a file name.
        /// </summary>
        public void CF_startRecordVoice(string mixerdevice, string mixerinput, string savetofile)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_startRecordVoice(mixerdevice, mixerinput, savetofile);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public string CF_stopRecordVoice()
        {
            // string.Empty is returned when no host is set or stopping throws. Callers should
            // check for it before treating the result as a file path.
            string voicefilename = string.Empty;

            try
            {
                if (s_mainForm != null)
                {
                    voicefilename = s_mainForm.CF_Main_stopRecordVoice();
                } 
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return voicefilename;
        }
        /// <summary>
        /// Changes the current skin, redraws all sections
        /// </summary>
        /// <param name="skin">The skin folder name</param>
        /// <param name="nightskin">if night skin = true</param>
        public void CF_changeSkin(string skin, bool nightskin)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // The XML summary above states that the host redraws all sections. Nothing in
                    // this wrapper does any redrawing itself.
                    s_mainForm.CF_Main_changeSkin(skin, nightskin);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends -1 as the screen argument. CF_getVisibleModal and CF_setVisibleModal send the same
        /// -1 when rearScreen is off. The two-argument overload lets the caller name a screen
        /// instead.
        /// </summary>
        public void CF_sectionFocus(bool tabbing)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_sectionFocus(tabbing, -1);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_sectionFocus(bool tabbing, int screen)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // screen is passed through unchanged, so -1 here has the same effect as
                    // calling the one-argument overload.
                    s_mainForm.CF_Main_sectionFocus(tabbing, screen);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
	      #region sounds Bass.dll, bassmix.dll
        // this subroutine tells Main to begin playing an audio file
        public void CF_playAudioFile(string filename)
        {
            // Delegates to the handler overload with a null handler and throws away its int
            // result. A caller of this form therefore has no returned value to pass later to
            // CF_controlAudioFile.
            try
            {
                CF_playAudioFile(filename, null);
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the host's duration as a double. 0 is also the fallback, so a zero result may
        /// mean the call was skipped or failed.
        /// </summary>
        public double CF_getAudioFileDuration(string filename)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getAudioFileDuration(filename);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return 0;
        }

        /// <summary>
        /// Returns the host's int for the started playback, and 0 when no host is set or an
        /// exception was logged. The caller keeps this value, because CF_controlAudioFile takes an
        /// int channelhandle.
        /// </summary>
        public int CF_playAudioFile(string filename, AudioCmpltHandler handler)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_playAudioFile(filename, handler);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return 0;
        }

        /// <summary>
        /// channelhandle and audioaction go straight to the host. No check is made here that the
        /// handle came from an earlier play call.
        /// </summary>
        public void CF_controlAudioFile(int channelhandle, CF_AudioAction audioaction)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_controlAudioFile(channelhandle, audioaction);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

        }

        // this subroutine tells Main to begin playing an audio stream
        public int CF_playAudioStream(string audiourl, AudioCmpltHandler handler)
        {
            // Passes null as useragent, which matches calling the three-argument overload with a
            // null useragent.
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_playAudioStream(audiourl, handler, null);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return 0;
        }
        // using a custom useragent
        public int CF_playAudioStream(string audiourl, AudioCmpltHandler handler, string useragent)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Same as the two-argument overload, except the caller's useragent string goes
                    // to the host in place of null.
                    return s_mainForm.CF_Main_playAudioStream(audiourl, handler, useragent);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return 0;
        }
        /// <summary>
        /// The stream counterpart of CF_controlAudioFile. It calls the host's stream-specific
        /// control method rather than the file one.
        /// </summary>
        public void CF_controlAudioStream(int channelhandle, CF_AudioAction audioaction)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_controlAudioStream(channelhandle, audioaction);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// CF_AudioStatus.Stopped is the fallback. A caller polling a handle while no host is
        /// available, or after an exception, sees Stopped rather than an error.
        /// </summary>
        public CF_AudioStatus CF_getAudioStatus(int channelhandle)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_getAudioStatus(channelhandle);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return CF_AudioStatus.Stopped;
        }
        #endregion
        public virtual string CF_navGetInfo(CFNavInfo gpsinfo)
        {
            // Starts empty, so an empty string is returned when no host is set or the host throws.
            // The method is virtual, so a subclass may replace the host lookup entirely.
            string data = "";

            try
            {
                if (s_mainForm != null)
                {
                    data = s_mainForm.CF_Main_navGetInfo(gpsinfo);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return data;
        }

        public virtual CFNavInfoBundle CF_navGetInfoBundle()
        {
            // A new CFNavInfoBundle is created before the host is tried. That fresh object is what
            // comes back when the host is missing or throws.
            CFNavInfoBundle data = new CFNavInfoBundle();

            try
            {
                if (s_mainForm != null)
                {
                    data = s_mainForm.CF_Main_navGetInfoBundle();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return data;
        }

        /// <summary>
        /// Virtual and forwarding all three arguments. openNav and fullScreen reach the host
        /// unchanged.
        /// </summary>
        public virtual void CF_navSetDestination(CFNavLocation navLocation, bool openNav, bool fullScreen)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navSetDestination(navLocation, openNav, fullScreen);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        /// <summary>
        /// Shorthand for the three-argument overload with openNav and fullScreen both false. It
        /// calls the host directly rather than through that overload, so an override of the
        /// three-argument method is bypassed.
        /// </summary>
        public virtual void CF_navSetDestination(CFNavLocation navLocation)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navSetDestination(navLocation, false, false);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual event CFNavVoiceEventHandler CF_navVoiceEvent;

        /// <summary>
        /// On the fallback path a new CFNavLocation is built and returned, not null. The same
        /// applies to CF_navGetLocation below.
        /// </summary>
        public virtual CFNavLocation CF_navGetDestination()
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetDestination();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return new CFNavLocation();
        }

        public virtual CFNavLocation CF_navGetLocation()
        {
             try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetLocation();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return new CFNavLocation();
        }

        /// <summary>
        /// Reports whether the host's navigation view is visible. false also covers no host and a
        /// logged exception.
        /// </summary>
        public virtual bool CF_navIsVisible()
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navIsVisible();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// This method and the zoom, cancel and menu methods that follow take no arguments and
        /// return nothing. Each is virtual, so a subclass can handle the request itself instead of
        /// sending it to the host.
        /// </summary>
        public virtual void CF_navZoomIn()
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navZoomIn();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual void CF_navZoomOut()
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navZoomOut();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual void CF_navCancelRoute()
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navCancelRoute();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual void CF_navShowMenu()
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navShowMenu();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual void CF_navShowViewMenu()
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navShowViewMenu();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual CFPOICategory[] CF_navGetPOICategories()
        {
            // The empty array is returned only on the fallback path. A successful host call
            // returns the host's array directly from inside the try.
            CFPOICategory[] poicategories = new CFPOICategory[0];

            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetPOICategories();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return poicategories;
        }

        /// <summary>
        /// poinumber picks the parent category whose subcategories are wanted. The fallback is a
        /// zero-length array, as in CF_navGetPOICategories.
        /// </summary>
        public virtual CFPOICategory[] CF_navGetPOISubCategories(int poinumber)
        {
            CFPOICategory[] poicategories = new CFPOICategory[0];

            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetPOISubCategories(poinumber);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return poicategories;
        }

        /// <summary>
        /// Takes both a category and a subcategory number. With no host, or after an exception, a
        /// zero-length array is returned.
        /// </summary>
        public virtual CFNavLocation[] CF_navGetPOILocations(int poinumber, int subpoinumber)
        {
            CFNavLocation[] pois = new CFNavLocation[0];

            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetPOILocations(poinumber, subpoinumber);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return pois;
        }


        /// <summary>
        /// Queries one category's visibility by number. The paired setter is CF_navShowPOICategory.
        /// </summary>
        public virtual bool CF_navIsPOICategoryVisible(int poinumber)
        {
            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navIsPOICategoryVisible(poinumber);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Shows or hides one category by number. CF_navIsPOICategoryVisible reads the result back
        /// through the same host.
        /// </summary>
        public virtual void CF_navShowPOICategory(int poinumber, bool visible)
        {
            try
            {
                if (s_mainForm != null)
                {
                    s_mainForm.CF_Main_navShowPOICategory(poinumber, visible);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public virtual CFNavLocation[] CF_navGetHistory(int maxlocations)
        {
            // maxlocations goes to the host unchanged, so any limit on the size of the returned
            // array is applied there. The empty array is returned only when the host call is
            // skipped or throws.
            CFNavLocation[] routinghistory = new CFNavLocation[0];

            try
            {
                if (s_mainForm != null)
                {
                    return s_mainForm.CF_Main_navGetHistory(maxlocations);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return routinghistory;
        }

        // this subroutine tells Main to close the current application
        public void CF_closeApplication()
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Closes through the host rather than this form. For closing only this plugin,
                    // see CF_pluginClose, which disposes the form.
                    s_mainForm.CF_Main_closeApplication();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        // this subroutine tells Main to launch an external application and close the plugin, optionally muting the audio
        // empty parameters are fine, we just ignore them if empty
        public void CF_loadExternalApplication(string appdisplayname, string apppath, string appparams,
            string appwindowname, bool appstartfullscreen)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Fills the host's longer call with fixed values: apppausemusic false,
                    // guiapplication true, empty mixerdevice and mixerinput, and display 1. The
                    // five caller arguments go in their usual positions.
                    s_mainForm.CF_Main_loadExternalApplication(appdisplayname, false, true, "", "", 1, apppath, appparams,
                        appwindowname, appstartfullscreen);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_loadExternalApplication(string appdisplayname, bool apppausemusic, bool guiapplication,
            string mixerdevice, string mixerinput, int display, string apppath, string appparams,
            string appwindowname, bool appstartfullscreen)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Full form. Every argument goes to the host in the same order it arrives,
                    // with nothing substituted.
                    s_mainForm.CF_Main_loadExternalApplication(appdisplayname, apppausemusic, guiapplication, mixerdevice,
                        mixerinput, display, apppath, appparams, appwindowname, appstartfullscreen);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_initRecord(string inputdevice, string inputline)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Forwards the input device and line to the host. Nothing is returned to
                    // confirm the selection.
                    s_mainForm.CF_Main_initRecord(inputdevice, inputline);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_bassSetVis(int stream, bool pause, int zone)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // stream, pause and zone are passed through unchanged to the host's
                    // visualisation call.
                    s_mainForm.CF_Main_bassSetVis(stream, pause, zone);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public MixerDeviceInput[] CF_getPlaybackDevices()
        {
            // Starts as a zero-length array, which is returned when no host is set or the host
            // call throws.
            MixerDeviceInput[] playbackdevices = new MixerDeviceInput[0];

            try
            {
                if (s_mainForm != null)
                {
                    playbackdevices = s_mainForm.CF_Main_getPlaybackDevices();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return playbackdevices;
        }

        public MixerDeviceInput[] CF_getRecordDevices()
        {
            // Same pattern as CF_getPlaybackDevices, but it asks the host for recording devices.
            MixerDeviceInput[] recorddevices = new MixerDeviceInput[0];

            try
            {
                if (s_mainForm != null)
                {
                    recorddevices = s_mainForm.CF_Main_getRecordDevices();
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return recorddevices;
        }

        public void CF_clearRecordBuffer(bool play)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // The play flag goes to the host unchanged. This wrapper does nothing else
                    // with it.
                    s_mainForm.CF_Main_clearRecordBuffer(play);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public CFTagInformation CF_getTagInformation(string filename)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // A new CFTagInformation is returned if the host is missing or throws, so
                    // callers get an object rather than null in those cases.
                    return s_mainForm.CF_Main_getTagInformation(filename);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
                
            return new CFTagInformation();
        }

        public CFTagInformation CF_getTagInformationStream(int channelhandle)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Reads tags for an open stream by channel handle instead of by file name. It
                    // has the same new-object fallback.
                    return s_mainForm.CF_Main_getTagInformationStream(channelhandle);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return new CFTagInformation();
        }

        public void CF_updateBufferStatus(string plugin, bool buffermode)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Tells the host which plugin is buffering and whether buffering is on.
                    s_mainForm.CF_Main_updateBufferStatus(plugin, buffermode);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public bool CF_checkFormat(string file, CFTools.ExtensionType extType)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // The host check takes an array, so the single file is wrapped in a
                    // one-element array. For example, "a.mp3" becomes { "a.mp3" }.
                    string[] files = new string[1] { file };
                    return s_mainForm.CF_Main_checkFormat(files, extType);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        public bool CF_checkFormat(string[] files, CFTools.ExtensionType extType)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // The whole array is handed to the host, which returns one bool for it. false
                    // is also the fallback.
                    return s_mainForm.CF_Main_checkFormat(files, extType);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        public bool CF_getGraffitiStylusDown()
        {
            bool stylusDown = false;

            try
            {
                // ORs StylusDown across every gesture area of this instance, so the result is true
                // if any one area reports it, and false for an empty array. The host is not used.
                // If gestureareaArray is null, the Length access throws, the catch logs it and
                // false is returned. Once stylusDown is true, short-circuiting skips reading
                // StylusDown on the rest.
                for (int i = 0; i < gestureareaArray.Length; i++)
                    stylusDown = stylusDown || gestureareaArray[i].StylusDown;
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return stylusDown;
        }

        public bool CF_getGraffitiStatus()
        {
            bool graffitiEnabled = false;

            try
            {
                // Same OR loop as CF_getGraffitiStylusDown but over Enabled. It is true if at
                // least one area of this plugin is enabled.
                for (int i = 0; i < gestureareaArray.Length; i++)
                    graffitiEnabled = graffitiEnabled || gestureareaArray[i].Enabled;
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return graffitiEnabled;
        }

        public void CF_setGraffitiStatus(bool enabled)
        {
            try
            {
                // Acts on the static CFGestureArea state rather than this plugin's
                // gestureareaArray. The request is ignored entirely while ConfigEnabled is false.
                if (CFControls.CFGestureArea.ConfigEnabled) 
                    CFControls.CFGestureArea.processNewState(enabled);
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public bool CF_getGraffitiStatusGlobal()
        {
            bool graffitiEnabled = false;

            try
            {
                    // Reads the static global state directly, so the answer is the same from every
                    // plugin. Only an exception leaves it at false.
                    graffitiEnabled = CFControls.CFGestureArea.getGlobalState();
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return graffitiEnabled;
        }

        public void CF_setGraffitiStatusGlobal(bool enabled)
        {
            try
            {
                // With ConfigEnabled set, the requested state is applied. Without it, the state
                // can only be forced off, and only when it is currently on. Example: ConfigEnabled
                // false, global true, enabled true gives processNewState(false). ConfigEnabled
                // false and global false does nothing.
                if (CFControls.CFGestureArea.ConfigEnabled)
                    CFControls.CFGestureArea.processNewState(enabled);
                else if (!CFControls.CFGestureArea.ConfigEnabled && CFControls.CFGestureArea.getGlobalState()) 
                    CFControls.CFGestureArea.processNewState(false);
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_loadMediaPlaylist(CFControls.CFListViewItem[] playitems, int startindex, bool piclist)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Passes appendToExisting as false, matching the four-argument overload called
                    // with false.
                    s_mainForm.CF_Main_loadMediaPlaylist(playitems, startindex, piclist, false);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }
        public void CF_loadMediaPlaylist(CFControls.CFListViewItem[] playitems, int startindex, bool piclist, bool appendToExisting)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // appendToExisting is passed through, so a caller can add items to the host's
                    // current playlist. The other overload always sends false.
                    s_mainForm.CF_Main_loadMediaPlaylist(playitems, startindex, piclist, appendToExisting);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public bool CF_getVisibleModal()
        {
            try
            {
                // With rearScreen set, currentDisplayNumber is passed as the screen argument; otherwise -1
                // is passed, the same value CF_sectionFocus(bool) sends.
                if (s_mainForm != null)
                    return s_mainForm.CF_Main_getVisibleModal(rearScreen ? currentDisplayNumber: -1);
                // Returns false directly when no host is set. The later return is reached only
                // after a logged exception.
                return false;
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

            return false;
        }

        public void CF_setVisibleModal(bool visible)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Picks the screen argument the same way as CF_getVisibleModal, so a getter
                    // and setter called from the same plugin address the same screen.
                    s_mainForm.CF_Main_setVisibleModal(visible, rearScreen ? currentDisplayNumber : -1);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_dial(string number)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // number is sent to the host as given. No formatting or validation happens
                    // here.
                    s_mainForm.CF_Main_dial(number);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

        public void CF_setPlayPauseButton(bool pause, int zone)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // pause and zone are passed through unchanged. Nothing is returned to confirm
                    // the button changed.
                    s_mainForm.CF_Main_setPlayPauseButton(pause, zone);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }
        }

	#region for Valleza use only, not for plugins
	/// <summary>
	/// EditorBrowsableState.Never hides this and the next three members from IntelliSense listings
	/// in referencing projects. They stay public and callable.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void CF_oemCommand(string command, string key)
	{
		try
		{
			if (s_mainForm != null)
			{
				s_mainForm.CF_Main_oemCommand(command, key);
			}
		}
		catch (Exception ex)
		{
			CFTools.writeError(ex.Message, ex.StackTrace);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void CF_mixerCommand(string command, string param)
	{
		try
		{
			if (s_mainForm != null)
			{
				// command and param are passed straight to the host's mixer command handler.
				s_mainForm.CF_Main_mixerCommand(command, param);
			}
		}
		catch (Exception ex)
		{
			CFTools.writeError(ex.Message, ex.StackTrace);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void CF_vrCommand(string command, string param)
	{
		try
		{
			if (s_mainForm != null)
			{
				// Same pattern as CF_mixerCommand, aimed at the host's vr command handler.
				s_mainForm.CF_Main_vrCommand(command, param);
			}
		}
		catch (Exception ex)
		{
			CFTools.writeError(ex.Message, ex.StackTrace);
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public void CF_btCommand(string command, string param)
	{
		try
		{
			if (s_mainForm != null)
			{
				// Same pattern again, aimed at the host's bt command handler.
				s_mainForm.CF_Main_btCommand(command, param);
			}
		}
		catch (Exception ex)
		{
			CFTools.writeError(ex.Message, ex.StackTrace);
		}
	}
	#endregion

        public void CF_loadHotkey(string key, string cmlcommand)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // Registers key with a CML command string in the host. Nothing is returned to
                    // confirm the registration.
                    s_mainForm.CF_Main_loadHotkey(key, cmlcommand);
                }
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
            }

        }

        #region plugin inherited
        // These subroutines are called by the main object, but users of this class may override them as well.  Most do nothing
        // or return empty strings.

        // this subroutine is basically like a constructor, but it is called AFTER the form has been drawn
        public virtual void CF_localskinsetup()
        {
        }

        // this subroutine makes the plugin visible
        public virtual void CF_pluginShow()
        {
            // Sets the Form's Visible property. An override that does not call base must set
            // visibility itself.
            Visible = true;
        }

        //this subroutine makes the plugin invisible
        public virtual void CF_pluginHide()
        {
            Visible = false;
        }

        public virtual void CF_pluginClose()
        {
            // Disposes the form. A disposed Form cannot be shown again, so the instance must not
            // be reused afterwards.
            Dispose();
        }

        // this subroutine is called by the main object if the user changes the single-click properties of the plugin form
        public virtual void CF_pluginSetClickMode(bool singleclick)
        {
        }

        // this subroutine is called whenever the user presses a CML button that starts with "<plugin>.CML"
        public virtual bool CF_pluginCMLCommand(string command, string[] strparams, CF_ButtonState state, int zone)
        {
            //Intercept and invoke any overridden core cmlcommands.... //
            if (command != null && state == CF_ButtonState.Click && command.ToUpper().StartsWith(CF_params.pluginName.ToUpper() + ".")) 
            {
                // Reached only for a non-null command with a Click state whose upper-cased text
                // starts with this plugin's name and a dot. Example: pluginName "Radio" with
                // command "radio.CML.ChangeScreen" splits into "radio", "CML" and "ChangeScreen".
                string[] commandparams = command.Split(new char[] { '.' });
                // Needs at least three parts, and the second must be cml ignoring case. The third
                // part, lower-cased, picks the case, so ChangeScreen and changescreen behave the
                // same.
                if (commandparams.Length > 2 && commandparams[1].ToLower() == "cml")
                switch (commandparams[2].ToLower()) {
                    // <plugin>.CML.ChangeScreen|ChangeSection
                    case "changesection": case "changescreen":
                        // strparams[0] is taken as the section name. When strparams is null or
                        // empty the section does not change, yet true is still returned, so the
                        // command counts as handled.
                        if (strparams != null && strparams.Length > 0) 
                            CF3_initSection(strparams[0]);
                        return true;
                    // <plugin>.CML.DisplayMessage|message
                    case "displaymessage": 
                        // Shows strparams[0] as a message. As with the section change, missing
                        // parameters skip the display but still return true.
                        if (strparams != null && strparams.Length > 0) 
                            CF_displayMessage(strparams[0]);
                        return true;
      
                    // Any other third part leaves the switch. It falls through to the call below,
                    // together with commands that failed the checks above. That call passes zone
                    // reduced to a bool: zone 2 gives true, zone 0 or 1 gives false.
                    default:; break;
                }
            }
            //... end Intercept
            return CF_pluginCMLCommand(command, strparams, state, zone > 1);
        }
        
        // this subroutine is called by the main object whenever a command other than one handled above is called from a CML
        public virtual string CF_pluginCMLData(CF_CMLTextItems textitem)
        {
            // Base default for text-item requests. Overrides return the text for the items they
            // support.
            return "";
        }

        // this subroutine is called by the main object when it is parsing CML for this plugin, it allows plugins to use custom CML tags
        public virtual string CF_pluginCMLData(string cmltext)
        {
            // Base default for custom CML tags. It returns an empty string whatever cmltext holds.
            return "";
        }

        // this subroutine is called whenever another plugin tries to send a command a to this plugin using the main object
        public virtual void CF_pluginCommand(string command, string param1, string param2)
        {
        }
        /// <summary>
        /// Empty by default. A plugin that can switch to full screen overrides this.
        /// </summary>
        public virtual void CF_sectionToggleFullScreen()
        {
        }

        // this subroutine is called whenever another plugin tries to send a command a to this plugin using the main object,
        // it is basically the same as CF_pluginCommand, but it returns data as well.  A good example of its usage is CF_getPluginData, which is
        // used by the main object.
        public virtual string CF_pluginData(string command, string param)
        {
            // Base default, returning an empty string for any command and param. Overrides supply
            // the data that CF_getPluginData callers receive through the host.
            return "";
        }

        // this subroutine is called when the main object wants to know what the bounds of the plugin should be.  For instance the clock plugin
        // does not really have any graphical representation, but needs to define a fake region in the form.
        public virtual Rectangle CF_pluginGetVisBounds()
        {
            // Default bounds are a zero-size rectangle at the origin.
            return new Rectangle(0, 0, 0, 0);
        }

        // this subroutine is called when the main object wants to bring up the setups menu for this plugin.
        public virtual DialogResult CF_pluginShowSetup()
        {
            // The base version shows nothing and reports Cancel, so the caller sees the setup as
            // dismissed.
            return DialogResult.Cancel;
        }

        // this subroutine is called when the media playback is stopped, if the media is stopped becuase a new one is starting
        // newsource = true, else there is no more media to play
        public virtual void CF_pluginMediaStop(bool newsource)
        {
        }

        // this subroutine is called when the media playback is set to play
        public virtual void CF_pluginMediaPlay()
        {
        }

        // this subroutine is called when the current media is paused by another media plugin, but will be continued at a later time
        public virtual void CF_pluginPause()
        {
        }

        // this subroutine is called by the media when it is ready to continue playing after it has been paused by another media plugin
        public virtual void CF_pluginResume()
        {
        }

        // this subroutine is used by media plugins to pass a handle to the main object that either a video or visualization is using for
        // its drawing, in order for the multimedia controller (previews and full screen video) to work properly
        public virtual System.IntPtr CF_pluginVisPicHandle()
        {
            // IntPtr.Zero is the default, meaning no drawing handle is offered to the host.
            return IntPtr.Zero;
        }

        // this subroutine is used by the main object to reset a media player's visualizer, in case it has become stuck or has run out of memory
        public virtual void CF_pluginResetVis()
        {
        }

        // this subroutine is used by the main object in order to save the currently used visualization image
        public virtual void CF_pluginSetVisImage(Image visimage)
        {
        }

	    // gives plugins a hook to use if they need to do special stuff with their default config data
        public virtual string CF_pluginDefaultConfig()
        {
            // Builds the default config text: SKIN Clean, APPLANG English, LOGEVENTS False. Every
            // line ends with Environment.NewLine, so line breaks follow the running platform.
            return "<APPCONFIG>" + Environment.NewLine +
                "    <SKIN>Clean</SKIN>" + Environment.NewLine +
                "    <APPLANG>English</APPLANG>" + Environment.NewLine +
                "    <LOGEVENTS>False</LOGEVENTS>" + Environment.NewLine +
                "</APPCONFIG>" + Environment.NewLine;
        }

        public virtual string CF_pluginGetPassword(string username, bool login)
        {
      // The base returns null rather than an empty string, so callers must handle a null password.
      return null;
        }
        #endregion
        #endregion

        public static string CFS_getMainButtonAction(int number, int zone)
        {
            try
            {
                if (s_mainForm != null)
                {
                    // The host returns the action type through an out parameter. It is discarded,
                    // and only the string action is passed back.
                    CF_Actions dummy;
                    return s_mainForm.CF_Main_getButtonAction(number, zone, out dummy);
                }
                // With no host set, string.Empty is returned before the catch is involved.
                return string.Empty;
            }
            catch (Exception ex)
            {
                CFTools.writeError(ex.Message, ex.StackTrace);
                // Unlike the instance wrappers, this method returns from inside the catch. The
                // result is the same string.Empty, after the exception has been logged.
                return string.Empty;
            }
        }

    }

    // end CFPlugin class
}
