/*
 * Mouse event data that adds a location relative to the panel and a CanIgnore flag, which starts
 * false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CFControlsExtender.Base
{
  public class ThrowScrollPanelMouseEventArgs : MouseEventArgs
  {
    private int relativeX;
    private int relativeY;
    private Boolean canIgnore;

    public ThrowScrollPanelMouseEventArgs(MouseButtons button, int clicks, int X, int Y, int delta, int relativeX, int relativeY)
      : base(button, clicks, X, Y, delta)
    {
      // Goes through the setter, which splits the point into RelativeX and RelativeY.
      this.RelativeLocation = new Point(relativeX, relativeY);
    }

    public int RelativeX
    {
      get { return relativeX; }
      set { relativeX = value; }
    }

    public int RelativeY
    {
      get { return relativeY; }
      set { relativeY = value; }
    }

    public Point RelativeLocation
    {
      // Builds a new Point on each read, so changing the returned value leaves these args
      // unchanged.
      get { return new Point(this.RelativeX, this.RelativeY); }
      set
      {
        this.RelativeX = value.X;
        this.RelativeY = value.Y;
      }
    }

    public Boolean CanIgnore
    {
      get { return canIgnore; }
      set { canIgnore = value; }
    }
  }
}
