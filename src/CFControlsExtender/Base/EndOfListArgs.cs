/*
 * Carries the selected index when a list end is reached. It is fixed at construction.
 */
using System;

namespace CFControlsExtender.Base
{
  public class EndOfListArgs : EventArgs
  {
    int selectedIndex;

    public EndOfListArgs(int selectedindex)
    {
      selectedIndex = selectedindex;
    }

    public int SelectedIndex
    {
      get { return selectedIndex; }
    }
  }
}
