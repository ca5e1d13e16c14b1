namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// An image placed on screen; the image comes from the item's DataSource.
    /// </summary>
    public class ImageItem : ItemBase
    {
    }
}
