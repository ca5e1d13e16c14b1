using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static valleza.Plugins.CFControls;

namespace valleza.Plugins
{
    /// <summary>
    /// The state of CFPlugin: its fields, events and constructor. Some values have a second name
    /// (the _CF_* names); each value is stored once, mostly in CF_params and CF_displayHooks, and the
    /// other names are properties over it.
    /// </summary>
    public abstract partial class CFPlugin : CFForm
    {
        #region Host

        /// <summary>The host program. It is set by the host; every plugin shares it.</summary>
        public static ICFMain s_mainForm;
        internal static ICFMain mainClass { get => s_mainForm; set => s_mainForm = value; }
        internal static ICFMain _CF_Main { get => s_mainForm; set => s_mainForm = value; }

        /// <summary>Drops all input that arrives through a rear-screen form.</summary>
        public static bool disableRearScreen;

        // The last front and rear plugin forms shown.
        internal static CFPlugin lastFrontPlugin;
        internal static CFPlugin lastRearPlugin;

        #endregion

        #region Parameters and display hooks

        /// <summary>The plugin's names, flags and the skin, language and config paths in use.</summary>
        public CFPluginParams CF_params = new CFPluginParams();
        /// <summary>What the host sets before init: display, rear flag, overrides and which controls load.</summary>
        public CFDisplayHooks CF_displayHooks = new CFDisplayHooks();

        // Plugin name (non-empty means the plugin has its own skin reader).
        internal string plugin { get => CF_params.pluginName; set => CF_params.pluginName = value; }
        internal string _CF_Plugin_Instance { get => CF_params.pluginName; set => CF_params.pluginName = value; }
        internal string _CF_pluginInstance;

        internal bool _CF_isGUI { get => CF_params.isGUI; set => CF_params.isGUI = value; }

        // Skin and language last loaded.
        internal string pluginSkin { get => CF_params.pluginSkin; set => CF_params.pluginSkin = value; }
        internal string _CF_Plugin_Theme { get => CF_params.pluginSkin; set => CF_params.pluginSkin = value; }
        internal string _CF_Plugin_Language { get => CF_params.pluginLanguage; set => CF_params.pluginLanguage = value; }

        // Skin, language and config paths.
        internal string pluginSkinPath { get => CF_params.pluginSkinPath; set => CF_params.pluginSkinPath = value; }
        internal string _CF_LanguagePath { get => CF_params.pluginLanguagePath; set => CF_params.pluginLanguagePath = value; }
        internal string _CF_LanguageFile { get => CF_params.pluginLanguageFile; set => CF_params.pluginLanguageFile = value; }
        internal string _CF_PluginConfigFile { get => CF_params.pluginConfigFile; set => CF_params.pluginConfigFile = value; }
        internal string _CF_PluginConfigPath;
        /// <summary>Config and log live under AppDataPathGlobal instead of AppDataPath.</summary>
        internal bool _CF_UseGlobalConfig;

        // Display number (1-based) and rear-screen flag.
        internal int currentDisplayNumber { get => CF_displayHooks.displayNumber; set => CF_displayHooks.displayNumber = value; }
        internal int _CF_screenIndex { get => CF_displayHooks.displayNumber; set => CF_displayHooks.displayNumber = value; }
        internal bool rearScreen { get => CF_displayHooks.rearScreen; set => CF_displayHooks.rearScreen = value; }
        internal bool _CF_isScreen { get => CF_displayHooks.rearScreen; set => CF_displayHooks.rearScreen = value; }

        // Other start-up values of CF3_initPlugin.
        internal bool _CF_initFormDone;
        internal bool _CF_keepAlive;
        internal string _CF_Plugin_Build;
        internal string _CF_Plugin_MediaVar;

        #endregion

        #region Readers, section and scale

        protected SkinReader pluginSkinReader;
        protected LanguageReader pluginLang;
        protected ConfigReader pluginConfig;

        /// <summary>Current section ID, upper case (set by CF3_initSection).</summary>
        internal string currentSection = "";
        /// <summary>Name of the section attribute that holds the bounds.</summary>
        internal string boundsAttribute = "bounds";
        /// <summary>Skin controls are loaded by CF3_initSection.</summary>
        internal bool loadSkinControls = true;
        /// <summary>Re-run CF3_initPlugin on the next section (resolution change).</summary>
        public static bool reinitPlugins;
        /// <summary>Fallback icon path (generic.png of the skin).</summary>
        internal string genericIconPath = "";

        // Width and height ratio per display.
        internal double[] widthRatios;
        internal double[] heightRatios;

        // Page images (off and down) drawn behind the controls.
        internal Image pagebackground;
        internal Image pagepressedbackground;
        /// <summary>A background image was missing and a placeholder was used.</summary>
        internal bool placeholderBackground;

