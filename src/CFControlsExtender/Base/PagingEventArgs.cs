/*
 * Carries a page number for a paging event.
 */
using System;

namespace CFControlsExtender.Base
{
  public class PagingEventArgs : EventArgs
  {
    private int page;

    public int Page
    {
      get { return page; }
      set { page = value; }
    }
  }
}
