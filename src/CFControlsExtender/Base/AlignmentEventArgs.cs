/*
 * Carries a position and an item number for an alignment event. Both stay settable after
 * construction, so a handler can change them.
 */
using System;

namespace CFControlsExtender.Base
{
  public class AlignmentEventArgs : EventArgs
  {
    private int position;
    private int itemNumber;

    public AlignmentEventArgs(int position, int itemNumber)
    {
      Position = position;
      ItemNumber = itemNumber;
    }

    public int Position
    {
      get { return position; }
      set { position = value; }
    }

    public int ItemNumber
    {
      get { return itemNumber; }
      set { itemNumber = value; }
    }
  }
}