        // Icon path caches.
        internal Dictionary<string, string> iconPathCache = new Dictionary<string, string>();
        internal Dictionary<SkinReader, Dictionary<string, string>> readerIconPathCaches = new Dictionary<SkinReader, Dictionary<string, string>>();

        /// <summary>The first line of the plugin log is still to be written in this run.</summary>
        internal bool firstPluginLog = true;

        #endregion

        #region Controls

        public CFButton[] buttonArray;
        public CFLabel[] labelArray;
        public CFPictureBox[] pictureboxArray;
        public CFPictureBox2[] picturebox2Array;
        // The carousels are held in an untyped field: CFCarousel is a WPF control, and a field of its
        // type would stop the form from loading at all where WPF is missing (Mono).
        private object carousels;
        public CFCarousel[] carouselArray { get => (CFCarousel[])carousels; set => carousels = value; }
        public CFAdvancedList[] advancedlistArray;
        public CFAdvancedListIndexer[] advancedlistindexerArray;
        public CFGestureArea[] gestureareaArray;
        public CFPositionIndicator[] positionindicatorArray;
        public CFGauge[] gaugeArray;
        public CFListView[] listviewArray;
        public CFPanel[] panelArray;
        public CFVis[] visArray;

        #endregion

        #region Input and navigation state

        // Keyboard navigation order.
        internal CFButtonIndexes[] buttonIndexes;
        internal int buttonLocation;
        internal int buttonStartIndex;
        internal int buttonEndIndex;
        internal CFButton currButton;
        internal bool buttonSelected;
        internal bool EnterSpaceKeyUp;
        internal bool secondButtonSet;
        internal int savedButtonLocation;
        internal bool ignoreNextTab;
        internal bool locationStepped;
        internal bool keyboardHighlight;
        internal bool highlightAlwaysDraw;
        internal bool enterSpaceKeyDown;
        internal bool keysDisabled;

        // Press state.
        internal bool pressActive;
        internal int holdTicks;
        internal MouseEventArgs mouseDownArgs;
        internal MouseEventArgs lastMouseEvent;
        internal bool pictureBoxSelected;
        internal CFPictureBox currPictureBox;
        internal bool carouselSelected;
        private object pressedCarousel;
        internal CFCarousel currCarousel { get => (CFCarousel)pressedCarousel; set => pressedCarousel = value; }
        internal bool labelSelected;
        internal CFLabel currLabel;
        internal bool indexerSelected;
        internal CFAdvancedListIndexer currIndexer;
        internal bool reenableGestureArea;

        // Drawing and refresh flags.
        internal bool rebuildLabelsButtons;
        internal bool trackingmode;
        internal bool DynamicSecondaryImage;
        /// <summary>
        /// The window under the mouse pointer, 0 where there is none. Where user32 is missing
        /// (Mono), this form's handle while the pointer is over it.
        /// </summary>
        internal int WindowUnderMouse
        {
            get
            {
                try { return Win32.WindowFromPoint(Control.MousePosition).ToInt32(); }
                catch (DllNotFoundException) { } catch (EntryPointNotFoundException) { }
                return Visible && Bounds.Contains(Control.MousePosition) ? Handle.ToInt32() : 0;
            }
        }

        // Auto-hide, focus and control sets.
        internal int autoHideInterval;
        internal Timer autoHideTimer;
        internal bool lostFocusHide;
        internal Timer delayHideTimer;
        internal bool autoHidden;
        internal bool mainControlsChanged;
        internal bool useRouteControlSets;

        // Timers created by the constructor.
        internal Timer pressTimer;
        internal Timer holdActionTimer;
        internal Timer pressRepeatTimer;
        internal Timer keyboardHighlightTimer;
        internal Timer focusTimer;
        internal Timer updateTextTimer;

        #endregion

        #region Events raised by CF_fire*

        public event EventHandler<CFBufferStatusArgs> StatusEvent;
        public event EventHandler<CFDriveEventArgs> DriveInserted;
        public event EventHandler<CFDriveEventArgs> DriveRemoved;
        public event EventHandler ConnectionEstablished;
        public event EventHandler ConnectionError;
        public event EventHandler ConnectionLost;
        public event EventHandler<TrackPositionChangedArgs> TrackPositionChanged;
        public event EventHandler NextTrack;
        public event EventHandler PreviousTrack;
        public event EventHandler<Microsoft.Win32.PowerModeChangedEventArgs> PowerModeChanged;
        public event EventHandler<CFPowerModeChangedEventArgs> CFPowerModeChanged;
        public event EventHandler ApplicationLoaded;
        public event EventHandler ApplicationClosing;
        public event EventHandler SpeechCompleted;
        public event PlaylistLoadedHandler PlaylistLoaded;
        public event EventHandler<CFTagInformation> TagInformationRecieved;
        public event EventHandler<string> AudioMessageRecieved;
        public event EventHandler<CFPluginEventArgs> PluginEvent;

