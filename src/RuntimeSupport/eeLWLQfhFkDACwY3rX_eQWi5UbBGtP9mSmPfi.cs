/*
 * Declares the shared support types and enumerations for the list controls, the item templates, a
 * COM metadata editor and the plugin host. MetadataTokens resolves metadata tokens against the
 * first module of its own assembly. ProtectionAttribute and each ProtectedData block struct use
 * that resolution in a static constructor check. The check passes the base64 public key token of
 * the resolved type's assembly, together with a fixed key string, to eQWi5UbBGtP9mSmPfi.e93owp6U0.
 * If the result differs from a stored string, the check loops forever calling
 * ce4DmfsmSrOT856tDgfrkMb, so the first use of that type never returns.
 */
using System;

namespace RuntimeSupport{internal class RuntimeInitializer{public RuntimeInitializer(){}static RuntimeInitializer(){}internal static void Initialize(){}internal static void Trace(string message){}static bool enabled;}
}
namespace MetadataSupport{internal class MetadataTokens{public MetadataTokens(){RuntimeSupport.RuntimeInitializer.Initialize();}static MetadataTokens(){RuntimeSupport.RuntimeInitializer.Initialize();Module=typeof(MetadataTokens).Assembly.GetModules()[0].ModuleHandle;}internal static System.RuntimeTypeHandle GetTypeHandle(int token){return Module.GetRuntimeTypeHandleFromMetadataToken(token);}internal static System.RuntimeFieldHandle GetFieldHandle(int token){return Module.GetRuntimeFieldHandleFromMetadataToken(token);}internal static System.ModuleHandle Module;}
}
namespace ProtectionSupport{[System.Runtime.InteropServices.ComVisible(true)][AttributeUsage(System.AttributeTargets.Assembly|System.AttributeTargets.Class|System.AttributeTargets.Struct|System.AttributeTargets.Enum|System.AttributeTargets.Method|System.AttributeTargets.Property|System.AttributeTargets.Field|System.AttributeTargets.Event|System.AttributeTargets.Interface|System.AttributeTargets.Parameter|System.AttributeTargets.Delegate,AllowMultiple=true,Inherited=false)]sealed class ProtectionAttribute:Attribute{public ProtectionAttribute(){RuntimeSupport.RuntimeInitializer.Initialize();applyToMembers=true;exclude=true;stripAfterUse=true;}static ProtectionAttribute(){if(eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.e93owp6U0(Convert.ToBase64String(Type.GetTypeFromHandle(MetadataSupport.MetadataTokens.GetTypeHandle(33555553)).Assembly.GetName().GetPublicKeyToken()),"ewHwYPJl4U")!="HhcXxFJIDYJfrHhd2vrjPE2lEyO9AY6zW3wOV4T9RhM=")while(true)eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.ce4DmfsmSrOT856tDgfrkMb();}
/// <summary>
/// SpecialName marks these Get/Set pairs the way property accessors are marked. Each pair only
/// reads or writes one of the three flags declared at the end of the class.
/// </summary>
[System.Runtime.CompilerServices.SpecialName]
public bool GetApplyToMembers(){return applyToMembers;}
[System.Runtime.CompilerServices.SpecialName]
public void SetApplyToMembers(bool value){applyToMembers=value;}
[System.Runtime.CompilerServices.SpecialName]
public bool GetExclude(){return exclude;}
[System.Runtime.CompilerServices.SpecialName]
public void SetExclude(bool value){exclude=value;}
[System.Runtime.CompilerServices.SpecialName]
public bool GetStripAfterUse(){return stripAfterUse;}
[System.Runtime.CompilerServices.SpecialName]
public void SetStripAfterUse(bool value){stripAfterUse=value;}
/// <summary>
/// The public constructor sets all three flags to true, so a new ProtectionAttribute starts with
/// members applied, excluded and stripped until a setter changes them.
/// </summary>
bool applyToMembers;bool exclude;bool stripAfterUse;}
}
/// <summary>
/// The nested structs declare no fields, so Size alone fixes how many bytes each one occupies.
/// </summary>
internal class ProtectedData{
/// <summary>
/// With explicit layout and Pack=1 there is no padding, so Block32 is exactly 32 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit,Pack=1,Size=32)]private struct Block32{
/// <summary>
/// A static constructor runs once, before the first use of Block32. A mismatch in the key token
/// check therefore hangs whichever caller touches the struct first.
/// </summary>
static Block32(){if(eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.e93owp6U0(Convert.ToBase64String(Type.GetTypeFromHandle(MetadataSupport.MetadataTokens.GetTypeHandle(33555555)).Assembly.GetName().GetPublicKeyToken()),"eZ8wuW71DE")!="efB08RxdW5sZ5AGRGcE3idTwWg0rwCBfrmrAkcJaZNw=")while(true)eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.ce4DmfsmSrOT856tDgfrkMb();}
}
/// <summary>
/// The same layout rules give exactly 16 bytes; only the metadata token, key and expected string
/// differ from Block32's check.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit,Pack=1,Size=16)]private struct Block16{
static Block16(){if(eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.e93owp6U0(Convert.ToBase64String(Type.GetTypeFromHandle(MetadataSupport.MetadataTokens.GetTypeHandle(33555556)).Assembly.GetName().GetPublicKeyToken()),"e3GwftNSCe")!="AWmgZA+B6NwzkN13JuDFQLXZKw63pAgUy1MtgYvA10k=")while(true)eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.ce4DmfsmSrOT856tDgfrkMb();}
}
/// <summary>
/// Exactly 18 bytes, guarded by the same kind of check with its own token and strings.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit,Pack=1,Size=18)]private struct Block18{
static Block18(){if(eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.e93owp6U0(Convert.ToBase64String(Type.GetTypeFromHandle(MetadataSupport.MetadataTokens.GetTypeHandle(33555557)).Assembly.GetName().GetPublicKeyToken()),"eBTwMYIwXI")!="eiLvJtn3jfTnAqAcFv9dTN4HufSk4MhW7Xpjl32YTkI=")while(true)eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.ce4DmfsmSrOT856tDgfrkMb();}
}
/// <summary>
/// Exactly 15 bytes, guarded by the same kind of check with its own token and strings.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit,Pack=1,Size=15)]private struct Block15{
static Block15(){if(eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.e93owp6U0(Convert.ToBase64String(Type.GetTypeFromHandle(MetadataSupport.MetadataTokens.GetTypeHandle(33555558)).Assembly.GetName().GetPublicKeyToken()),"eP1wt48OUy")!="Iuaj01W61YomfrGn7kE87sc5fVuCotJcHsP8Uf7h7NU=")while(true)eeLWLQfhFkDACwY3rX.eQWi5UbBGtP9mSmPfi.ce4DmfsmSrOT856tDgfrkMb();}
}
/// <summary>
/// The static dictionary has no initializer here, so it stays null until something assigns it;
/// reading it before then throws.
/// </summary>
internal static System.Collections.Generic.Dictionary<string,int>nameIndex;
}
namespace CFControlsExtender.Base{
/// <summary>
/// Vertical and horizontal scrollbars share this enum.
/// </summary>
public enum ScrollbarAlignment{
/// <summary>
/// Left and Top are both 0, and Right and Bottom are both 1, so either name of a pair compares
/// equal.
/// </summary>
Left=0,Top=0,
Right=1,Bottom=1}
public enum RequestChunkType{
/// <summary>
/// Implicit values run Next=0, Previous=1, Current=2.
/// </summary>
Next,Previous,Current}
public enum MouseGestureType{
/// <summary>
/// Values run from 0 to 3 in declaration order.
/// </summary>
LeftToRight,RightToLeft,TopToBottom,BottomToTop}
}
namespace CFControlsExtender.Imaging{
/// <summary>
/// With Flags, the values combine bitwise; for example Top|Left is 1+4=5, and None (0) means
/// nothing is cut.
/// </summary>
[Flags]
public enum CutOff{
None=0,Top=1,Bottom=2,Left=4,Right=8}
}
namespace CFControlsExtender.ItemsBuilder{
public enum ItemOption{
/// <summary>
/// Outline and DropShadow take the implicit values 1 and 2.
/// </summary>
None=0,Outline,DropShadow}
public enum LayoutType{
/// <summary>
/// Stacked is 0 and Floating is 1.
/// </summary>
Stacked,Floating}
public enum ItemAlignment: int{
/// <summary>
/// Horizontal and vertical names are aliases: Left and Top are both 1, Center and Middle are both
/// 2, and Right and Bottom are both 3. Fit is 0.
/// </summary>
Fit=0,Left=1,Top=1,Center=2,Middle=2,Right=3,Bottom=3}
public enum ItemGroupType: int{
/// <summary>
/// Values run continuously from 0 to 12, so they can serve as small array indexes.
/// </summary>
Default=0,Alternate=1,Selected=2,Highlighted=3,SelectedHighlighted=4,Deleter=5,Header=6,Footer=7,Indexer=8,Spacer=9,Focus=10,HeaderFocus=11,FooterFocus=12}
public enum CacheKeys: int{
/// <summary>
/// Values are 0, 1 and 2.
/// </summary>
_Default=0,_IndexChars=1,_IndexResults=2}
}
namespace CFControlsExtender.Interfaces{
using System.Collections.Generic;
using CFControlsExtender.ItemsBuilder;
using System.Drawing;
using System.Xml;
/// <summary>
/// A template container loads its template either from a file name or from an already parsed
/// XmlDocument. It exposes the resulting style and font caches keyed by string, plus a Has flag for
/// each item group kind.
/// </summary>
public interface ITemplateContainer{IDictionary<string,CFControlsExtender.ItemsBuilder.StyleItem>StyleCache{get;}
IDictionary<string,Font>FontCache{get;}
CFControlsExtender.ItemsBuilder.ItemGroupTemplate ItemGroupTemplate{get;}
/// <summary>
/// ScaleRatio is the only settable member, holding separate x and y factors.
/// </summary>
PointF ScaleRatio{get;set;}
void Read(string filename);
void Read(XmlDocument document);
bool HasDefault{get;}
bool HasAlternate{get;}
bool HasHeader{get;}
bool HasFooter{get;}
bool HasSelected{get;}
bool HasHighlighted{get;}
bool HasSelectedHighlighted{get;}
bool HasDeleter{get;}
bool HasIndexer{get;}
bool HasSpacer{get;}
}
/// <summary>
/// Render builds one Image for an item group. Its style and font dictionaries have the same shape
/// as ITemplateContainer's StyleCache and FontCache.
/// </summary>
public interface IItemRenderer{Image Render(CFControlsExtender.ItemsBuilder.ItemGroup group,IDictionary<string,CFControlsExtender.ItemsBuilder.StyleItem>styles,IDictionary<string,Font>fonts);
/// <summary>
/// ReadDataSource uses the standard EventHandler&lt;T&gt; pattern with ReadDataSourceArgs as its
/// payload.
/// </summary>
event EventHandler<ReadDataSourceArgs>ReadDataSource;
}
}
namespace CFControlsExtender.Listview{
public enum FilterType{
Blur,Invert,Grayscale,Brightness,Contrast,Color}
}
namespace WMFSDKWrapper{
using System;
using System.Runtime.InteropServices;
/// <summary>
/// ComImport with InterfaceIsIUnknown binds calls by vtable position, so these methods must keep
/// their order. Reordering or inserting a method would call the wrong native slot.
/// </summary>
[ComImport()]
[GuidAttribute("96406BD9-2B2B-11d3-B36B-00C04F6108FF")]
[InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
public interface IWMMetadataEditor{
/// <summary>
/// PreserveSig returns the raw HRESULT as uint instead of throwing, so callers must check it; 0 is
/// success.
/// </summary>
[PreserveSig()]
uint Open([InAttribute()][MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)]string pwszFilename);
/// <summary>
/// Close follows the same HRESULT rule as Open.
/// </summary>
[PreserveSig()]
uint Close();
/// <summary>
/// Flush follows the same HRESULT rule as Open.
/// </summary>
[PreserveSig()]
uint Flush();}
public enum WMT_CODEC_INFO_TYPE: int{
/// <summary>
/// WMT_CODECINFO_UNKNOWN is 16777215, which is 0xFFFFFF.
/// </summary>
WMT_CODECINFO_AUDIO=0,WMT_CODECINFO_VIDEO=1,WMT_CODECINFO_UNKNOWN=16777215}
public enum WMT_ATTR_DATATYPE: int{
/// <summary>
/// Values run from 0 to 6 and match the native attribute type codes.
/// </summary>
WMT_TYPE_DWORD=0,WMT_TYPE_STRING=1,WMT_TYPE_BINARY=2,WMT_TYPE_BOOL=3,WMT_TYPE_QWORD=4,WMT_TYPE_WORD=5,WMT_TYPE_GUID=6}
public enum WM_PICTURE_TYPE: int{
/// <summary>
/// Values run continuously from 0 to 20.
/// </summary>
Unknown=0,Icon=1,Icon2=2,FrontCover=3,BackCover=4,Leaflet=5,Media=6,LeadArtist=7,Artists=8,Conductor=9,Band=10,Composer=11,Lyricist=12,RecordingStudio=13,RecordingSession=14,Performance=15,Capture=16,Fish=17,Illustration=18,BandLogo=19,StudioLogo=20}
}
namespace valleza.Plugins{
using System.ComponentModel;
public enum CFSetupHandlerRequest: int{
/// <summary>
/// None is 99, leaving a gap after GoToPage=2.
/// </summary>
ShowDialog=0,ShowInfo=1,GoToPage=2,None=99}
public enum CFAppInstallStatus: int{
/// <summary>
/// Values run from 0 to 4.
/// </summary>
Success=0,Failure=1,SuccessRestart=2,FailureRestart=3,RestartToUninstall=4}
public enum CF_Actions: int{
/// <summary>
/// ROUTE_MAIN is -1, and ROUTE_REAR shares the value 2 with MEDIA, so the two cannot be told apart
/// by value.
/// </summary>
NONE=0,ROUTE_MAIN=-1,ROUTE_REAR=2,
/// <summary>
/// GPS and NAV are both 114; GPS is obsolete and hidden from the editor. Values have gaps, for
/// example 17 and 130 are unused.
/// </summary>
MAINMENU=1,MEDIA=2,RADIO=3,DVD=5,TOOLS=7,MIXER=8,VISUAL=9,VOLUMEUP=10,VOLUMEDOWN=11,MUTE=12,UNMUTE=13,SHUFFLE=14,PREVSONG=15,PLAYPAUSE=16,NEXTSONG=18,CONNECT=19,DISCONNECT=20,TOGGLEVOICE=21,PRESET1=22,PRESET2=23,PRESET3=24,PRESET4=25,PRESET5=26,ENTERTEXT=27,ALBUM=28,ARTIST=29,GENRE=30,VIDEO=31,SONG=32,PLAYLIST=33,EXIT=100,HIBERNATE=101,STANDBY=102,RESTART=103,SHUTDOWN=104,CLICKSOUND=105,MUTEAUDIO=106,UNMUTEAUDIO=107,SETTINGS=108,DIM=109,EXTAPPCLOSE=110,PRESET6=111,PRESET7=112,PRESET8=113,[System.Obsolete("Use CF_Actions.NAV instead"),EditorBrowsable(EditorBrowsableState.Never)]GPS=114,NAV=114,PHONE=115,SHOWINFO=116,HIDEINFO=117,EXITMENU=118,FULLSCREENTOGGLE=119,CANCELROUTE=120,ZOOMIN=121,ZOOMOUT=122,NAVMENU=123,VIEWMENU=124,MINIMIZE=125,ATT=126,DISABLEATT=127,MUSIC=128,VIDEOS=129,IPOD=131,CALL=132,DIAL=133,BEEPSOUND=140,CHANGESKIN=150,NOWPLAYING=164,TRACKDETAILS=165,USERLOGIN=170,BLUETOOTHAUDIO=171,GETPHONEBOOK=172,PLAY=180,PAUSE=181,CMLCOMMAND=182,CFRESTART=190,DATETIME=994,NESTEDMENU=995,WEBLINK=996,EXTERNALAPP=997,PLUGIN=998,NOTHING=999}
public enum CF_AudioAction: int{
/// <summary>
/// Values are 0 to 3.
/// </summary>
Play=0,Pause=1,Stop=2,Free=3}
public enum CF_AudioLevels: int{
/// <summary>
/// BAND1 to BAND10 equal their band number, and the controls follow from 11 to 15.
/// </summary>
BAND1=1,BAND2=2,BAND3=3,BAND4=4,BAND5=5,BAND6=6,BAND7=7,BAND8=8,BAND9=9,BAND10=10,BALANCE=11,BASS=12,TREBLE=13,VOLUME=14,WAVVOLUME=15}
public enum CF_AudioStatus: int{
/// <summary>
/// Values are 0 to 3.
/// </summary>
Playing=0,Paused=1,Stopped=2,Stalled=3}
public enum CF_ButtonState: int{
/// <summary>
/// Values are 0 to 3.
/// </summary>
Down=0,HoldTimeExp=1,Click=2,HoldClick=3}
public enum CF_ConfigFlags: int{
/// <summary>
/// Numbering starts at 1 and skips some values, such as 22 and 31.
/// </summary>
AutoPlay=1,OnTop=2,StartupAudio=3,HideCursor=4,Speech=5,VFD=6,CoverArt=7,Fullscreen=8,ClickSounds=9,Normalize=10,CrossFade=11,TrackSort=12,RadioMute=13,Shell=14,StartupSound=15,MediaAdded=16,NightSkinFlag=17,MetricFlag=18,SingleClickFlag=19,CarInMotion=20,GPSFullscreen=21,GPSEnableVoice=23,GPSAttMute=29,GPSSetNavSoundLevel=30,EnhancedGraphics=32,PhoneEnabled=33,PositionCountDown=34,AttMute=35,PreScan=36,AutoFullScreenVideo=37,EQ=38,MetricSpeedFlag=39,Vista=40,NoLimit=41,RearScreenEnabled=42,GPSRearUserRoutes=44,FirstRun=45,ThrowScrolling=46,Gestures=47,ConfirmExit=48,IpodAutoStart=49,NationalPhoneFormat=50}
public enum CF_ConfigSettings: int{
/// <summary>
/// Numbering starts at 1 and has gaps, such as 6 and 12.
/// </summary>
MusicPath=1,VideoPath=2,Skin=3,DaySkin=4,NightSkin=5,Width=7,Height=8,OSKLayout=9,CrossFadeTime=10,RadioDevice=11,RadioLine=13,RadioTuningStep=14,VFDDevice=15,DVDDisplay=16,VideoDisplay=17,VisualizationDisplay=18,StartupSection=19,AMRadioRange=21,FMRadioRange=22,XPosition=23,YPosition=24,Language=25,GPSComPort=26,GPSBaudRate=28,GPSProtocol=34,GPSDisplay=39,GPSVoicePrompts=40,GPSPOIPhonePrefix=41,GPSNavSoundLevel=42,AttMuteLevel=43,RearScreenSoundCard=44,RearScreenDisplay=45,ClickSoundLevel=46,PicturePath=47,ProductName=48,CompanyName=49,SupportEmail=50,SupportWebsite=51,SupportPhone=52,OSVersion=53,ProcessorArchitecture=54}
public enum CF_Dialogs: int{
/// <summary>
/// Value 11 is unused.
/// </summary>
ImportCD=1,FileBrowser=2,TagReader=3,LibraryImport=4,OkBox=5,OSK=6,SysInfo=7,YesNo=8,NumberPad=9,DateTime=10,Copier=12,OkBoxBig=13}
/// <summary>
/// The whole enum is obsolete and hidden; CF_CMLTextItems covers similar items with 0-based values.
/// </summary>
[System.ObsoleteAttribute(),EditorBrowsable(EditorBrowsableState.Never)]
public enum CF_TextItems: int{
MainTitle=1,Position=2,Time=3,Date=4,Mode=6,Duration=7,CurrentArtist=9,CurrentAlbum=10,CurrentTitle=11,CurrentTrackNumber=12,CurrentFileName=13}
public enum CF_StepDirection: int{
/// <summary>
/// Down is 0 and Up is 1.
/// </summary>
Down=0,Up=1}
public enum CF_Sections: int{
/// <summary>
/// Only NONE (0) and MAINMENU (1) are defined.
/// </summary>
NONE=0,MAINMENU=1}
public enum CF_MixerType: int{
/// <summary>
/// Recording is 0 and Playback is 1.
/// </summary>
Recording=0,Playback=1}
public enum CF_MixerDevices: int{
/// <summary>
/// Values run continuously from 0 to 11.
/// </summary>
NONE=0,MAIN=1,REAR=2,SUB=3,WAVE=4,LINE=5,CD=6,MIC=7,LINEIN=8,CDIN=9,AUX=10,SPDIF=11}
public enum CF_StatusTypes: int{
/// <summary>
/// Values start at 1.
/// </summary>
Volume=1,VoiceSettings=2,Mute=3,Tuner=4,Equalizer=5,Media=6,Phone=7,Voice=8}
public enum CF_CMLTextItems: int{
/// <summary>
/// Values start at 0, unlike the obsolete CF_TextItems.
/// </summary>
MainTitle=0,MediaPosition=1,MediaMode=2,MediaDuration=3,MediaArtist=4,MediaAlbum=5,MediaTitle=6,MediaStation=7,MediaSource=8,MediaListCount=9,MediaFileName=10,MediaSliderPosition=11}
public enum CF_PlayControl: int{
/// <summary>
/// Values are 0 to 2.
/// </summary>
PLAYPAUSE=0,REWIND=1,FASTFORWARD=2}
public enum CFNavInfo: int{
/// <summary>
/// Values run continuously from 0 to 22.
/// </summary>
Altitude=0,Azimuth=1,Direction=2,ETA=3,ETR=4,HouseNumber=5,Latitude=6,LockedSatellites=7,Longitude=8,RemainingDistance=9,Speed=10,Street=11,City=12,Zip=13,DestCity=14,DestHouseNumber=15,DestAltitude=16,DestLatitude=17,DestLongitude=18,DestStreet=19,DestZip=20,NextTurn=21,InRoute=22}
public enum CFVrEnumResponse: int{
/// <summary>
/// Invalid is 999, far from the 0 to 5 answers.
/// </summary>
Yes=0,No=1,Home=2,Work=3,Mobile=4,Cancel=5,Invalid=999}
public enum CFVrGrammarType: int{
/// <summary>
/// Values are 0 to 5.
/// </summary>
General=0,Phonebook=1,Albums=2,Artists=3,Genre=4,Songs=5}
public enum CFSkinControlType: int{
/// <summary>
/// Implicit numbering gives Button=0 through Undefined=14, so inserting a member shifts every value
/// after it.
/// </summary>
Button=0,Label,PictureBox,PictureBox2,Slider,ListView,AdvancedList,Panel,Visualization,PositionIndicator,Gauge,AdvancedListIndexer,Carousel,GestureArea,Undefined}
}
