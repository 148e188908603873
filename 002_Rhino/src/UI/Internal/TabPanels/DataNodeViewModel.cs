using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Wraps one layout node; Enabled turns false once the model is replaced, and after that data
  /// access and change events stop.
  /// </summary>
  class DataNodeViewModel
  {
    public IToolbarNode Data { get; }

    public Guid Id => this.Data?.Id ?? Guid.Empty;
    public DataNodeViewModel? Parent { get; private set; }
    /// <summary>
    /// Returns a read-only view of the live child list, so it changes as the list changes.
    /// </summary>
    public IReadOnlyCollection<DataNodeViewModel> Children => this.InternalChildren ?? new();
    public bool Enabled { get; protected set; } = true;
    private List<DataNodeViewModel> InternalChildren { get; } = new();

    public DataNodeViewModel(IToolbarNode data)
    {
      this.Data = data;
    }

    /// <summary>
    /// Used to determine if the data is convertible to the paramter
    /// </summary>
    /// <typeparam name="TData">the likely target of the data</typeparam>
    /// <param name="data">The data, if copied, should be ignored, if not copied, should be pointing to the viewModel</param>
    /// <param name="copy">should it be a shallow copy for editing?</param>
    /// <param name="recursive">Should children be copied?</param>
    /// <returns><c>true</c> if it's suitable else <c>false</c></returns>
    public bool TryGetData<TData>(out TData? data, bool copy = true, bool recursive = true, bool maintainIds = true) where TData : IToolbarNode
    {
      data = default(TData?);
      // A replaced model gives no data, so stale edits cannot reach the layout.
      if (!this.Enabled) return false;
      // With copy false the caller gets the live node, and edits apply to this model's data.
      if (this.Data is TData cast) data = (TData)(copy ? cast.ReturnCopy(recursive, maintainIds) : cast);
      return data != null;
    }

    /// <summary>
    /// Used to replace one view model with another, updating the data of the host in the process.
    /// </summary>
    /// <param name="host">the host to have it's database updated. The old data will become inert</param>
    /// <param name="newModel">the new view model to be used in place of the old</param>
    /// <returns> <c>true</c> when done or <c>false</c> if search fails or if any element is null or invalid</returns>
    public static bool ReplaceContext(Eto.Forms.Control host, DataNodeViewModel newModel)
    {
      if (newModel == null) return false; // newModel is null, so returning false
      // The replacement is located in the parent by Id, so an empty Id could never match.
      if (newModel.Id == Guid.Empty) return false; // ID not assigned/empty

      if (host?.DataContext is not DataNodeViewModel oldModel) return false;
      if (oldModel?.Parent == null) return false; // PArent is null / we're the root

      if (oldModel?.Parent?.Data is NonExistantNode) return false; // parent data was changed, we are no longer connected to our parent.

      // Searches by the new model's Id, so the new model must carry the same Id as the entry it
      // replaces.
      int index = oldModel.Parent.InternalChildren.FindIndex(vm => vm.Id == newModel.Id); // find the index we are currently at in our parent
      if (index == -1) return false; // we couldn't be found during the search

      oldModel.Parent.InternalChildren[index] = newModel; // reassign new model within parent
      // Detach and disable the old model only after the parent slot is swapped, so a failed search
      // leaves everything untouched.
      oldModel.Parent = null; // disconnect ourselves
      oldModel.InternalChildren.Clear(); // drop children so they are GC'd

      // Setting DataContext rebinds every binding on the host to the new model.
      host.DataContext = newModel; // assign the new context for all data binds
      oldModel.Enabled = false; // we disable all operations on the old data structure.
      return true; // pass
    }

    protected void RaiseDataChanged(IToolbarNode newNodeData)
    {
      if (!this.Enabled) return;
      this.DataChanged?.Invoke(this, newNodeData);
    }

    public event EventHandler<IToolbarNode>? DataChanged;

    /// <summary>
    /// Order matters: a node matching several patterns takes the first arm. Unknown nodes get a
    /// plain model, and null becomes a NonExistantNode.
    /// </summary>
    public static DataNodeViewModel NodeToModel(IToolbarNode? node, DataNodeViewModel? parent = null) => node switch
    {
      WorkspaceData g => new Models.WorkspaceDataViewModel(g) { Parent = parent },
      OrientatedDockSite s => new SidePanelContainerViewModel(s) { Parent = parent },
      FloatingDockSite f => new FloatingDataViewModel(f) { Parent = parent },
      ContainerData c => new ContainerViewModel(c) { Parent = parent },
      NewToolbarGroup b => new ContainerViewModel(b) { Parent = parent },
      LongBandData l => new BandRowViewModel(l) { Parent = parent },
      NewToolBar t => new ToolbarViewModel(t) { Parent = parent },
      PanelItem p => new PanelViewModel(p) { Parent = parent },
      ToolbarItem b => new Models.ItemIconViewModel(b) { Parent = parent },
      _ => new DataNodeViewModel(node ?? new NonExistantNode()) { Parent = parent },
    };
  }
}
