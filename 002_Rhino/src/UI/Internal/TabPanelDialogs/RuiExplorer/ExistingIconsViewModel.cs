/*
 * Collects the icons offered by the existing-icon dialog and provides a shared base for explorer
 * view models. ExistingIconsViewModel walks every toolbar and toolbar item of each file in
 * RuiCache.GlobalInstance and wraps each eligible one in a ToolBarRowItem. The rows go into a set
 * keyed by icon Id, so duplicate icons are dropped. UpdateFilter then publishes the rows whose
 * name or node Id contains the search text, sorted by name. ExplorerViewModel<TNode> filters and
 * sorts a FilterCollection by the same substring rule and tracks a Current node, raising its
 * change notifications only while Visible. It derives edit rights from the node's parent RuiFile
 * and shows a NonExistantNode placeholder when a search hides everything.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  /// <summary>
  /// Takes its Icon from a NewToolBar or ToolbarItem node; any other node gives a null Icon.
  /// </summary>
  record ToolBarRowItem : IListItem
  {
     public ToolBarRowItem(IToolbarNode item)
     {
       Item = item;
       Icon = item is NewToolBar toolBar ? toolBar.Icon : (item as ToolbarItem)?.Icon;
       // The 32-pixel image, dark or light to match the host, is rendered only when Image is first
       // read.
       PrivateImage = new Lazy<Eto.Drawing.Icon>(() => Icon?.GetIcon(32, Rhino.Runtime.HostUtils.RunningInDarkMode));
     }

     public IToolbarNode Item { get; }

     public ToolbarIcon Icon { get; }

     Lazy<Eto.Drawing.Icon> PrivateImage { get; }

     public Eto.Drawing.Icon Image => PrivateImage.Value;

     /// <summary>
     /// The setter discards assigned values, so edits in the grid's text cell never rename the
     /// node.
     /// </summary>
     public string Text { get => Item.Name.GetText(); set { } }

     public string Key => Icon?.Id.ToString() ?? Guid.Empty.ToString();

     /// <summary>
     /// Hashes by icon Id like RowComparer, giving -1 when there is no icon.
     /// </summary>
     public override int GetHashCode()
     {
       return Icon?.Id.GetHashCode() ?? -1;
     }
  }

  class ExistingIconsViewModel : SimpleViewModel
  {

    public string SearchString { get; set; } = string.Empty;

    /// <summary>
    /// RowComparer makes Add ignore a later row whose icon Id is already present, so the first
    /// toolbar or item found for an icon wins.
    /// </summary>
    public HashSet<ToolBarRowItem> AllItems { get; } = new HashSet<ToolBarRowItem>(2000, new RowComparer());

    /// <summary>
    /// Replaced with a new collection on each UpdateFilter rather than changed in place.
    /// </summary>
    public ObservableCollection<ToolBarRowItem> FilteredItems { get; set; } = new();

    public ExistingIconsViewModel()
    {
      this.InitAllIcons();
      this.UpdateFilter();
    }

    /// <summary>
    /// A toolbar is added for its own icon when it passes ExcludeItem and has a non-empty icon. Its
    /// buttons are then added unless they are separators, have empty icons or are excluded.
    /// </summary>
    private void InitAllIcons()
    {
      foreach (var rui in RuiCache.GlobalInstance.Files)
      {
        foreach (var newToolbar in rui.Toolbars)
        {
          if (!ExcludeItem(newToolbar) && !newToolbar.Icon.IsEmpty())
          {
            var row = new ToolBarRowItem(newToolbar);
            AllItems.Add(row);
          }
          foreach (var item in newToolbar.Items)
          {
            if (item.IsSeparator() || item.Icon.IsEmpty() || ExcludeItem(item))
              continue;
            var irow = new ToolBarRowItem(item);
            AllItems.Add(irow);
          }
        }
      }
    }

    /// <summary>
    /// Rejects null nodes, empty Ids, the most-recently-used toolbar Id and unnamed nodes.
    /// </summary>
    bool ExcludeItem(IToolbarNode node)
    {

      if (node == null)
      {
        return true;
      }

      if (node.Id == Guid.Empty)
      {
        return true;
      }
      if (node.Id == NewToolBar.MostRecentlyUsedId)
      {
        return true;
      }

      if (string.IsNullOrEmpty(node.Name.GetText()))
      {
        return true;
      }

      return false;
    }

    private void SearchStringUpdated(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != nameof(this.SearchString))
        return;
      this.UpdateFilter();
    }

    /// <summary>
    /// With an empty search every row passes, so the constructor's first call lists all icons
    /// ordered by Text.
    /// </summary>
    public void UpdateFilter()
    {
      FilteredItems = new ObservableCollection<ToolBarRowItem>(
        this.AllItems.Where(m => FilterThings(m)).OrderBy(m => m.Text)
        );
      RaisePropertyChanged(nameof(this.FilteredItems));
    }

    /// <summary>
    /// The match ignores case on both sides and also checks the node's Id, not the icon's. For
    /// example, "ZOOM" becomes "zoom" and matches a row named "Zoom Extents".
    /// </summary>
    private bool FilterThings(ToolBarRowItem row)
    {
      if (string.IsNullOrEmpty(this.SearchString))
      {
        return true;
      }

      var internalSearchString = this.SearchString.ToLowerInvariant();

      if (row.Text.ToLowerInvariant().Contains(internalSearchString))
      {
        return true;
      }

      if (row.Item.Id.ToString().ToLowerInvariant().Contains(internalSearchString))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// A row whose Icon is null never equals any row, not even itself.
    /// </summary>
    private class RowComparer : IEqualityComparer<ToolBarRowItem>
    {
      public bool Equals(ToolBarRowItem x, ToolBarRowItem y)
      {
        if (x?.Icon == null) return false;
        if (y?.Icon == null) return false;
        return x.Icon.Id == y.Icon.Id;
      }

      public int GetHashCode(ToolBarRowItem obj)
      {
        return obj.Icon?.Id.GetHashCode() ?? -1;
      }
    }

  }

  abstract class ExplorerViewModel<TNode> : SimpleViewModel, IExplorerModel
    where TNode : class, IToolbarNode
  {
    public IndirectBinding<object> ItemsBinding => Binding.Property((ExplorerViewModel<TNode> vm) => vm.Items).Cast<object>();
    public FilterCollection<object> Items { get; } = new FilterCollection<object>();

    public RuiExplorerViewModel Parent { get; protected set; }

    private bool internalVisible;

    /// <summary>
    /// Only a change to true raises notifications, which catches up on Current changes that were
    /// stored silently while hidden.
    /// </summary>
    public bool Visible
    {
      get => internalVisible;
      set
      {
        if (internalVisible == value)
          return;
        internalVisible = value;
        if (value)
        {
          OnBecameVisible();
        }
      }
    }

    protected virtual void OnBecameVisible()
    {
      RaisePropertyChanged(nameof(this.Current));
      RaisePropertyChanged(nameof(this.Parent));
      RaisePropertyChanged(nameof(this.UserCanEdit));
    }

    private string internalSearchString = string.Empty;

    protected bool IncludeDummy { get; set; } = true;

    /// <summary>
    /// Every Refresh of Items runs IncludeInSearchWrapper and Sort.
    /// </summary>
    protected ExplorerViewModel(RuiExplorerViewModel parent)
    {
      this.Parent = parent;
      this.Items.Filter = this.IncludeInSearchWrapper;
      this.Items.Sort = this.Sort;
    }

    /// <summary>
    /// Nodes come before non-nodes, and two non-nodes compare equal. Names compare
    /// case-insensitively in the current culture.
    /// </summary>
    protected virtual int Sort(object x, object y)
    {
      if (x is not IToolbarNode xtbn)
      {
        return y is IToolbarNode ? +1 : 0;
      }
      if (y is not IToolbarNode ytbn)
      {
        return -1;
      }
      return string.Compare(xtbn.Name?.GetText(), ytbn.Name?.GetText(), StringComparison.CurrentCultureIgnoreCase);
    }

    protected IToolbarNode PrivateCurrent { get; set; }

    /// <summary>
    /// The same instance is ignored. While hidden the value is stored without notifications.
    /// </summary>
    public IToolbarNode Current
    {
      get => this.PrivateCurrent;
      set
      {
        if (ReferenceEquals(this.PrivateCurrent, value))
          return;
        this.PrivateCurrent = value;
        if (!this.Visible)
          return;
        RaisePropertyChanged(nameof(this.Current));
        RaisePropertyChanged(nameof(this.PrivateCurrent));
        RaisePropertyChanged(nameof(this.Parent));
        RaisePropertyChanged(nameof(this.UserCanEdit));
      }
    }

    public bool TryGetCurrent(out TNode node)
    {
      node = this.Current as TNode;
      return (node != null);
    }

    /// <summary>
    /// Nothing is refreshed when SetProperty reports no change; otherwise the filter is reapplied
    /// and the placeholder updated.
    /// </summary>
    public string SearchString
    {
      get => this.internalSearchString;
      set
      {
        if (!this.SetProperty(ref this.internalSearchString, value))
          return;
        this.Items.Refresh();
        this.HandleDummy();
      }
    }

    /// <summary>
    /// Count is the visible items and TotalCount all of them. For example, if 10 items exist and
    /// the search hides all of them, Count is 0, so a placeholder is added. It always passes the
    /// filter, so Count becomes 1.
    /// </summary>
    private void HandleDummy()
    {
      if (!this.IncludeDummy)
        return;
      if (this.Items.Count > 1)
        this.Items.Remove(new NonExistantNode());
      else if (this.Items.TotalCount != 0 && this.Items.Count == 0)
        this.Items.Add(new NonExistantNode());
    }

    private bool IncludeInSearchWrapper(object data)
    {
      if (data is NonExistantNode)
        return true;
      return this.IncludeInSearch(data);
    }

    /// <summary>
    /// Anything that is not an IToolbarNode is rejected; otherwise it uses the same
    /// case-insensitive name or Id substring rule as FilterThings.
    /// </summary>
    public virtual bool IncludeInSearch(object data)
    {
      if (data is not IToolbarNode node)
        return false;
      var searchString = this.SearchString?.ToLowerInvariant();

      if (string.IsNullOrEmpty(searchString))
      {
        return true;
      }
      if (node.Name.GetText().ToLowerInvariant().Contains(searchString))
      {
        return true;
      }
      if (node.Id.ToString().ToLowerInvariant().Contains(searchString))
      {
        return true;
      }

      return false;
    }

    public IndirectBinding<IToolbarNode> CurrentBinding => Binding.Property((ExplorerViewModel<TNode> vm) => vm.Current);

    public bool UserCanEdit => NodeIsEditable(Current);

    /// <summary>
    /// Null and most-recently-used nodes are never editable; other nodes must be neither read-only
    /// nor in need of permission.
    /// </summary>
    static bool NodeIsEditable(IToolbarNode node)
    {
      if (node == null)
      {
        return false;
      }
      if (node.Id == NewToolBar.MostRecentlyUsedId)
      {
        return false;
      }

      return !NodeNeedsPermission(node) && !NodeIsReadOnly(node);
    }

    public bool IsReadOnly => NodeIsReadOnly(Current);
    /// <summary>
    /// A node without a parent RuiFile counts as not read-only.
    /// </summary>
    static bool NodeIsReadOnly(IToolbarNode node)
    {
        if (node == null)
        {
          return false;
        }
        return node.TryGetParent(out RuiFile hostRui) && hostRui.IsReadOnly;
    }

    public bool NeedsPermission => NodeNeedsPermission(Current);
    /// <summary>
    /// Null or parentless nodes always need permission, which makes them uneditable.
    /// </summary>
    static bool NodeNeedsPermission(IToolbarNode node)
    {
      if (node == null)
      {
        return true;
      }
      if (!node.TryGetParent(out RuiFile hostRui))
      {
        return true;
      }
      return !hostRui.HasUserPermissionToModify;
    }

    /// <summary>
    /// Delegates to the Parent set in the constructor.
    /// </summary>
    public bool ObtainUserPermissionToEdit(Control parent)
    {
      return Parent.ObtainUserPermissionToEdit(parent);
    }

  }
}
