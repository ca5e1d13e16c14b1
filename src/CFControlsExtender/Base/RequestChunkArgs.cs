/*
 * Describes a chunk request: its type, the current chunk number and an image. All are settable and
 * start unset.
 */
using System;
using System.Drawing;

namespace CFControlsExtender.Base
{
  public class RequestChunkArgs : EventArgs
  {
    private RequestChunkType type;
    private int currentChunk;
    private Image image;

    public RequestChunkType Type
    {
      get { return type; }
      set { type = value; }
    }

    public int CurrentChunk
    {
      get { return currentChunk; }
      set { currentChunk = value; }
    }

    public Image Image
    {
      get { return image; }
      set { image = value; }
    }
  }
}
