/*
 * Keeps Items filled with the toolbars from the current group's file that the group does not
 * already contain, rebuilding the list whenever Current changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

sealed class ToolbarGroupViewModel : ExplorerViewModel<NewToolbarGroup> {
  public ToolbarGroupViewModel(RuiExplorerViewModel parent) : base(parent) {
    PropertyChanged += CurrentChanged;
  }

  void CurrentChanged(object? a, PropertyChangedEventArgs e) {
    if (e.PropertyName != nameof(Current)) return;
    UpdateToolbars();
  }


  public void UpdateToolbars() {
    // Items is cleared first, so when Current is not a group or has no owning file, the list stays
    // empty.
    Items.Clear();
    var parentTab = Current;
    if (parentTab is not NewToolbarGroup group)
      return;
    if (!group.TryGetParent(out RuiFile file))
      return;
    Items.AddRange(file.Toolbars.Where(t => !group.Contains(t.Id)));
  }
}
