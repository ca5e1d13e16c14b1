/*
 * Supplies plugins with serial-port listing, a per-plugin runtime log, icon lookup and
 * page-background loading. Icon requests go from CF_getIconImage or CF_getIconImageWpf through
 * CF_GetIconPath into ReadIconPath. CF_GetIconPath turns main-button tokens into their action via
 * the main form and memoizes paths per skin reader. ReadIconPath probes skin tables and folders
 * and ends at genericIconPath. Loaded images are held in the static SkinReader.iconCache and
 * SkinReader.imageCache, so every plugin gets the same unscaled instances, and scaling by
 * getScaleSizeX and getScaleSizeY happens after the cache. CF_loadConfig has to run before
 * CF_writePluginLog writes anything.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Xml.XPath;
using System.Windows;
using System.Linq;
using System.Windows.Media.Imaging;

using valleza.Plugins;
using static valleza.Plugins.CFControls;


namespace valleza.Plugins
{
    public abstract partial class CFPlugin : CFForm
    {
        /// <summary>
        /// Builds a sorted list of COM ports, each paired with its friendly name if one is known.
        /// Names from GetPortNames have "COM" removed and are parsed as ints; entries that do not
        /// parse are dropped. Sorting the numbers rather than the strings puts COM3 before COM10.
        /// Each number is matched against getSerialPortFriendlyNames by the key "COMn", and the
        /// bare "COMn" is used when there is no match.
        /// </summary>
        public static CFComPort[] CFS_getSerialPorts()
        {
            // This empty array is what callers get back if GetPortNames or anything before the
            // final assignment throws.
            CFComPort[] ports = new CFComPort[0];
            int[] portNumbers = new int[0];
            ArrayList parsedPorts = new ArrayList();

            ArrayList portDigits = new ArrayList();

            try
            {
                string[] sPorts = System.IO.Ports.SerialPort.GetPortNames();
                foreach (string s in sPorts)
                {
                    if (s != null)
                    {
                        // Replace removes every case-sensitive "COM" in the name, not only a
                        // leading one, and Trim drops surrounding spaces.
                        portDigits.Add(s.Replace("COM", "").Trim());
                    }
                }

                for (int i = 0; i < portDigits.Count; i++)
                {
                    try
                    {
                        // A leftover such as "X" from "COMX" makes int.Parse throw; the empty
                        // catch skips just that entry and keeps the others.
                        int portNum = int.Parse(portDigits[i].ToString());
                        parsedPorts.Add(portNum);
                    }
                    catch { }
                }

                // ToArray(typeof(int)) gives an int[], so Array.Sort orders numerically: {10, 3}
                // becomes {3, 10}.
                portNumbers = parsedPorts.ToArray(typeof(int)) as int[];
                Array.Sort(portNumbers);
                Hashtable portNames = getSerialPortFriendlyNames();

                // The array has one slot per parsed number, so it matches portNumbers.Length.
                ports = new CFComPort[parsedPorts.Count];

                for (int i = 0; i < portNumbers.Length; i++)
                {
                    // The Hashtable lookup needs the exact key "COM" plus the number, so a
                    // friendly-name key with other casing or spacing is not found.
                    if (portNames.Contains("COM" + portNumbers[i]))
                    {
                        ports[i] = new CFComPort(portNumbers[i], portNames["COM" + portNumbers[i]].ToString());
                    }
                    else
                    {
                        ports[i] = new CFComPort(portNumbers[i], "COM" + portNumbers[i]);
                    }
                }
            }
            catch (Exception e1)
            {
                // The error is only logged, and the array as it stood when the exception occurred
                // is returned.
                CFTools.writeError(e1.Message, e1.StackTrace);
            }
            return ports;
        }

        /// <summary>
        /// Writes only to the plugin's own runtime.log and not to the main log.
        /// </summary>
        protected void CF_writePluginLog(string msg)
        {
            CF_writePluginLog(msg, false);
        }

        /// <summary>
        /// Appends msg to Plugins/&lt;title-cased plugin name&gt;/runtime.log under the per-user or
        /// the global app-data path. The first write also puts a "startup" line before the message.
        /// With writemain set, the message also goes to the main log, tagged with the upper-cased
        /// plugin name.
        /// </summary>
        protected void CF_writePluginLog(string msg, bool writemain)
        {
            // Nothing is written until CF_loadConfig has set pluginConfig and the plugin has a
            // non-empty name, and such calls are dropped without any error.
            if (pluginConfig == null || CF_params.pluginName == null || CF_params.pluginName == "") { return; }

            // _CF_UseGlobalConfig picks the base folder: AppDataPath when false, AppDataPathGlobal
            // when true.
            string cflogpath = (!_CF_UseGlobalConfig ? CFTools.AppDataPath : CFTools.AppDataPathGlobal) + Path.DirectorySeparatorChar + "Plugins" + Path.DirectorySeparatorChar + CFTools.ConvertTextCase(CF_params.pluginName, TextCases.TitleCase) + Path.DirectorySeparatorChar + "runtime.log";
            // The flag is cleared right after the marker, so the "startup" line is written once
            // until something sets firstPluginLog again.
            if (firstPluginLog)
            {
                CFTools.writeModuleLog("startup", cflogpath);
                firstPluginLog = false;
            }
            CFTools.writeModuleLog(msg, cflogpath);
            if (writemain) { CFTools.writeLog(CF_params.pluginName.ToUpper(), msg); }         
        }

        /// <summary>
        /// Uses this plugin's own pluginSkinReader for the icon lookup.
        /// </summary>
        protected Image CF_getIconImage(string icon)
        {
            return CF_getIconImage(icon, pluginSkinReader);
        }

        /// <summary>
        /// The GDI HBITMAP from GetHbitmap is handed to WPF here (WPF copies it, so it is deleted
        /// after). On failure, null is returned and the error is logged.
        /// </summary>
        protected System.Windows.Media.ImageSource CF_getIconImageWpf(string icon)
        {
            System.Windows.Media.ImageSource source = null;
            try
            {
                // A token that resolves to nothing gives null here, the Bitmap constructor then
                // throws, and the catch below logs it and returns null.
                Image myImage = CF_getIconImage(icon, pluginSkinReader);

                // The copy is taken so the GDI handle comes from a Bitmap this method can dispose.
                // myImage is not disposed because it may be the instance held in
                // SkinReader.iconCache.
                using (Bitmap myBitmap = new Bitmap(myImage))
                {
                    IntPtr bmpPt = myBitmap.GetHbitmap();
                    try
                    {
                        // IntPtr.Zero means no palette, Int32Rect.Empty converts the whole bitmap,
                        // and FromEmptyOptions keeps its size.
                        source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bmpPt, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally { Win32.DeleteObject(bmpPt); }
                }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }

            return source;
        }

        /// <summary>
        /// Forwards to the main form and does nothing when there is none. Failures are logged, not
        /// thrown.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CF_clearPlaylists()
        {
            try
            {
                if (s_mainForm != null) { s_mainForm.CF_Main_clearPlaylists(); }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Asks the main form for the action string of main button number in zone and returns it
        /// through action. With no main form, or on an exception, the result is "" with action
        /// NOTHING. CF_GetIconPath relies on that default to pick its cache key.
        /// </summary>
        public string CF_getMainButtonAction(int number, int zone, out CF_Actions action)
        {
            action = CF_Actions.NOTHING;
            try
            {
                if (s_mainForm != null){ return s_mainForm.CF_Main_getButtonAction(number,zone,out action); }
            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Returns the image for an icon token, or null for an empty token, a path that does not
        /// exist, or a failure. Images are cached in SkinReader.iconCache unscaled. When the scale
        /// is 1×1 the cached instance itself is returned; otherwise a resized image is returned.
        /// </summary>
        protected Image CF_getIconImage(string icon, SkinReader pluginSkinReader)
        {
            Image source = null;
            try
            {
                if (icon == null || icon == "") { return source; }

                int newheight, newwidth;
                // The returned path is the resolved file, genericIconPath, or "" for a few inputs.
                // That is why File.Exists is checked next.
                icon = CF_GetIconPath(icon, pluginSkinReader);
                if (icon != null && icon != "" && File.Exists(icon))
                {
                    // The key is the upper-cased path, so paths that differ only in letter case
                    // share one cache entry.
                    if (SkinReader.iconCache.ContainsKey(icon.ToUpper()))
                    {
                        source = SkinReader.iconCache[icon.ToUpper()];
                    }
                    else
                    {
                        source = CFTools.ImageFromFile(icon);
                        SkinReader.iconCache.Add(icon.ToUpper(), source);
                    }

                    // A 64×64 icon at 1.5×1.0 becomes 96×64. The cast truncates, so a width of 65
                    // at 1.5 gives 97, not 98.
                    if (getScaleSizeX() != 1.0 || getScaleSizeY() != 1.0)
                    {
                        newwidth = (int)(source.Width * getScaleSizeX());
                        newheight = (int)(source.Height * getScaleSizeY());
                        if (source != null) { source = CFTools.ImageResize(source, newwidth, newheight); }
                    }
                }

            }
            catch (Exception e)
            {
                CFTools.writeError(e.Message, e.StackTrace);
            }
            return source;
        }

        /// <summary>
        /// Clears the default path cache and every per-reader path cache. SkinReader.iconCache
        /// keeps its images, so a path resolved again to the same file reuses the image already
        /// loaded.
        /// </summary>
        public void ClearIconPathCache()
        {
            iconPathCache.Clear();
            readerIconPathCaches.Clear();
        }

        /// <summary>
        /// Turns an icon token into a file path and memoizes the answer. A main-button token is
        /// first replaced by that button's action string from the main form. Any other token is
        /// used as given. A miss is resolved by ReadIconPath, which may call back into this method
        /// for prefixed action names.
        /// </summary>
        protected string CF_GetIconPath(string icon, SkinReader pluginSkinReader)
        {
            string resolvedIcon = default;
            CF_Actions action = CF_Actions.NOTHING;
            // The upper-cased copy is used only for the prefix test; other tokens keep their
            // original case in resolvedIcon.
            string temp = icon.ToUpper();

            // The 18-character prefix is removed and any ":" left over is stripped. The remainder
            // must parse as an int, or int.Parse throws; nothing in this method catches that.
            if (temp.StartsWith("VALLEZA.MAINBUTTON"))
            {
                string number = temp.Remove(0, 18).Replace(":", "");
                // Example: "valleza.mainbutton:3" becomes "VALLEZA.MAINBUTTON:3", loses its first
                // 18 characters to ":3", and gives "3". On a rear screen the zone is
                // currentDisplayNumber; otherwise it is -1.
                resolvedIcon = CF_getMainButtonAction(int.Parse(number), rearScreen ? currentDisplayNumber : -1, out action);
            }
            else
            {
                resolvedIcon = icon;
            }


            Dictionary<string, string> cache;
            // Each skin reader gets its own dictionary, created on first use, so the same token
            // can resolve to different files for different skins. A null reader shares
            // iconPathCache.
            if (pluginSkinReader != null)
            {
                if (!readerIconPathCaches.TryGetValue(pluginSkinReader, out cache))
                {
                    cache = new Dictionary<string, string>();
                    readerIconPathCaches.Add(pluginSkinReader, cache);
                }
            }
            else
            {
                cache = iconPathCache;
            }

            // The cache key is the resolved name, not the original token; a main button's also
            // holds its action and whether that is enabled, which pick its icon. Both the result
            // and a failed lookup are cached, so a file added later is not seen until
            // ClearIconPathCache runs.
            string key = action == CF_Actions.NOTHING ? resolvedIcon : resolvedIcon + "|" + action + "|" + CF3_getCFActionEnabled(action);
            if (!cache.TryGetValue(key, out string result))
            {
                result = ReadIconPath(resolvedIcon, pluginSkinReader, action);
                cache.Add(key, result);
            }

            return result;
        }

        /// <summary>
        /// Resolves an icon token to a file path by trying candidates in a fixed order. If no
        /// candidate exists, the result is always genericIconPath. Exceptions are logged and also end in
        /// that fallback.
        /// </summary>
        string ReadIconPath(string iconName, SkinReader skinReader, CF_Actions action)
        {
            var iconPath = "";

            try
            {
                // An empty name returns "" at once, before the genericIconPath step at the end,
                // and CF_GetIconPath caches that "".
                if (iconName == null || iconName == "") { return ""; }

                string cleanedUpIconText = iconName.ToUpper();

                // This branch handles main-button action strings, which are sorted by their
                // markers into built-in actions, PLUGIN., EXTAPP., WEBLINK. and NESTEDMENU
                // entries.
                if (action != CF_Actions.NOTHING)
                {
                    string val = iconName;
                    if (val == "") { return iconPath; }
                    // MINIMIZE and TOOLS are looked up under the skin names WINDOWS and SYSTEM.
                    if (val.ToUpper() == "MINIMIZE") { val = "WINDOWS"; }
                    if (val.ToUpper() == "TOOLS") { val = "SYSTEM"; }
                    if (val.ToUpper().IndexOf("VALLEZA.") != -1)
                    {
                        // Action strings that still carry the CFACTIONS prefix are sent back
                        // through CF_GetIconPath. This lets the VALLEZA. branch below strip the
                        // prefix and use the path cache.
                        if (val.ToUpper().IndexOf("VALLEZA.CFACTIONS.") != -1)
                        {
                            return CF_GetIconPath(val, skinReader);
                        }
                        val = val.Replace("VALLEZA.CFACTIONS.", "");
                    }

                    // The first flag is true only when val contains none of PLUGIN., EXTAPP.,
                    // WEBLINK. and NESTEDMENU. Such values are looked up as built-in action names
                    // in the global skin table.
                    var isPluginMenuButton = val.ToUpper().IndexOf("PLUGIN.") == -1 && val.ToUpper().IndexOf("EXTAPP.") == -1 && val.ToUpper().IndexOf("WEBLINK.") == -1 && val.ToUpper().IndexOf("NESTEDMENU") == -1;
                    var containsPlugin = val.ToUpper().IndexOf("PLUGIN.") != -1;
                    if (isPluginMenuButton)
                    {
                        string s = null;

                        // A disabled action first tries the entry's "disabledicon" attribute, then
                        // an entry named val plus "disabled". It then falls back to the normal
                        // icon.
                        if (!CF3_getCFActionEnabled(action))
                        {
                            s = SkinReader.GetSkinIconPath(val, "disabledicon", null);
                            if (s == null || s == "")
                            {
                                s = SkinReader.GetSkinIconPath("", val + "disabled", null);
                            }
                        }
                        // The entry's default attribute comes next, then an entry that has val as
                        // its own name.
                        if (s == null || s == "")
                        {
                            s = SkinReader.GetSkinIconPath(val, "", null);
                        }
                        if (s == null || s == "")
                        {
                            s = SkinReader.GetSkinIconPath("", val, null);
                        }
                        if (s != null && s != "")
                        {
                            iconPath = Path.Combine(CF_params.pluginSkinPath, s.Replace('/', Path.DirectorySeparatorChar));
                        }
                        // The second probe uses the application's Skins/<pluginSkin> folder. If no
                        // table entry was found, s is null, Replace throws, and the catch leads to
                        // genericIconPath.
                        if (!File.Exists(iconPath))
                        {
                            iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, s.Replace('/', Path.DirectorySeparatorChar));
                        }
                    }
                    else if (containsPlugin)
                    {
                        // The prefix is removed from the upper-cased value to get the plugin name.
                        // If no form has that name, iconPath stays "" and the method ends at
                        // genericIconPath.
                        CFPlugin pform = GetPluginForm(val.ToUpper().Replace("PLUGIN.", ""));
                        if (pform != null)
                        {
                            // The icon comes from that plugin's own skin table. Without an entry,
                            // the plugin's icon.png in its skin folder is used.
                            string s = SkinReader.GetSkinIconPath(val.ToUpper().Replace("PLUGIN.", ""), "", pform.pluginSkinReader);
                            if (s != null && s != "")
                                iconPath = Path.Combine(pform.CF_params.pluginSkinPath, s.Replace('/', Path.DirectorySeparatorChar));
                            else
                                iconPath = Path.Combine(pform.CF_params.pluginSkinPath, "icon.png");
                        }
                    }
                    else if (val.ToUpper().Contains("EXTAPP."))
                    {
                        // The upper-cased application name is tried as Icons/<NAME>.png, then as
                        // <NAME>.png in the skin root, and then the skin's ExternalApp entry.
                        iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, "Icons", val.ToUpper().Replace("EXTAPP.", "") + ".png");
                        if (!File.Exists(iconPath))
                        {
                            iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, val.ToUpper().Replace("EXTAPP.", "") + ".png");
                        }
                        if (!File.Exists(iconPath))
                        {
                            string s = SkinReader.GetSkinIconPath("ExternalApp", "", null);
                            if (s != null && s != "")
                                iconPath = Path.Combine(CF_params.pluginSkinPath, s.Replace('/', Path.DirectorySeparatorChar));
                        }
                    }
                    else if (val.ToUpper().Contains("WEBLINK."))
                    {
                        iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, "Icons", val.ToUpper().Replace("WEBLINK.", "") + ".png");
                        if (!File.Exists(iconPath))
                        {
                            iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, val.ToUpper().Replace("WEBLINK.", "") + ".png");
                        }
                        if (!File.Exists(iconPath))
                        {
                            // weblink.png is used without checking that it exists; a missing file
                            // is replaced by genericIconPath at the end.
                            iconPath = CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "Icons" + Path.DirectorySeparatorChar + "weblink.png";
                        }
                    }
                    else if (val.ToUpper().IndexOf("NESTEDMENU") != -1)
                    {
                        // Every NESTEDMENU is removed and triple underscores become spaces.
                        // "NESTEDMENUMY___MUSIC" probes Icons/MY MUSIC.png, then MY MUSIC.png in
                        // the skin root.
                        iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, "Icons", val.ToUpper().Replace("NESTEDMENU", "").Replace("___", " ") + ".png");
                        if (!File.Exists(iconPath))
                        {
                            iconPath = CFTools.CombinePath(CF_params.pluginSkinPath, val.ToUpper().Replace("NESTEDMENU", "").Replace("___", " ") + ".png");
                        }
                    }
                }
                else if (cleanedUpIconText.StartsWith("VALLEZA.USER"))
                {
                    // The text after "VALLEZA.USER." names a folder under AppDataPathBase holding
                    // icon.png. Without that file, the skin's useravatar.png is used.
                    iconPath = CFTools.CombinePath(CFTools.AppDataPathBase, cleanedUpIconText.Replace("VALLEZA.USER.", ""), "icon.png");
                    if (!File.Exists(iconPath))
                    {
                        iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, "Icons", "useravatar.png");
                    }
                }
                else if (cleanedUpIconText.StartsWith("VALLEZA.PLUGIN."))
                {
                    // Expected form is VALLEZA.PLUGIN.<plugin>.<icon>. If there is no second dot,
                    // IndexOf returns -1, the icon part becomes the whole remainder, and
                    // Substring(0, -1) throws.
                    string pluginPart = cleanedUpIconText.Replace("VALLEZA.PLUGIN.", "");
                    // Example: "VALLEZA.PLUGIN.RADIO.PLAY" gives the remainder "RADIO.PLAY", so
                    // iconPart is "PLAY" and pluginPart is "RADIO". Further dots stay in iconPart.
                    string iconPart = pluginPart.Substring(pluginPart.IndexOf(".") + 1);
                    pluginPart = pluginPart.Substring(0, pluginPart.IndexOf("."));

                    CFPlugin pform = GetPluginForm(pluginPart);
                    if (pform != null)
                    {
                        // The plugin's own skin table is searched first, then the global table,
                        // but the file path is always built from the plugin's skin folder (its
                        // skin path without a skin reader of its own).
                        string s = SkinReader.GetSkinIconPath("", iconPart, pform.pluginSkinReader);
                        if (s == null || s == "")
                        {
                            if (pform.pluginSkinReader != null)
                            {
                                s = SkinReader.GetSkinIconPath("", iconPart, null);
                            }
                        }
                        if (s != null && s != "")
                        {
                            iconPath =
                                Path.Combine(pform.pluginSkinReader == null ? pform.CF_params.pluginSkinPath : pform.pluginSkinReader.skinPath,
                                    s.Replace('/', Path.DirectorySeparatorChar));
                        }
                        if (!File.Exists(iconPath))
                        {
                            // When neither table had an entry, s is null and the path becomes the
                            // skin folder itself. File.Exists is false for a folder, so the
                            // plugin's icon.png is tried next.
                            iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, (s ?? "").Replace('/', Path.DirectorySeparatorChar));
                        }
                        if (!File.Exists(iconPath))
                        {
                            iconPath = Path.Combine(pform.CF_params.pluginSkinPath, "icon.png");
                        }
                    }
                }
                else if (cleanedUpIconText.StartsWith("VALLEZA."))
                {
                    if (cleanedUpIconText.StartsWith("VALLEZA.CFACTIONS."))
                    {
                        iconPath = CF_GetIconPath(cleanedUpIconText.Replace("VALLEZA.CFACTIONS.", ""), skinReader);
                        // The recursive lookup is used only if it found a real file. Getting
                        // genericIconPath back means it failed, and the direct file probes below are
                        // tried instead.
                        if(iconPath != genericIconPath && File.Exists(iconPath))
                            return iconPath;
                    }
                    // The probes use the full iconName with its prefix and original case, for
                    // example "valleza.foo.png". They try the skin root, its Icons folder, the
                    // app's Skins/<pluginSkin> folder, and that folder's Icons.
                    iconPath = Path.Combine((skinReader == null ? CF_params.pluginSkinPath : skinReader.skinPath), iconName + ".png");
                    if (!File.Exists(iconPath))
                    {
                        iconPath = (skinReader == null ? CF_params.pluginSkinPath : skinReader.skinPath) + Path.DirectorySeparatorChar + "Icons" + Path.DirectorySeparatorChar + iconName + ".png";
                    }
                    if (!File.Exists(iconPath))
                    {
                        iconPath = CFTools.CombinePath(CFTools.StartupPath, "Skins", CF_params.pluginSkin, iconName + ".png");
                    }
                    if (!File.Exists(iconPath))
                    {
                        iconPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin
                                   + Path.DirectorySeparatorChar + "Icons" + Path.DirectorySeparatorChar + iconName + ".png";
                    }
                }
                else if (!File.Exists(iconName))
                {
                    // Reached only when iconName is not an existing file; a name that already is a
                    // file path is returned unchanged by the final else. The skin table of the
                    // given reader is searched first, then the global one. If neither has an
                    // entry, s is null and the later Replace throws into the catch.
                    string s = SkinReader.GetSkinIconPath("", iconName, skinReader);
                    if (s == null || s == "")
                    {
                        if (skinReader != null)
                        {
                            s = SkinReader.GetSkinIconPath("", iconName, null);
                        }
                    }
                    if (s != null && s != "")
                    {
                        iconPath = (skinReader == null ? CF_params.pluginSkinPath : skinReader.skinPath) + Path.DirectorySeparatorChar + s.Replace("/", Path.DirectorySeparatorChar.ToString());
                    }
                    if (!File.Exists(iconPath))
                    {
                        iconPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin
                                   + Path.DirectorySeparatorChar + "Icons" + Path.DirectorySeparatorChar + s.Replace("/", Path.DirectorySeparatorChar.ToString());
                    }
                    if (!File.Exists(iconPath))
                    {
                        iconPath = CFTools.StartupPath + Path.DirectorySeparatorChar + "Skins" + Path.DirectorySeparatorChar + CF_params.pluginSkin
                                   + Path.DirectorySeparatorChar + s.Replace("/", Path.DirectorySeparatorChar.ToString());
                    }
                }
                else
                    iconPath = iconName;
            }
            catch (Exception e)
            {
                // An exception leaves iconPath at whatever it held, and the check below swaps it
                // for genericIconPath unless it is an existing file.
                CFTools.writeError(e.Message, e.StackTrace);
            }

            if (!File.Exists(iconPath))
            {
                iconPath = genericIconPath;
            }

            return iconPath;
        }
        /// <summary>
        /// Sets the off and down image names of a dynamic button and repaints only that button's
        /// bounds. An unknown button name, or a button without the dynamic flag, leaves everything
        /// unchanged.
        /// </summary>
        public void CF_loadButtonIcons(string buttonName, string _offimage, string _downimage)
        {
            // Buttons not found on this form are looked up on the main form. This assumes
            // s_mainForm is a CFPlugin and not null.
            int id = CF_getButtonID(buttonName);
            if (id == -1)
            {
                //Is it a main button?
                id = ((CFPlugin)s_mainForm).CF_getButtonID(buttonName);
                if (id == -1) { return; }
                 
                if (!((CFPlugin)s_mainForm).buttonArray[id].dynamicButton) { return; } // only dynamic main buttons may be changed
                ((CFPlugin)s_mainForm).buttonArray[id].offimage = _offimage;
                ((CFPlugin)s_mainForm).buttonArray[id].downimage = _downimage;
                ((CFPlugin)s_mainForm).Invalidate(((CFPlugin)s_mainForm).buttonArray[id].Bounds);
            }
            else
            {
                if (!buttonArray[id].dynamicButton) { return; } // only dynamic plugin buttons may be changed
                buttonArray[id].offimage = _offimage;
                buttonArray[id].downimage = _downimage;
                this.Invalidate(buttonArray[id].Bounds);
            }  
        }

        /// <summary>
        /// Sets the icon id of a button on this form or, failing that, on the main form, and
        /// repaints its bounds. Unlike CF_loadButtonIcons, no dynamicButton check is made, so any
        /// button found can be changed.
        /// </summary>
        public void CF_loadButtonIcon(string buttonName, string iconid)
        {
            int id = CF_getButtonID(buttonName);
            if (id == -1)
            {
                //Is it a main button?
                id = ((CFPlugin)s_mainForm).CF_getButtonID(buttonName);
                if (id == -1) { return; }

                ((CFPlugin)s_mainForm).buttonArray[id].iconId = iconid;
                ((CFPlugin)s_mainForm).Invalidate(((CFPlugin)s_mainForm).buttonArray[id].Bounds);
            }
            else
            {
                buttonArray[id].iconId = iconid;
                this.Invalidate(buttonArray[id].Bounds);
            }     
        }

        /// <summary>
        /// Passes no section, so neither image is drawn over the skin background.
        /// </summary>
        protected void CF_loadImages(string _offimage, string _downimage)
        {
            CF_loadImages(_offimage, _downimage, null);
        }
        /// <summary>
        /// Loads the page's off and down images, sets them as pagebackground and
        /// pagepressedbackground, and shows the off one. A null or empty name leaves that image
        /// null. A name that is not an existing file gives an 848×480 gray placeholder and sets
        /// placeholderBackground. For MAIN and REARSCREEN, a freshly loaded image is drawn over the
        /// skin's background image before it is cached.
        /// </summary>
        protected void CF_loadImages(string _offimage, string _downimage, string sectionID)
        {
            CFTools.writeLog("CFPLUGIN", "CF_loadImages", "");

            try
            {
                int newwidth, newheight;
                Image fmOffImage = null;
                Image fmDownImage = null;
                // Reset on each call so the flag only reports placeholders made by this load.
                placeholderBackground = false;

                if (_offimage != null && _offimage != "")
                {
                    if (File.Exists(_offimage))
                    {
                        // The imageCache key is the exact path string, so a cache hit skips
                        // compositing. A path first loaded for MAIN or REARSCREEN stays composited
                        // when another section loads it later.
                        if (SkinReader.imageCache.ContainsKey(_offimage))
                        {
                            fmOffImage = (Image)SkinReader.imageCache[_offimage];
                        }
                        else
                        {
                            fmOffImage = CFTools.ImageFromFile(_offimage);


                            if (sectionID != null)
                            {
                                if (sectionID == "MAIN" || sectionID == "REARSCREEN")
                                {
                                    // If the configured background is neither an existing path nor
                                    // a file in the skin's backgrounds folder, it is reset to
                                    // background.png. The reset changes both the skin attribute
                                    // and CFTools.backgroundimage, which affects later loads.
                                    if (!File.Exists(CFTools.backgroundimage))
                                    {
                                        if (File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage) == false && CFTools.backgroundimage != "background.png")
                                        {
                                            SkinReader.SetSkinAttribute("backgroundimage", "background.png", null);
                                            CFTools.backgroundimage = "background.png";
                                        }
                                    }

                                    if (File.Exists(CFTools.backgroundimage) || File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage))
                                    {
                                        Image backgroundImage = null;
                                        if (File.Exists(CFTools.backgroundimage))
                                        {
                                            backgroundImage = CFTools.ImageFromFile(CFTools.backgroundimage);
                                        }
                                        else
                                        {
                                            backgroundImage = CFTools.ImageFromFile(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage);
                                        }

                                        if (backgroundImage != null)
                                        {
                                            // The background is stretched to the off image's size,
                                            // for example 1920×1080 down to 800×480. The off image
                                            // is then drawn over it at its own size, so its
                                            // transparent areas show the background.
                                            Image bitmap = new Bitmap(fmOffImage.Width, fmOffImage.Height);
                                            Graphics graph = Graphics.FromImage(bitmap);
                                            graph.DrawImage(backgroundImage, new Rectangle(0, 0, fmOffImage.Width, fmOffImage.Height), new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height), GraphicsUnit.Pixel);
                                            graph.DrawImage(fmOffImage, new Rectangle(0, 0, fmOffImage.Width, fmOffImage.Height), new Rectangle(0, 0, fmOffImage.Width, fmOffImage.Height), GraphicsUnit.Pixel);
                                            graph.Dispose();
                                            fmOffImage = bitmap;
                                        }
                                    }
                                }
                            }

                            // The result, composited or not, is cached under the path, and later
                            // calls reuse it until imageCache is cleared.
                            SkinReader.imageCache.Add(_offimage, fmOffImage);
                        }
                    }
                    else
                    {
                        placeholderBackground = true;
                        // The placeholder is not cached, so a new bitmap is made on every call
                        // while the file is missing.
                        Bitmap bitmap = new Bitmap(848, 480);
                        Graphics graph = Graphics.FromImage(bitmap);
                        using (Brush fillBrush = new SolidBrush(Color.LightGray))
                        {
                            graph.FillRectangle(fillBrush, new Rectangle(0, 0, 848, 480));
                        }
                        graph.Dispose();
                        fmOffImage = bitmap;
                    }
                }

                if (_downimage != null && _downimage != "")
                {
                    if (File.Exists(_downimage))
                    {
                        if (SkinReader.imageCache.ContainsKey(_downimage))
                        {
                            fmDownImage = (Image)SkinReader.imageCache[_downimage];
                        }
                        else
                        {
                            fmDownImage = CFTools.ImageFromFile(_downimage);

                            if (sectionID != null)
                            {
                                // The same background steps run for the down image, so both states
                                // sit on the same background.
                                if (sectionID == "MAIN" || sectionID == "REARSCREEN")
                                {
                                    if (!File.Exists(CFTools.backgroundimage))
                                    {
                                        if (File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage) == false && CFTools.backgroundimage != "background.png")
                                        {
                                            SkinReader.SetSkinAttribute("backgroundimage", "background.png", null);
                                            CFTools.backgroundimage = "background.png";
                                        }
                                    }

                                    if (File.Exists(CFTools.backgroundimage) || File.Exists(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage))
                                    {
                                        Image backgroundImage = null;
                                        if (File.Exists(CFTools.backgroundimage))
                                        {
                                            backgroundImage = CFTools.ImageFromFile(CFTools.backgroundimage);
                                        }
                                        else
                                        {
                                            backgroundImage = CFTools.ImageFromFile(CF_params.pluginSkinPath + Path.DirectorySeparatorChar + "backgrounds" + Path.DirectorySeparatorChar + CFTools.backgroundimage);
                                        }

                                        if (backgroundImage != null)
                                        {
                                            Image bitmap = new Bitmap(fmDownImage.Width, fmDownImage.Height);
                                            Graphics graph = Graphics.FromImage(bitmap);
                                            graph.DrawImage(backgroundImage, new Rectangle(0, 0, fmDownImage.Width, fmDownImage.Height), new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height), GraphicsUnit.Pixel);
                                            graph.DrawImage(fmDownImage, new Rectangle(0, 0, fmDownImage.Width, fmDownImage.Height), new Rectangle(0, 0, fmDownImage.Width, fmDownImage.Height), GraphicsUnit.Pixel);
                                            graph.Dispose();
                                            fmDownImage = bitmap;
                                        }
                                    }
                                }
                            }

                            SkinReader.imageCache.Add(_downimage, fmDownImage);
                        }
                    }
                    else
                    {
                        // The pressed placeholder uses a darker gray than the off one, so the two
                        // states still look different.
                        placeholderBackground = true;
                        Bitmap bitmap = new Bitmap(848, 480);
                        Graphics graph = Graphics.FromImage(bitmap);
                        using (Brush fillBrush = new SolidBrush(Color.DarkGray))
                        {
                            graph.FillRectangle(fillBrush, new Rectangle(0, 0, 848, 480));
                        }
                        graph.Dispose();
                        fmDownImage = bitmap;
                    }
                }


                // Both images are scaled to the size derived from the off image (without one, the
                // down image), so the two stay the same size. For example, 800×480 at 1.25×1.0
                // becomes 1000×480.
                if ((fmOffImage != null || fmDownImage != null) && (getScaleSizeX() != 1.0 || getScaleSizeY() != 1.0))
                {
                    newwidth = (int)((fmOffImage ?? fmDownImage).Width * getScaleSizeX());
                    newheight = (int)((fmOffImage ?? fmDownImage).Height * getScaleSizeY());
                    if (fmOffImage != null) { fmOffImage = CFTools.ImageResize(fmOffImage, newwidth, newheight); }
                    if (fmDownImage != null) { fmDownImage = CFTools.ImageResize(fmDownImage, newwidth, newheight); }
                }

                // At scale 1×1 these hold the very instances stored in imageCache; otherwise they
                // hold resized copies.
                pagebackground = fmOffImage;
                pagepressedbackground = fmDownImage;
                // The off image is shown first. The down image is kept in pagepressedbackground for the
                // pressed state.
                BackgroundImage = pagebackground;

            }
            catch (Exception e)
            {
                // An exception before the assignments leaves the previous page images and
                // BackgroundImage in place, though placeholderBackground has already been reset.
                CFTools.writeError(e.Message, e.StackTrace);
            }
        }
        /// <summary>
        /// Creates the config reader that CF_writePluginLog checks before it writes anything.
        /// </summary>
        protected void CF_loadConfig(string configpath)
        {
            pluginConfig = new ConfigReader(this, configpath);
        }
        /// <summary>
        /// Each call replaces pluginLang with a new reader for the given path.
        /// </summary>
        protected void CF_loadLang(string langpath)
        {
            pluginLang = new LanguageReader(langpath);
        }
    }
}
