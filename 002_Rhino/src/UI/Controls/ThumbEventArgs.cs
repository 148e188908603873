using System;

namespace Rhino.UI.Controls
{
  enum ThumbClickType
  {
    MouseDown,
    MouseUp,
    MouseMove,
    MouseDoubleClick
  }

  /// <summary>
  /// Carries which mouse action fired and the Eto mouse arguments that came with it.
  /// </summary>
  class ThumbEventArgs : EventArgs
  {
    public ThumbClickType ClickTypeValue;
    public Eto.Forms.MouseEventArgs MouseEventValues;

    /// <summary>
    /// Standard .NET constructor for class ThumbEventArgs.
    /// </summary>
    public ThumbEventArgs()
    {
    }
  }
}
