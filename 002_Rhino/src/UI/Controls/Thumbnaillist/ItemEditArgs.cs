using System;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Carries the item being edited; the item is set only by the constructor.
  /// </summary>
  class ItemEditArgs : EventArgs
  {
    #region Properties
    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    public Item Item { get; private set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for ItemEditArgs events.
    /// </summary>
    /// <param name="item"> Contains the item that is being changed</param>
    public ItemEditArgs(Item item)
    {
      this.Item = item;
    }
    #endregion

  }
}
