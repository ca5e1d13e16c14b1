using System;

namespace CFControlsExtender.Imaging
{
    /// <summary>
    /// Asks for the length of a chunk along the scroll direction; 0 means the chunk does not exist.
    /// </summary>
    public class RequestChunkSizeArgs : EventArgs
    {
        public RequestChunkSizeArgs(int chunk)
        {
            Chunk = chunk;
        }

        public int Chunk { get; private set; }

        public int ChunkSize { get; set; }
    }
}
