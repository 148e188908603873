using System;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// An interactive change of a value (a drag or a held spin button): OnBeginChange comes before the
  /// first new value and OnEndChanged after the last, so one undo record can cover the whole change.
  /// Controls report them through PropertyChanged under these names.
  /// </summary>
  class ChangeInteractive<T>
  {
    public event EventHandler OnBeginChange;

    public event EventHandler OnEndChanged;
  }
}
