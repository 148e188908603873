using Rhino.UI.Controls.ThumbnailUI;
using System;
using System.Collections.ObjectModel;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Carries the selected thumbnails. The collection is a public field left null by the
  /// constructor, so the raiser must assign it before raising the event.
  /// </summary>
  class SelectionEventArgs : EventArgs
  {
    #region Properties
    /// <summary>
    /// Gets the collection of controls
    /// that have been selected.
    /// </summary>
    public ObservableCollection<InternalThumbData> Collection;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for SelectionEventArgs events.
    /// </summary>
    public SelectionEventArgs()
    {
    }
    #endregion
  }
}
