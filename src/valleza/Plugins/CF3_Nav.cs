/*
 * Defines the navigation data exchanged with a navigation plugin and the abstract base such a
 * plugin derives from. CFNavInfoBundle groups the current readings as strings together with a
 * current and a destination CFNavLocation. CFNavLocation carries an address and coordinates, and
 * CFPOICategory pairs a point-of-interest category name with a number. CFNavPlugin redeclares the
 * navigation members of CFPlugin as abstract overrides, so a concrete plugin must implement every
 * one of them. CF_fireNavVoiceEvent passes a voice prompt on to CF_navVoiceEvent subscribers.
 */
namespace valleza.Plugins
{
    using System.Runtime.CompilerServices;

    public class CFNavInfoBundle
    {
        public string altitude;
        public string azimuth;
        public CFNavLocation currentlocation;
        public CFNavLocation destlocation;
        public string direction;
        public string eta;
        public string etr;
        public bool inroute;
        public string lockedsatellites;
        public string remainingdistance;
        public string speed;
        public string nextturn;

        /// <summary>
        /// Every string reading starts as "" and both locations are created here, so a consumer can
        /// read any field of a fresh bundle without a null check; inroute stays false.
        /// </summary>
        public CFNavInfoBundle()
        {
            this.altitude = "";
            this.azimuth = "";
            this.direction = "";
            this.eta = "";
            this.etr = "";
            this.lockedsatellites = "";
            this.remainingdistance = "";
            this.speed = "";
            this.nextturn = "";
            this.currentlocation = new CFNavLocation();
            this.destlocation = new CFNavLocation();
        }
    }

    public class CFNavLocation
    {
        public string description;
        public string house;
        public string city;
        public string street;
        public string state;
        public string zip;
        public string telephone;
        public double latitude;
        public double longitude;
        public double distance;

        /// <summary>
        /// Coordinates and distance start at -1.0, while the address and telephone strings are left
        /// null, unlike the empty strings in CFNavInfoBundle.
        /// </summary>
        public CFNavLocation()
        {
            this.latitude = -1.0;
            this.longitude = -1.0;
            this.distance = -1.0;
        }
    }

    public class CFPOICategory
    {
        public string name;
        public int number;
    }

    public abstract partial class CFPlugin
    {
        /// <summary>
        /// Called by the host to hand the navigation plugin's voice prompt on to this plugin's
        /// CF_navVoiceEvent subscribers, like the other CF_fire* events.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void CF_fireNavVoiceEvent(System.EventArgs e)
        {
            // An event with no subscribers is null, so this check keeps the call from throwing a
            // NullReferenceException.
            if (CF_navVoiceEvent != null)
            {
                CF_navVoiceEvent(this, e);
            }
        }
    }

    public abstract class CFNavPlugin : CFPlugin
    {
        /// <summary>
        /// Public and not assigned in this class, so it stays null until something outside sets it.
        /// </summary>
        public ICFInterfaceSetup ICFSetup;

        public abstract override event CFNavVoiceEventHandler CF_navVoiceEvent;
        public abstract override bool CF_navIsPOICategoryVisible(int poinumber);
        public abstract override bool CF_navIsVisible();
        public abstract override CFNavLocation CF_navGetDestination();
        public abstract override CFNavLocation CF_navGetLocation();
        public abstract override CFNavLocation[] CF_navGetHistory(int maxlocations);
        public abstract override string CF_navGetInfo(CFNavInfo infoType);
        public abstract override CFNavInfoBundle CF_navGetInfoBundle();
        public abstract override CFPOICategory[] CF_navGetPOICategories();
        public abstract override CFPOICategory[] CF_navGetPOISubCategories(int poinumber);
        public abstract override void CF_localskinsetup();
        public abstract override void CF_navCancelRoute();
        public abstract override void CF_navShowMenu();
        public abstract override void CF_navSetDestination(CFNavLocation navLocation);
        public abstract override void CF_navSetDestination(CFNavLocation navLocation, bool openNav, bool fullScreen);
        public abstract override void CF_navShowPOICategory(int poinumber, bool visible);
        public abstract override void CF_navShowViewMenu();
        public abstract override void CF_navZoomIn();
        public abstract override void CF_navZoomOut();
        public abstract override void CF_pluginInit();
        public abstract override CFNavLocation[] CF_navGetPOILocations(int poinumber, int subpoinumber);

        /// <summary>
        /// Runs after the CFPlugin constructor, so these flags override whatever it set: a nav
        /// plugin reports no settings and marks itself as both GUI and nav.
        /// </summary>
        public CFNavPlugin()
        {
            this.CF_params.hasSettings = false;
            this.CF_params.hasBasicSettings = false;
            this.CF_params.isGUI = true;
            this.CF_params.isNav = true;
        }
    }
}
