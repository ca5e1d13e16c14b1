using System;

namespace CFControlsExtender.ItemsBuilder
{
    /// <summary>
    /// Asks whether the item at Index is on screen; the handler fills IsVisible, the item's chunk
    /// and the chunk now shown.
    /// </summary>
    public class ItemVisibleArgs : EventArgs
    {
        public ItemVisibleArgs(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }

        public bool IsVisible { get; set; }

        public int ItemChunk { get; set; }

        public int CurrentChunk { get; set; }
    }
}
