using Eto.Drawing;
using System;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Describes a drag of an item: which item, what kind of drag, and where the mouse was.
  /// </summary>
  class ItemDragEventArgs : EventArgs
  {
    #region Properties
    /// <summary>
    /// Gets the mouse position
    /// </summary>
    public PointF Point { get; private set; }

    /// <summary>
    /// Gets an item
    /// </summary>
    public Item Item { get; private set; }

    /// <summary>
    /// Gets the type of drag
    /// </summary>
    public ItemDragType Type { get; private set; }

    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for ItemDragEventArgs events.
    /// </summary>
    /// <param name="item"> Contains the item that is being changed</param>
    /// <param name="type"> Contains the type of dragdrop</param>
    /// <param name="point"> Contains point of the mouse location</param>
    public ItemDragEventArgs(Item item, ItemDragType type, PointF point)
    {
      // All three values are set only here and are read-only afterwards.
      this.Item = item;
      this.Type = type;
      this.Point = point;
    }
    #endregion

  }
}
