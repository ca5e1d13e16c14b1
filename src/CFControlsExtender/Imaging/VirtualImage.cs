using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CFControlsExtender.Base;

namespace CFControlsExtender.Imaging
{
    /// <summary>
    /// A tall (or wide) image of VirtualSize made of chunks laid one after the other along the scroll
    /// direction. Only the chunks near the visible part are held; the others are asked for through
    /// FetchChunk when they come into view, and their lengths through FetchChunkSize.
    /// </summary>
    public class VirtualImage : IDisposable
    {
        private readonly IDictionary<int, Image> chunks = new Dictionary<int, Image>();

        private int lastChunk;

        public event EventHandler<RequestChunkArgs> FetchChunk;

        public event EventHandler<RequestChunkSizeArgs> FetchChunkSize;

        /// <summary>
        /// Creates the image with its first chunk.
        /// </summary>
        public VirtualImage(Image image)
        {
            Orientation = Orientation.Vertical;
            Image = image;
        }

        /// <summary>
        /// The first chunk. Setting it drops the other chunks, so they are fetched again.
        /// </summary>
        public Image Image
        {
            get { return chunks.ContainsKey(0) ? chunks[0] : null; }
            set
            {
                Clear();
                lastChunk = 0;
                if (value != null)
                    chunks[0] = value;
            }
        }

        public Size VirtualSize { get; set; }

        /// <summary>
        /// The scroll direction: chunks follow each other downwards (Vertical) or rightwards.
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <summary>
        /// The chunk at the start of the visible part, as of the last Draw.
        /// </summary>
        public int CurrentChunk
        {
            get { return lastChunk; }
        }

        /// <summary>
        /// Drops a chunk, so it is fetched again the next time it is drawn.
        /// </summary>
        public void InvalidateChunk(int chunk)
        {
            Image image;
            if (chunks.TryGetValue(chunk, out image))
            {
                chunks.Remove(chunk);
                if (image != null)
                    image.Dispose();
            }
        }

        /// <summary>
        /// The length of a chunk along the scroll direction.
        /// </summary>
        public int GetChunkSize(int chunk)
        {
            if (FetchChunkSize != null)
            {
                RequestChunkSizeArgs args = new RequestChunkSizeArgs(chunk);
                FetchChunkSize(this, args);
                return args.ChunkSize;
            }
            Image image = chunk == 0 ? Image : null;
            if (image == null)
                return 0;
            return Orientation == Orientation.Vertical ? image.Height : image.Width;
        }

        /// <summary>
        /// Finds the chunk holding an offset along the scroll direction, and the offset where that
        /// chunk starts; -1 when the offset is past the last chunk.
        /// </summary>
        public int GetChunkAt(int offset, out int chunkStart)
        {
            chunkStart = 0;
            for (int chunk = 0; ; chunk++)
            {
                int size = GetChunkSize(chunk);
                if (size <= 0)
                    return -1;
                if (offset < chunkStart + size)
                    return chunk;
                chunkStart += size;
            }
        }

        /// <summary>
        /// Draws the part of the virtual image that starts at position into bounds.
        /// </summary>
        public void Draw(Graphics g, Rectangle bounds, Point position)
        {
            bool vertical = Orientation == Orientation.Vertical;
            int offset = vertical ? position.Y : position.X;
            int length = vertical ? bounds.Height : bounds.Width;

            int start;
            int first = GetChunkAt(Math.Max(offset, 0), out start);
            if (first < 0)
                return;

            RequestChunkType type = first > lastChunk ? RequestChunkType.Next : first < lastChunk ? RequestChunkType.Previous : RequestChunkType.Current;
            lastChunk = first;
            ReleaseDistantChunks(first);

            for (int chunk = first; start < offset + length; chunk++)
            {
                int size = GetChunkSize(chunk);
                if (size <= 0)
                    break;

                Image image = GetChunk(chunk, chunk == first ? type : RequestChunkType.Next);
                if (image != null)
                {
                    if (vertical)
                        g.DrawImage(image, bounds.X - position.X, bounds.Y + start - offset, image.Width, image.Height);
                    else
                        g.DrawImage(image, bounds.X + start - offset, bounds.Y - position.Y, image.Width, image.Height);
                }
                start += size;
            }
        }

        public void Dispose()
        {
            Clear();
        }

        private Image GetChunk(int chunk, RequestChunkType type)
        {
            Image image;
            if (chunks.TryGetValue(chunk, out image))
                return image;

            if (FetchChunk == null)
                return null;

            RequestChunkArgs args = new RequestChunkArgs();
            args.Type = type;
            args.CurrentChunk = chunk;
            FetchChunk(this, args);
            if (args.Image != null)
                chunks[chunk] = args.Image;
            return args.Image;
        }

        private void ReleaseDistantChunks(int current)
        {
            // Chunks two or more away from the visible ones are dropped; they are fetched again
            // when scrolled back into view.
            List<int> distant = new List<int>();
            foreach (int chunk in chunks.Keys)
            {
                if (chunk < current - 1 || chunk > current + 2)
                    distant.Add(chunk);
            }
            foreach (int chunk in distant)
                InvalidateChunk(chunk);
        }

        private void Clear()
        {
            foreach (Image image in chunks.Values)
            {
                if (image != null)
                    image.Dispose();
            }
            chunks.Clear();
        }
    }
}