        public delegate void PlaylistLoadedHandler(CFListViewItem[] playlist, bool push);

        #endregion

        #region Nested types

        /// <summary>Event data of a plugin event, raised through the host to every plugin.</summary>
        public class CFPluginEventArgs : EventArgs
        {
            public string pluginName;
            public string eventName;
            public string eventData;

            public CFPluginEventArgs() { }
            public CFPluginEventArgs(string pluginName, string eventName, string eventData)
            {
                this.pluginName = pluginName;
                this.eventName = eventName;
                this.eventData = eventData;
            }
        }

        /// <summary>Window state of the main form as the host reports it.</summary>
        public enum FormWindowState
        {
            Normal,
            Minimized,
            Maximized
        }

        #endregion

        #region Constructor

        // No controls: the state of a new form, and of one whose section is cleared.
        private void EmptyControlArrays()
        {
            buttonArray = new CFButton[0];
            labelArray = new CFLabel[0];
            pictureboxArray = new CFPictureBox[0];
            picturebox2Array = new CFPictureBox2[0];
            ClearCarousels();
            advancedlistArray = new CFAdvancedList[0];
            advancedlistindexerArray = new CFAdvancedListIndexer[0];
            gestureareaArray = new CFGestureArea[0];
            positionindicatorArray = new CFPositionIndicator[0];
            gaugeArray = new CFGauge[0];
            listviewArray = new CFListView[0];
            panelArray = new CFPanel[0];
            visArray = new CFVis[0];
        }

        protected CFPlugin()
        {
            EmptyControlArrays();

            // Press/hold progress, hold action, keyboard highlight, focus return and CML text refresh.
            pressTimer = new Timer();
            pressTimer.Interval = 100;
            pressTimer.Tick += new EventHandler(CF_pluginProgressTimer_Tick);
            holdActionTimer = new Timer();
            pressRepeatTimer = new Timer();
            keyboardHighlightTimer = new Timer();
            keyboardHighlightTimer.Interval = 5000;
            keyboardHighlightTimer.Tick += delegate { CF_moveButtonOff(); };
            focusTimer = new Timer();
            focusTimer.Interval = 100;
            focusTimer.Tick += new EventHandler(CF_pluginFocusTimer_Tick);
            updateTextTimer = new Timer();
            updateTextTimer.Interval = 1000;
            updateTextTimer.Tick += new EventHandler(CF_pluginUpdateText_Tick);

            this.MouseDown += new MouseEventHandler(CF_mousedown);
            this.MouseUp += new MouseEventHandler(CF_mouseup);
            this.MouseMove += new MouseEventHandler(CF_pluginMouseEvent);
            this.KeyDown += new KeyEventHandler(CF_keydown);
            this.KeyUp += new KeyEventHandler(CF_pluginKeyInput_KeyUp);
            this.Paint += delegate (object sender, PaintEventArgs e) { PaintControls(e.ClipRectangle, e.Graphics); };
            this.VisibleChanged += new EventHandler(CFPlugin_VisibleChanged);
        }

        #endregion
    }

    /// <summary>The plugin's names, flags and the skin, language and config paths in use.</summary>
    public class CFPluginParams
    {
        // Empty until CF3_initPlugin names the plugin (a dialog on the main skin never does).
        public string pluginName = "";
        public bool isGUI;
        public bool isNav;
        public bool hasSettings = true;
        public bool hasBasicSettings = true;
        public string pluginSkin;
        public string pluginSkinPath;
        public string pluginLanguage;
        public string pluginLanguagePath;
        public string pluginLanguageFile;
        public string pluginConfigFile;
        public string displayName;
        public string settingsDisplayName;
        public string settingsDisplayDesc;
    }

    /// <summary>What the host sets on a plugin before CF_pluginInit.</summary>
    public class CFDisplayHooks
    {
        /// <summary>1-based display the form is on.</summary>
        public int displayNumber = 1;
        public bool rearScreen;
        public string sectionIdOverride;
        public string controlsIdOverride;
        public SkinIdOverride skinIdOverride = new SkinIdOverride();
        public LoadControl loadControl = new LoadControl();

        /// <summary>Image IDs used instead of "Off" and "Down".</summary>
        public class SkinIdOverride
        {
            public string off;
            public string down;
        }

        /// <summary>Which skin control types CF3_initSection loads.</summary>
        public class LoadControl
        {
            public bool gauges = true;
            public bool advancedlistindexer = true;
            public bool positionindicators = true;
            public bool gestureareas = true;
            public bool labels = true;
            public bool buttons = true;
            public bool pictureboxes = true;
            public bool pictureboxes2 = true;
            public bool listviews = true;
            public bool advlistviews = true;
            public bool panels = true;
            public bool visuals = true;
            public bool carousels = true;
        }
    }
}
