using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Command = Eto.Forms.Command;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Modal panel listing every saved workspace as a tree with its visible panel groups beneath it,
  /// plus a gear menu and add/remove buttons that work on the selected workspace.
  /// </summary>
  internal class WorkspacesDialog : TabPanelModalDialogPanel
  {
    private WorkspacesTreeGridView _treeGridView;

    /// <summary>
    /// Shows the modal dialog that lists all user workspaces.
    /// </summary>
    /// <param name="owner"> the parent window to parent to the dialog. </param>
    /// <returns> The result of the operation. </returns>
    public new static Result Show(Control owner)
    {
      var title = LOC.STR("Workspaces", typeof(ContainersDialog).Assembly);
      // The help button is requested at construction but hidden on the next line, so Close is the
      // only button shown.
      using var dialog = new TabPanelModalDialog(title, hasHelpButton: true, new Size(200, 500), new WorkspacesDialog());
      dialog.ShowHelpButton = false;
      dialog.Buttons = CommandDialog.ShowButtons.Close;
      return dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
    }

    private WorkspacesDialog()
    {
      // GearMenu must exist before CreateButtons runs, because InitGearMenuButton sets its data
      // context and fills its items.
      GearMenu = new ContextMenu();

      var tableLayout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);

      // The tree row is the only row with ScaleHeight, so it takes all extra height and the button
      // row stays at its natural size.
      tableLayout.Rows.Add(new TableRow(new TableCell(CreateTreeGridView(), true))
      {
        ScaleHeight = true
      });

      tableLayout.Rows.Add(new TableRow(new TableCell(CreateButtons(), true)));

      Content = tableLayout;
    }

    /// <summary>
    /// Create tree grid view
    /// </summary>
    private WorkspacesTreeGridView CreateTreeGridView()
    {
      _treeGridView = new WorkspacesTreeGridView();
      // The dialog shares the tree's view model, so bindings on the buttons and the gear menu
      // follow the tree's selection.
      DataContext = _treeGridView.DataContext;
      return _treeGridView;
    }

    /// <summary>
    /// Add and subtract buttons
    /// </summary>
    private AddRemoveGearButtonRow CreateButtons()
    {
      // Must run after CreateTreeGridView, because both Init methods read _treeGridView and its
      // data context.
      var gearAndAddRemove = new AddRemoveGearButtonRow();
      InitGearMenuButton(gearAndAddRemove.Gear);
      InitAddRmoveButtons(gearAndAddRemove.AddRemove);
      return gearAndAddRemove;
    }

    /// <summary>
    /// Init the gear menu context
    /// </summary>
    private void InitGearMenuButton(GearMenuButton control)
    {
      // Use the tree grid view's data context as the gear menu's data context
      GearMenu.DataContext = _treeGridView.DataContext;

      // Set the control's menu to the new context menu just created
      control.Menu = GearMenu;

      // Create restore workspace item and bind it's context
      var restoreSelectedWorkspaceGearMenuItem = new ButtonMenuItem
      {
        Text = LOC.STR("Restore selected workspace", this),
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.RestoreWorkspaceSvg, new Size(16, 16))
      };
      restoreSelectedWorkspaceGearMenuItem.Click += (s, e) => { _treeGridView?.RestoreSelectedWorkspace(); };
      // Every item except Import is enabled only while a workspace row is selected, and all of
      // them bind to EnableRemoveButton.
      restoreSelectedWorkspaceGearMenuItem.BindDataContext(c => c.Enabled, (WorkspacesViewModel m) => m.EnableRemoveButton);


      // Create delete workspace item and bind it's context
      var deleteWorkspaceGearMenuItem = new ButtonMenuItem
      {
        Text = LOC.STR("Delete selected workspace", this),
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DeleteSvg, new Size(16, 16))
      };
      deleteWorkspaceGearMenuItem.Click += (s, e) => { _treeGridView?.DeleteSelectedWorkspace(); };
      deleteWorkspaceGearMenuItem.BindDataContext(c => c.Enabled, (WorkspacesViewModel m) => m.EnableRemoveButton);


      // Create update workspace
      var updateWorkspaceGearMenuItem = new ButtonMenuItem
      {
        Text = LOC.STR("Update selected workspace with the current layout", this),
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.UpdateWorkspaceSvg, new Size(16, 16))
      };
      updateWorkspaceGearMenuItem.Click += (s, e) => { _treeGridView?.UpdateSelectedWorkspaceDefinition(); };
      updateWorkspaceGearMenuItem.BindDataContext(c => c.Enabled, (WorkspacesViewModel m) => m.EnableRemoveButton);

      // Create export
      var exportWorkspaceGearMenu = new ButtonMenuItem
      {
        Text = LOC.STR("Export the selected workspace", this),
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FileExportSvg, new Size(16, 16))
      };

      exportWorkspaceGearMenu.Click += (s, e) => { _treeGridView?.ViewModel?.SelectedWorkspace?.Export(); };
      exportWorkspaceGearMenu.BindDataContext(c => c.Enabled, (WorkspacesViewModel m) => m.EnableRemoveButton);

      // Create import
      var importWorkspaceGearMenu = new ButtonMenuItem
      {
        Text = LOC.STR("Import workspace", this),
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.FileStandardSTLToolsImportMergeSvg, new Size(16, 16))
      };

      // Import does not depend on a selection, so it has no Enabled binding and stays enabled.
      importWorkspaceGearMenu.Click += (s, e) => { Workspaces.Import(); };

      // Order of declaration is order of display
      GearMenu.Items.Add(restoreSelectedWorkspaceGearMenuItem);
      // Delete comes before the separator and Update, Export and Import come after it; the tree's
      // right-click menu uses the same order.
      GearMenu.Items.Add(deleteWorkspaceGearMenuItem);
      GearMenu.Items.Add(new SeparatorMenuItem());
      GearMenu.Items.Add(updateWorkspaceGearMenuItem);
      GearMenu.Items.Add(exportWorkspaceGearMenu);
      GearMenu.Items.Add(importWorkspaceGearMenu);
    }

    /// <summary>
    /// The controls drop down menu
    /// </summary>
    private ContextMenu GearMenu { get; }

    /// <summary>
    /// Inits the add remove buttons
    /// </summary>
    /// <param name="control"></param>
    private void InitAddRmoveButtons(AddRemoveButton control)
    {
      control.AddEnabled = true;
      control.AddToolTip = LOC.STR("Save current user interface layout as workspace", this);
      control.AddCommand = new Command((sender, e) => { _treeGridView.CreateWorkspace(); });

      // Starts disabled and is then kept in step with the selection by the binding below.
      control.RemoveEnabled = false;
      control.RemoveToolTip = LOC.STR("Delete workspace", this);
      control.RemoveCommand = new Command((sender, e) => { _treeGridView.DeleteSelectedWorkspace(); });

      // Because this binding refreshes on EnableRemoveButton, the view model must raise that name
      // whenever the selection changes.
      control.BindDataContext(c => c.RemoveEnabled, (WorkspacesViewModel m) => m.EnableRemoveButton);
    }
  }
}
