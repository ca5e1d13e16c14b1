namespace valleza.Plugins
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// These are zero-based button slots, with -1 meaning no button, and they are static fields
    /// rather than constants so the values can be changed at run time.
    /// </summary>
    public class CFSetupButton
    {
        public static int None = -1;
        public static int One = 0;
        public static int Two = 1;
        public static int Three = 2;
        public static int Four = 3;
        public static int Five = 4;
        public static int Six = 5;
        public static int Seven = 6;
        public static int Eight = 7;
    }

    public class CFSetupHandlerParams
    {
        public int button;
        public CF_Dialogs dialogtype;
        public string listheader;
        public CFControls.CFListViewItem[] listviewitems;
        public CFSetupHandlerParams.dlgresult result;
        public CFSetupHandlerRequest requesttype;
        public string title;
        public int userdata1;
        public string userdata2;
        public bool writebutton;
        public bool writebuttonwithvalue;

        public CFSetupHandlerParams()
        {
            this.requesttype = CFSetupHandlerRequest.None;
            // userdata1 starts at 1 and not 0, so code reading it should not treat 1 as a value
            // the caller set.
            this.userdata1 = 1;
            this.userdata2 = "";
            this.dialogtype = CF_Dialogs.FileBrowser;
            this.title = "";
            this.listheader = "";
            this.button = CFSetupButton.One;
            this.writebutton = true;
            // The result is created here so a handler can fill in ok, text and value without
            // allocating it.
            this.result = new CFSetupHandlerParams.dlgresult();
        }

        public class dlgresult
        {
            public bool ok;
            public object pobject;
            public string text;
            public string value;
        }
    }

    /// <summary>
    /// A provider of setup pages that the host's settings screen drives (CFNavPlugin.ICFSetup,
    /// CFBluetooth.ICFSetup), with CFSetupButton and CFSetupHandlerParams as the terms of its
    /// button handlers. Nothing in this library calls a member of it.
    /// </summary>
    public interface ICFInterfaceSetup
    {
    }
}
