/*
 * Wraps a toolbar item for the tab panel UI. BeginMove and EndMove toggle a flag that reports
 * whether the element is being dragged. Edit checks that the wrapped data is a ToolbarItem and
 * then raises a data-changed notification for it.
 */
using Eto.Drawing;
using Eto.Forms;
using ToolbarItem = Rhino.UI.Internal.TabPanels.IO.Structures.ToolbarItem;

namespace Rhino.UI.Internal.TabPanels.Models {
  class MacroIconViewModel : DataNodeViewModel {
    /// <summary>
    /// Changed only by BeginMove and EndMove.
    /// </summary>
    public bool ElementIsDraggable {
      get;
      private set;
    }
    /// <summary>
    /// Null when the wrapped data is not a ToolbarItem.
    /// </summary>
    public ToolbarItem Macro => Data as ToolbarItem;

    public MacroIconViewModel(ToolbarItem data)
      : base(data) {
    }

    public void ClickLeft() {
      if(!TryGetData(out ToolbarItem shared)) return;
    }

    public void ClickRight() {
      if(!TryGetData(out ToolbarItem shared)) return;
    }

    #region DragAndDrop
    public void BeginMove() {
      ElementIsDraggable = true;
    }
    public void EndMove() {
      ElementIsDraggable = false;
    }

    internal void BeginCopy() {
    }

    internal void EndCopy() {
    }
    #endregion

    public void Edit() {
      if(!TryGetData<ToolbarItem>(out ToolbarItem shared)) return;
      bool success = true;
      if(!success) return;

      // Notify data has changed
      RaiseDataChanged(shared);
    }
  }
}
