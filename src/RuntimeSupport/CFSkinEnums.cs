// Moved here from eeLWLQfhFkDACwY3rX_eQWi5UbBGtP9mSmPfi.cs, which is out of the build until the
// item model compiles, so that the skin readers compile with them.
namespace CFControlsExtender.ItemsBuilder{
public enum CacheKeys: int{
_Default=0,_IndexChars=1,_IndexResults=2}
}
namespace valleza.Plugins{
/// <summary>
/// Values after Button are implicit: Label is 1 and Undefined is 14, so inserting a member
/// renumbers every one that follows.
/// </summary>
public enum CFSkinControlType: int{
Button=0,Label,PictureBox,PictureBox2,Slider,ListView,AdvancedList,Panel,Visualization,PositionIndicator,Gauge,AdvancedListIndexer,Carousel,GestureArea,Undefined}
}
