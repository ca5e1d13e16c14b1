/*
 * Carries a gesture type with its start and end points. There is no constructor, so each value
 * keeps its default until set.
 */
using System;
using System.Drawing;

namespace CFControlsExtender.Base
{
  public class MouseGestureArgs : EventArgs
  {

    private MouseGestureType gesture;
    private Point startLocation;
    private Point endLocation;

    public MouseGestureType Gesture
    {
      get { return gesture; }
      set { gesture = value; }
    }

    public Point StartLocation
    {
      get { return startLocation; }
      set { startLocation = value; }
    }

    public Point EndLocation
    {
      get { return endLocation; }
      set { endLocation = value; }
    }
  }
}
