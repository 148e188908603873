/*
 * Runs a modal dialog that edits a tab panel collection's name and, when the selected item is a
 * toolbar tab, also its tab text, button display style, preview icon and sidebar link. Show wraps
 * a TabProperties panel in a TabPanelModalDialog. The controls bind two-way to a
 * PropertiesViewModel that is set as the panel's DataContext, so the edited values are held in the
 * view-model's fields. When the dialog closes, ValidateOnClose checks the names. ApplyChanges then
 * copies the values onto the collection, the toolbar and its file controller, and it runs only
 * when the dialog returns Success.
 */
#pragma warning disable CA1416

using System;
using System.Linq.Expressions;
using Rhino.Commands;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.RuiIo;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// A dialog for changing properties for a <see cref="TabPanelCollection"/> like
  /// names and appearance (if it is a <see cref="ToolBarController"/>.
  /// </summary>
  internal class TabProperties : TabPanelModalDialogPanel
  {
    /// <summary>
    /// Created lazily by CreateBitmapButton, so the light and dark preview buttons in the same row
    /// share one PreviewSplitButtons instance built on the same view-model.
    /// </summary>
    private PreviewSplitButtons _splitButton;

    /// <summary>Shows a <see cref="TabProperties"/> dialog for the given collection an owner.</summary>
    /// <param name="collection">The <see cref="TabPanelCollection"/> whose properties to edit.</param>
    /// <param name="owner">The owner that the dialog is shown for if it is modal</param>
    /// <returns>The result of the dialog operation.</returns>
    public static Result Show(TabPanelCollection collection, Window owner)
    {
      // A null collection returns Failure and no dialog is shown.
      if (collection == null)
        return Result.Failure;

      TabProperties tabProperties = new TabProperties(collection);

      using TabPanelModalDialog dialog = new TabPanelModalDialog(
        Rhino.UI.Localization.LocalizeString("Container Properties", tabProperties, 2014), false, Size.Empty, tabProperties);
      dialog.HelpURL = "toolbarsandmenus/container_properties.htm";

      // The dialog's Result comes from how it was closed, and the owner window is resolved through
      // CalculateOwner.
      Result result = dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));

      // Edited values are written back only on Success, so any other result leaves the collection
      // and toolbar as they were.
      if (result == Result.Success)
        tabProperties.ViewModel.ApplyChanges();

      return result;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    protected TabProperties(TabPanelCollection collection)
    {
      // The view-model must exist before the layout is built, because the builders below read
      // ViewModel directly. The bindings resolve against it once DataContext is assigned at the
      // end.
      ViewModel = new PropertiesViewModel(collection);
      var tbName = new TextBox();
      tbName.TextBinding.BindDataContext<PropertiesViewModel>(m => m.CollectionName, DualBindingMode.TwoWay);

      var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      table.Rows.Add(NewSeparator(Rhino.UI.Localization.LocalizeString("Container Name", this, 2015)));
      table.Rows.Add(new TableRow(new[] { new TableCell(tbName, true) }));

      // A null ToolBarItem means the selected item is not a toolbar tab, or that nothing is
      // selected. In that case only the read-only panel name and icon are shown. Toolbar tabs get
      // an editable name, previews, the display style and the sidebar controls.
      var itemTable = ViewModel.ToolBarItem == null
        ? CreatePanelPropertiesControls()
        : CreateToolBarPropertiesControls();

      // ScaleHeight makes this row take up extra dialog height while the name row above keeps its
      // size.
      table.Rows.Add(new TableRow(new[] { new TableCell(itemTable, true) }) { ScaleHeight = true});

      Content = table;
      DataContext = ViewModel;
    }

    /// <summary>Override to validate input.</summary>
    public override bool ValidateOnClose()
    {
      // Returning false keeps the dialog open; the view-model shows the message explaining why.
      return ViewModel.ValidateOnClose(this);
    }

    internal PropertiesViewModel ViewModel { get; }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The view-model is disposed after the base has disposed the controls bound to it.
      ViewModel.Dispose();
    }

    private Control NewSeparator(string text)
    {
      return new TableLayout(new TableRow(new []
      {
        new TableCell(new LabelSeparator { Text = text}, true)
      }));
    }

    private Control CreatePanelPropertiesControls()
    {
      // The binding is two-way, but a label offers no editing, so TabName keeps its original value
      // for panel tabs.
      var tbName = new StaticAlignedLabel();
      tbName.TextBinding.BindDataContext<PropertiesViewModel>(
        m => m.TabName, DualBindingMode.TwoWay);

      var img = new ImageView
      {
        Image = ViewModel?.PanelIcon,
        Size = Drawing.TabIconSize
      };

      var indentedTable = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog);
      indentedTable.Rows.Add(new TableRow(new[]
      {
        new TableCell(img, false),
        Rhino.UI.Localization.LocalizeString("Name:", this, 1758),
        new TableCell(tbName, true)
      }));

      var propertyTable = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      propertyTable.Rows.Add(NewSeparator(Rhino.UI.Localization.LocalizeString("Panel Tab (read-only)", this, 1869)));
      propertyTable.Rows.Add(new TableRow(new[] { new TableCell(indentedTable, true) }));
      // A null row in an Eto table layout stretches to fill the remaining space, which keeps the
      // rows above it at the top.
      propertyTable.Rows.Add(null);
      return propertyTable;
    }

    private Control CreateToolBarPropertiesControls()
    {
      var tbTabName = new TextBox();
      tbTabName.TextBinding.BindDataContext<PropertiesViewModel>(
        m => m.TabName, DualBindingMode.TwoWay);

      var indentedTable = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog);
      indentedTable.Rows.Add(new TableRow(new[]
      {
        Rhino.UI.Localization.LocalizeString("Name:", this, 1958),
        new TableCell(tbTabName, true)
      }));

      var propertyTable = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      propertyTable.Rows.Add(NewSeparator(Rhino.UI.Localization.LocalizeString("Toolbar Tab", this, 2018)));
      propertyTable.Rows.Add(new TableRow(new[] { new TableCell(indentedTable, true) }));
      propertyTable.Rows.Add(CreatePreviewControls());
      propertyTable.Rows.Add(CreateIndentedControls());
      propertyTable.Rows.Add(null);
      return propertyTable;
    }

    private Control CreatePreviewControls()
    {
      var preview = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog);
      // The trailing null cell takes the leftover width, so both preview buttons keep their
      // natural size.
      preview.Rows.Add(new TableRow(new[]
      {
        CreateBitmapButton(false),
        CreateBitmapButton(true),
        null
      }));

      return preview;
    }

    private TableCell CreateBitmapButton(bool darkMode)
    {
      // Whichever of the light or dark call comes first creates the shared instance, and the
      // second call reuses it.
      if (_splitButton == null)
        _splitButton = new PreviewSplitButtons(this, ViewModel);

      return new TableCell(darkMode ? _splitButton.DarkButton : _splitButton.LightButton, false);
    }

    private Control CreateIndentedControls()
    {
      var displayRadioList = TabPanelControls.CreateItemDisplayStyleRadioList();
      displayRadioList.SelectedValueBinding.BindDataContext<PropertiesViewModel>(
        m => m.ItemDisplayStyle, DualBindingMode.TwoWay);

      var table = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          NewSeparator(Rhino.UI.Localization.LocalizeString("Toolbar button appearance", this, 2019)),
          displayRadioList,
          NewSeparator(Rhino.UI.Localization.LocalizeString("Sidebar", this, 2020)),
          CreateSidebarControls(),
          null
        }
      };
      return table;
    }

    private Control CreateSidebarControls()
    {
      var clearButton = TabPanelControls.CreateImageButton(ResourceIds.UnlinkSvg, Rhino.UI.Localization.LocalizeString("Remove sidebar reference", this, 2021), OnClearSidebarClick);
      string tooltip = Rhino.UI.Localization.LocalizeString("Add or change sidebar reference", this, 2022);
      var sidebarButton = TabPanelControls.CreateImageButton(ResourceIds.LinkSvg, tooltip, OnSidebarClick);
      // The link text follows SidebarName, which refreshes because the Sidebar setter raises
      // change notifications for both names.
      var sidebarLink = TabPanelControls.CreateHyperlink(tooltip, Binding.Property<PropertiesViewModel, string>(m => m.SidebarName), OnSidebarClick);
      var sidebarControls = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      sidebarControls.Rows.Add(new TableRow(new TableCell(clearButton), new TableCell(sidebarButton), new TableCell(sidebarLink, true)));
      return sidebarControls;
    }

    void OnSidebarClick(object sender, EventArgs e)
    {
      string tooltip = Rhino.UI.Localization.LocalizeString("Select Container For Sidebar", this, 2023);

      // Only the first selected collection is used. On any result other than Success the current
      // sidebar is kept.
      var result = TabPanelBrowser.Select(tooltip, ParentWindow, ViewModel.Sidebar, false, out var selectedCollections);
      if (result == Result.Success)
        ViewModel.Sidebar = selectedCollections[0];
    }

    void OnClearSidebarClick(object sender, EventArgs e)
    {
      // This changes only the view-model. ApplyChanges later writes Guid.Empty into all three
      // sidebar ids.
      ViewModel.Sidebar = null;
    }

    /// <summary>
    /// View-model for both tab and toolbar tabs that works directly with a
    /// <see cref="TabPanelCollection"/> and it's <see cref="TabPanelCollectionItem"/>.
    /// </summary>
    internal class PropertiesViewModel : PreviewImageViewModel
    {
      private string _collectionName;
      private string _tabName;
      private ItemDisplayStyle _displayStyle;
      private TabPanelCollection _sidebar;

      /// <summary>
      /// The base receives the toolbar's FileController, or null when the selected item is not a
      /// toolbar tab. If State() returns null, CollectionItem and ToolBarItem are both null.
      /// </summary>
      public PropertiesViewModel(TabPanelCollection collection)
      : base((collection.State()?.SelectedItem as ToolBarTabPanelCollectionItem)
        ?.ToolBar?.FileController)
      {
        Collection = collection;
        CollectionItem = collection.State()?.SelectedItem;
        ToolBarItem = CollectionItem as ToolBarTabPanelCollectionItem;

        _collectionName = Collection.Name;
        _tabName = CollectionItem?.LocalizedText;
        _sidebar = ToolBarItem?.SideBarCollection;

        var tcItem = CollectionItem;
        var item = ToolBarItem?.ToolBar;
        // For toolbar tabs, the display style and bitmap id are seeded from the toolbar. For other
        // tabs, only PanelIcon is set and _displayStyle keeps its default value.
        if (item != null)
        {
          _displayStyle = item.ItemDisplayStyle;
          _bitmapId = item.BitmapId;
        }
        else if (tcItem != null)
        {
          PanelIcon = tcItem?.Image;
        }
      }

      public Icon PanelIcon { get; }

      /// <summary>
      /// The checks run in order, and each one runs only if the previous one passed, so at most one
      /// message box appears. For example, a name of "  " fails the whitespace check, and NameInUse
      /// is never called. The tab-text check applies only to toolbar tabs.
      /// </summary>
      public bool ValidateOnClose(Control owner)
      {
        // Validate on close
        bool result = !string.IsNullOrWhiteSpace(CollectionName);
        if (!result)
        {
          MessageBox.Show(owner.ParentWindow, Rhino.UI.Localization.LocalizeString("Container name can't be empty", true, 2024),
            MessageBoxType.Information);
        }

        if (result)
        {
          result = !TabPanelCollections.NameInUse(Collection, CollectionName);
          if (!result)
          {
            MessageBox.Show(owner.ParentWindow, Rhino.UI.Localization.LocalizeString("Container name already in use, use a unique name", true, 2025),
              MessageBoxType.Information);
          }
        }

        if (result && ToolBarItem != null)
        {
          result = !string.IsNullOrWhiteSpace(_tabName);
          if (!result)
          {
            MessageBox.Show(owner.ParentWindow, Rhino.UI.Localization.LocalizeString("Toolbar text can't be empty", true, 2026),
              MessageBoxType.Information);
          }
        }

        return result;
      }

      public void ApplyChanges()
      {
        // Apply the changes to real things.
        bool modified = false;
        // The comparison is ordinal, so a rename that only changes letter case still counts as a
        // change. Any rename also sets CanBeEmpty to true.
        if (!string.Equals(_collectionName, Collection.Name, StringComparison.Ordinal))
        {
          Collection.Name = _collectionName;
          Collection.CanBeEmpty = true;
          modified = true;
        }

        var tb = ToolBarItem?.ToolBar;
        if (tb != null)
        {
          if (!string.Equals(_tabName, CollectionItem.LocalizedText, StringComparison.Ordinal))
          {
            tb.TextString = _tabName;
            // The chained assignment sets both the local flag and the file controller's Modified
            // flag to true.
            modified = tb.FileController.Modified = true;
          }
          if (ItemDisplayStyle != tb.ItemDisplayStyle)
          {
            tb.ItemDisplayStyle = ItemDisplayStyle;
            modified = tb.FileController.Modified = true;
          }

          // If no icon with BitmapId exists in the file's icon list, one is added from this
          // view-model and the toolbar takes the new id. Otherwise the existing icon is modified
          // in place. In both cases the cached image is cleared and modified is set.
          if (IsImageModified)
          {
            var itemPreview = tb.FileController.Icons.GetItem(BitmapId);
            if (itemPreview == null)
            {
              var newIcon = tb.FileController.Icons.TryAdd(this);
              if (newIcon != null)
              {
                modified = true;
                tb.BitmapId = newIcon.Id;
              }
            }
            else if (itemPreview.Modify(this))
            {
              tb.FileController.Modified = true;
              tb.FileController.Icons.Modified = true;
            }

            CollectionItem.ClearCachedImage();
            modified = true;
          }
        }

        if (ToolBarItem != null)
        {
          // This compares collection references, so re-selecting the same collection writes
          // nothing.
          if (ToolBarItem?.SideBarCollection != Sidebar)
          {
            ToolBarItem.SideBarFileId = Sidebar?.SourceToolBarGroupFile ?? Guid.Empty;
            ToolBarItem.SideBarId = Sidebar?.SourceToolBarGroup ?? Guid.Empty;

            // When the chosen sidebar lacks either its source file id or its group id, the link
            // falls back to DockBarId. Otherwise, or when the sidebar is cleared,
            // SideBarCollectionId is set to Guid.Empty.
            if (Sidebar != null && (ToolBarItem.SideBarFileId.IsEmpty() || ToolBarItem.SideBarId.IsEmpty()))
              ToolBarItem.SideBarCollectionId = Sidebar?.DockBarId ?? Guid.Empty;
            else
              ToolBarItem.SideBarCollectionId = Guid.Empty;

            modified = true;
          }
        }

        // The toolbar is marked modified only for toolbar tabs, but the item is invalidated
        // whenever any change was applied.
        if (modified)
        {
          tb?.SetModified();
          CollectionItem.Invalidate(true);
        }
      }

      private TabPanelCollection Collection { get; }

      public TabPanelCollectionItem CollectionItem { get; }

      public ToolBarTabPanelCollectionItem ToolBarItem { get; }

      public string CollectionName
      {
        get => _collectionName;
        set => SetProperty(value, ref _collectionName);
      }

      public string TabName
      {
        get => _tabName;
        set => SetProperty(value, ref _tabName);
      }

      public ItemDisplayStyle ItemDisplayStyle
      {
        get => _displayStyle;
        set => SetProperty(value, ref _displayStyle);
      }

      /// <summary>
      /// Returns null when no sidebar is linked, so the bound hyperlink shows no name.
      /// </summary>
      public string SidebarName => _sidebar?.Name;

      public TabPanelCollection Sidebar
      {
        get => _sidebar;
        set
        {
          // The assignment and notifications happen only when the reference differs. Raising both
          // names keeps the Sidebar binding and the SidebarName-bound link in step.
          if (_sidebar != value)
          {
            _sidebar = value;
            RaisePropertyChanged(nameof(Sidebar));
            RaisePropertyChanged(nameof(SidebarName));
          }
        }
      }
    }

  }

}
