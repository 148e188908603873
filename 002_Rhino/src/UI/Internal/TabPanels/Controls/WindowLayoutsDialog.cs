/*
 * Shows a modal panel listing a document's window layouts in a tree grid, with a toolbar whose
 * buttons call into that grid to save, restore, delete, update or export layouts, or call
 * WindowLayouts.Import. Show wraps a new panel in a 266 by 500 TabPanelModalDialog with Close and
 * Help buttons and returns the modal result. The constructor builds the toolbar first and the grid
 * second, and the grid's DataContext (a WindowLayoutsViewModel) becomes the panel's DataContext.
 * The toolbar's Enabled bindings and the gear menu read that shared view model.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Command = Eto.Forms.Command;
using Rhino.PlugIns;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class WindowLayoutsDialog : TabPanelModalDialogPanel
  {
    /// <summary>
    /// Cache of Eto icons keyed by resource id and pixel size; the menu items here ask it for 16 by
    /// 16 images.
    /// </summary>
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    /// <summary>
    /// Null until CreateTreeGridView runs, which is why the expand and collapse handlers check it
    /// before use.
    /// </summary>
    private WindowLayoutsTreeGridView _treeGridView;
    /// <summary>
    /// The using block disposes the dialog once ShowModal returns, so the panel cannot be reused
    /// after the call.
    /// </summary>
    public static Result Show(RhinoDoc doc, Control owner)
    {
      // The assembly is passed to the localization lookup for the title string, id 2040.
      var assembly = typeof(ContainersDialog).Assembly;
      using (var dialog = new TabPanelModalDialog(Localization.LocalizeString("Window Layouts", assembly, 2040), true, new Size(266, 500), new WindowLayoutsDialog(doc)))
      {
        dialog.Buttons = CommandDialog.ShowButtons.CloseHelp;
        dialog.Shown += (s, e) =>
        {
          dialog.AbortButton = null; // Disables ESC key to close the dialog
        };
        // CalculateOwner turns the given control into the dialog's owner before the modal loop
        // starts.
        return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
      }
    }

    /// <summary>
    /// Toolbar creation runs before CreateTreeGridView, so the field is still null while the
    /// buttons are built; their click handlers read it only later, when clicked.
    /// </summary>
    WindowLayoutsDialog(RhinoDoc doc)
    {
      // GearMenu is get-only and is assigned only here, so it must exist before InitGearMenuButton
      // fills it.
      GearMenu = new ContextMenu();
      Document = doc;
      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      
      layout.Rows.Add(new TableRow(CreateToolbarButtons()));
      // ScaleHeight gives the grid row all leftover height, while the toolbar row keeps its
      // natural height.
      layout.Rows.Add(new TableRow(new TableCell(CreateTreeGridView(), true)) { ScaleHeight = true });
      
      Content = layout;
    }

    public RhinoDoc Document { get; }

    private WindowLayoutsTreeGridView CreateTreeGridView()
    {
      // Reuses the grid's view model as the panel's DataContext, so the BindDataContext calls on
      // the buttons and menu items resolve against WindowLayoutsViewModel.
      _treeGridView = new WindowLayoutsTreeGridView(Document);
      DataContext = _treeGridView.DataContext;
      return _treeGridView;
    }

    /// <summary>
    /// Calls InitGearMenuButton, which reads _treeGridView.DataContext, so CreateTreeGridView must
    /// have run before this method.
    /// </summary>
    private AddRemoveGearButtonRow CreateButtons()
    {
      var row = new AddRemoveGearButtonRow();
      InitGearMenuButton(row.Gear);
      InitAddRmoveButtons(row.AddRemove);
      return row;
    }

    private ControlGridLayout CreateToolbarButtons()
    {
      var act_save = new ImageButton(ResourceIds.Svg_WindowLayoutSvg, Localization.LocalizeString("Save the current window layout", 3129))
      {
          UseOverlayIcon = true
      };
      act_save.Click += (sender, args) =>
      {
        _treeGridView.CreateWindowLayout();
      };

      var act_delete = new ImageButton(ResourceIds.Svg_namedItemDeleteHotSvg, ResourceIds.Svg_namedItemDeleteGraySvg, Localization.LocalizeString("Delete selected window layout", this, 2042));
      act_delete.Click += (sender, args) =>
      {
        _treeGridView.DeleteSelectedWindowLayout();
      };

      var act_restore = new ImageButton(ResourceIds.Svg_namedItemRestoreHotSvg, ResourceIds.Svg_namedItemRestoreGraySvg, Localization.LocalizeString("Restore selected window layout", this, 2041));
      act_restore.Click += (sender, args) =>
      {
        _treeGridView.RestoreSelectedWindowLayout();
      };

      var act_update = new ImageButton(ResourceIds.Svg_namedPositionsUpdateHotSvg, ResourceIds.Svg_namedPositionsUpdateGraySvg, Localization.LocalizeString("Update selected window layout with the current layout", this, 2043));
      act_update.Click += (sender, args) =>
      {
        _treeGridView.UpdateSelectedWindowLayoutDefinition();
      };

      var act_export = new ImageButton(ResourceIds.Svg_namedItemSaveHotSvg, ResourceIds.Svg_namedItemSaveGraySvg, Localization.LocalizeString("Export the selected window layout", this, 2044));
      act_export.Click += (sender, args) =>
      {
        // Unlike the gear menu's export, this has no null checks; the button is only enabled
        // through the EnableRemoveButton binding below.
        _treeGridView.ViewModel.SelectedWindowLayout.Export();
      };

      var act_import = new ImageButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, Localization.LocalizeString("Import window layout", this, 2045));
      act_import.Click += (sender, args) =>
      {
        WindowLayouts.Import(this, Document);
      };

      var expand_icon = new ImageButton(ResourceIds.IcoTreeArrowExpandedIco, Localization.LocalizeString("Expand all", this, 2046));
      expand_icon.Click += (s, e) =>
      {
        // Guards against a click that arrives before the grid has been created.
        if (_treeGridView == null)
          return;

        // Expand all nodes in the TreeGridView
        foreach (var item in _treeGridView.ItemCollection)
        {
          // Only collapsed, expandable items change, and each changed item is reloaded so the grid
          // redraws that row with its new state.
          if (item.Expandable && !item.Expanded)
          {
            item.Expanded = true;
            _treeGridView.ReloadItem(item);
          }
        }
      };

      var options_menu = new ContextMenu();
      // The menu is rebuilt every time it opens; clearing first keeps the Expand and Collapse
      // entries from piling up on each opening.
      options_menu.Opening += (sender, args) =>
      {
        options_menu.Items.Clear();
        var expand = new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Expand all", this, 2046),
          Image = Icons.TryGet(ResourceIds.IcoTreeArrowExpandedIco, new Size(16, 16))
        };
        expand.Click += (s, e) =>
        {
          if (_treeGridView == null)
            return;

          // Expand all nodes in the TreeGridView
          foreach (var item in _treeGridView.ItemCollection)
          {
            // Same rule as the toolbar's expand handler: skip items that are already expanded or
            // cannot expand.
            if (item.Expandable && !item.Expanded)
            {
              item.Expanded = true;
              _treeGridView.ReloadItem(item);
            }
          }
        };
        var collapse = new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Collapse all", this, 2047),
          Image = Icons.TryGet(ResourceIds.IcoTreeArrowCollapsedIco, new Size(16, 16))
        };
        collapse.Click += (s, e) =>
        {
          if (_treeGridView == null)
            return;

          // Collapse all nodes in the TreeGridView
          foreach (var item in _treeGridView.ItemCollection)
          {
            // Collapse mirrors expand: only expanded items are touched, and each one is reloaded
            // after the change.
            if (item.Expandable && item.Expanded)
            {
              item.Expanded = false;
              _treeGridView.ReloadItem(item);
            }
          }
        };
        options_menu.Items.Add(expand);
        options_menu.Items.Add(collapse);
      };

      var btn_menu = new ImageButton(ResourceIds.Svg_PanelsHamburgerSvg, Localization.LocalizeString("More options", 3130));
      btn_menu.Click += (_, _) =>
      {
        // Opens the options menu anchored to the button, which triggers the Opening handler above
        // to fill it.
        options_menu.Show(btn_menu);
      };

      var act_collapse = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Collapse all", this, 2047),
        Image = Icons.TryGet(ResourceIds.IcoTreeArrowCollapsedIco, new Size(16, 16))
      };
      act_collapse.Click += (s, e) =>
      {
        if (_treeGridView == null)
          return;
        // Collapse all nodes in the TreeGridView
        foreach (var item in _treeGridView.ItemCollection)
        {
          if (item.Expandable && item.Expanded)
          {
            item.Expanded = false;
            _treeGridView.ReloadItem(item);
          }
        }
      };

      {
        // Restore depends on IsSomethingSelected, while delete, update and export all follow
        // EnableRemoveButton, so these two view-model flags decide which actions are clickable.
        act_restore.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.IsSomethingSelected);
        act_delete.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
        act_update.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
        act_export.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
      }
      // The toolbar shows save, restore, delete, update, export, import and the options menu, in
      // that order.
      return new TopRowButtonLayout
      {
        ItemPadding = 0,
        Items =
        {
          act_save,
          act_restore,
          act_delete,
          act_update,
          act_export,
          act_import,
          btn_menu
        }
      };
    }

    /// <summary>
    /// Fills GearMenu with menu items that match the toolbar actions. It sets the menu's
    /// DataContext to the grid's view model so the Enabled bindings at the end resolve.
    /// </summary>
    void InitGearMenuButton(GearMenuButton control)
    {

      GearMenu.DataContext = _treeGridView.DataContext;
      control.Menu = GearMenu;

      const int image_size = 16;
      var size = new Size(image_size, image_size);

      var restore = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Restore selected window layout", this, 2041),
        Image = Icons.TryGet(ResourceIds.Svg_namedItemRestoreHotSvg, size)
      };
      // The null-conditional means a click does nothing if the grid has not been created.
      restore.Click += (s, e) => _treeGridView?.RestoreSelectedWindowLayout();

      var remove = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Delete selected window layout", this, 2042),
        Image = Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, size)
      };
      remove.Click += (s, e) => _treeGridView?.DeleteSelectedWindowLayout();

      var update = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Update selected window layout with the current layout", this, 2043),
        Image = Icons.TryGet(ResourceIds.Svg_namedPositionsUpdateHotSvg, size)
      };
      update.Click += (s, e) => _treeGridView?.UpdateSelectedWindowLayoutDefinition();

      var export = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Export the selected window layout", this, 2044),
        Image = Icons.TryGet(ResourceIds.FileExportSvg, size)
      };
      // Each step is null-conditional, so export is skipped when there is no grid, no view model
      // or no selected layout.
      export.Click += (s, e) => _treeGridView?.ViewModel?.SelectedWindowLayout?.Export();

      var act_import = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Import window layout", this, 2045),
        Image = Icons.TryGet(ResourceIds.FileStandardSTLToolsImportMergeSvg, size)
      };
      act_import.Click += (s, e) =>
      {
        WindowLayouts.Import(this, Document);
      };

      var expand = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Expand all", this, 2046),
      };
      expand.Click += (s, e) =>
      {
        if (_treeGridView == null)
          return;

        // Expand all nodes in the TreeGridView
        foreach (var item in _treeGridView.ItemCollection)
        {
          if (item.Expandable && !item.Expanded)
          {
            item.Expanded = true;
            _treeGridView.ReloadItem(item);
          }
        }
      };

      var collapse = new ButtonMenuItem
      {
        Text = Localization.LocalizeString("Collapse all", this, 2047),
      };
      collapse.Click += (s, e) =>
      {
        if (_treeGridView == null)
          return;

        // Collapse all nodes in the TreeGridView
        foreach (var item in _treeGridView.ItemCollection)
        {
          if (item.Expandable && item.Expanded)
          {
            item.Expanded = false;
            _treeGridView.ReloadItem(item);
          }
        }
      };

      {
        // Same binding scheme as the toolbar: restore follows IsSomethingSelected, and the other
        // three follow EnableRemoveButton.
        restore.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.IsSomethingSelected);
        remove.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
        update.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
        export.BindDataContext(c => c.Enabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
      }

      // The gear menu order is restore and delete, a separator, then update, export and import,
      // another separator, and finally expand and collapse.
      GearMenu.Items.Add(restore);
      GearMenu.Items.Add(remove);
      GearMenu.Items.Add(new SeparatorMenuItem());

      GearMenu.Items.Add(update);
      GearMenu.Items.Add(export);
      GearMenu.Items.Add(act_import);
      GearMenu.Items.Add(new SeparatorMenuItem());
      GearMenu.Items.Add(expand);
      GearMenu.Items.Add(collapse);
    }

    /// <summary>
    /// Shared by the constructor, which creates it, and InitGearMenuButton, which fills it and
    /// hands it to the gear button.
    /// </summary>
    ContextMenu GearMenu { get; }

    /// <summary>
    /// Add is always enabled and calls CreateWindowLayout. Remove calls DeleteSelectedWindowLayout
    /// and is enabled by the view model.
    /// </summary>
    void InitAddRmoveButtons(AddRemoveButton control)
    {
      control.AddEnabled = true;
      control.AddToolTip = Localization.LocalizeString("Save current user interface configuration as a window layout", this, 2048);
      control.AddCommand = new Command((sender, e) =>
      {
        _treeGridView.CreateWindowLayout();
      });

      // Starts disabled; the binding below then makes RemoveEnabled follow EnableRemoveButton once
      // a DataContext is present.
      control.RemoveEnabled = false;
      control.RemoveToolTip = Localization.LocalizeString("Delete window layout", this, 2049);
      control.RemoveCommand = new Command((sender, e) =>
      {
        _treeGridView.DeleteSelectedWindowLayout();
      });

      control.BindDataContext(c => c.RemoveEnabled, (WindowLayoutsViewModel m) => m.EnableRemoveButton);
    }
  }
}
