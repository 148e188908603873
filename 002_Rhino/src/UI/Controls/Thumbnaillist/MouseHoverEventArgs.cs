using Eto.Drawing;
using System;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Reports which tree item is under the mouse and the mouse position at that moment.
  /// </summary>
  class MouseHoverEventArgs:EventArgs
  {
    #region Properties
    /// <summary>
    /// Called from mouse over.
    /// </summary>
    public PointF Point { get; private set; }

    /// <summary>
    /// Called from mouse over.
    /// </summary>
    public CustomTreeGridItem TreeItem { get;  private set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for MouseHoverEventArgs events.
    /// </summary>
    /// <param name="tree_item"> Contains the tree item under the mouse</param>
    /// <param name="point"> Contains point of the mouse location</param>
    public MouseHoverEventArgs(CustomTreeGridItem tree_item, PointF point)
    {
      // The tree item may be whatever the caller passes, including null when nothing is under the
      // mouse.
      TreeItem = tree_item;
      Point = point;
    }
    #endregion

  }
}
