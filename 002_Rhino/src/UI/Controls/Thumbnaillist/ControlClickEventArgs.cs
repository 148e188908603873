using System;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Raised on a click in the thumbnail control, telling whether the click landed on an item or on
  /// empty space.
  /// </summary>
  class ControlClickEventArgs : EventArgs
  {
    #region Properties
    /// <summary>
    /// Gets a value indicating whether user clicked on an item
    /// </summary>
    public bool OnItem { get; private set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for ControlClickEventArgs events.
    /// </summary>
    /// <param name="bOnItem"> A value that indicates whether user clicked on an item</param>
    public ControlClickEventArgs(bool bOnItem)
    {
      // Set only here, so the value is fixed for the life of the arguments.
      OnItem = bOnItem;
    }
    #endregion
  }
}
