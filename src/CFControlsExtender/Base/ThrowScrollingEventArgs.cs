/*
 * Reports throw-scrolling state: whether it has started, the current position, and whether it
 * moves in the negative direction.
 */
using System;
using System.Drawing;

namespace CFControlsExtender.Base
{
  public class ThrowScrollingEventArgs : EventArgs
  {
    private bool started;
    private Point position;
    private bool negativeDirection;

    public bool Started
    {
      get { return started; }
      set { started = value; }
    }

    public Point Position
    {
      get { return position; }
      set { position = value; }
    }

    public bool NegativeDirection
    {
      get { return negativeDirection; }
      set { negativeDirection = value; }
    }
  }
}
