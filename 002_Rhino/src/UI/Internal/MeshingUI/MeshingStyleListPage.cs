/*
 * Lets the user pick, add, update, delete, save and import NURBS meshing presets in a semi-modal
 * dialog whose list is bound to a MeshingStyleListViewModel. Each selection change sets which
 * gear-menu items and the Remove button are enabled. Add and Update go through AddEditStyle, which
 * asks for a name on MeshingStyleListNamePage and settles name clashes before it edits or adds a
 * style on the view model. When the dialog ends in Success, Show writes the preset list to
 * settings and returns the selected preset's parameters. On any other result it returns the
 * parameters it was opened with.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.MeshingUI;

class MeshingStyleListPage : Panel
{
    AddRemoveGearButtonRow m_buttonRow;
    /// <summary>
    /// The select, delete and update items follow the selection through SelectedValueChanged. The
    /// save and import items stay enabled.
    /// </summary>
    ButtonMenuItem m_gear_select, m_gear_delete, m_gear_update, m_gear_save, m_gear_import;
    /// <summary>
    /// Counter used to build generated names. AddEditStyle resets it to 0, so numbering starts
    /// again at Preset_01 each time.
    /// </summary>
    int presetCt = 0;

    public static MeshingParameters Show(RhinoDoc document, Control parent, MeshingParameters meshingParams, bool bDetailedView)
    {
        var vm = new MeshingStyleListViewModel(document, meshingParams, bDetailedView);
        var page = new MeshingStyleListPage(vm);
        var dialog = new CommandDialog
        {
            Resizable = true,
            Title = Localization.LocalizeString("NURBS Meshing Presets", 1249),
            Content = page
        };
        dialog.HelpButtonClick += (sender1, args1) =>
        {
            RhinoHelp.Show("information/nurbsmeshingpresets.htm");
        };
        var result = dialog.ShowSemiModal(vm.Document, parent ?? RhinoEtoApp.MainWindow);
        // reset defaults if Cancel was clicked.
        if (result != Result.Success)
        {
            return page.OriginalMeshingParams;
        }
        // The preset list is written to settings only on this success path, and only after the
        // dialog has closed.
        vm.SavePresetListToSettings();
        return page.SelectedParams;
    }

    MeshingStyleListPage(MeshingStyleListViewModel vm)
    {
        // Must be set before the listbox is built, because its initializer reads ViewModel, which
        // casts DataContext.
        this.DataContext = vm;
        var listbox = new ListBox
        {
            DataStore = ViewModel.RetrievePresetListFromSettings(),
            ItemTextBinding = Binding.Delegate<MeshParametersStyle, string>(m => m.Name)
        };
        // SelectedValueChanged reads the choice from ViewModel.SelectedStyle rather than from the
        // listbox, so it relies on this binding.
        listbox.BindDataContext(c => c.SelectedValue, (MeshingStyleListViewModel m) => m.SelectedStyle);
        listbox.SelectedValueChanged += (s, e) => SelectedValueChanged();
        // A double-click runs the same enable logic and then presses the dialog's default button
        // to accept the preset.
        listbox.MouseDoubleClick += (s, e) => SelectedValueChanged(true);

        m_buttonRow = new AddRemoveGearButtonRow();
        InitGearMenuButton(m_buttonRow.Gear);
        InitAddRemoveButtons(m_buttonRow.AddRemove);

        var layout = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog);
        layout.Rows.Add(new TableRow(new TableCell(listbox, true)) { ScaleHeight = true });
        layout.Rows.Add(new TableRow(new TableCell(m_buttonRow, true)));
        this.Content = layout;
    }

    CommandDialog GetCommandDialog()
    {
        // This page is the dialog's Content, not the dialog itself, so the code walks up the
        // Parent chain. It returns null when the page is not yet hosted in a CommandDialog.
        for (var parent = this.Parent; parent != null; parent = parent.Parent)
        {
            if (parent is CommandDialog dialog) return dialog;
        }
        return null;
    }

    /// <summary>
    /// Clicks the default button if there is one. Returns true only when a default button was
    /// found.
    /// </summary>
    bool ClickOkButton()
    {
        var dialog = GetCommandDialog();
        dialog?.DefaultButton?.PerformClick();
        return (dialog?.DefaultButton != null);
    }

    /// <summary>
    /// Handles four cases. No selection disables Remove, select, delete and update. A separator is
    /// deselected and nothing else changes. An editable preset enables all four. A read-only preset
    /// enables only select. The early returns mean a double-click on a separator or on empty space
    /// never accepts the dialog.
    /// </summary>
    void SelectedValueChanged(bool bDoubleClick = false)
    {
        if (this.ViewModel.SelectedStyle == null)
        {
            m_buttonRow.AddRemove.RemoveEnabled = false;
            m_gear_select.Enabled = false;
            m_gear_delete.Enabled = false;
            m_gear_update.Enabled = false;
            return;
        }
        else if (this.ViewModel.SelectedStyle.IsSeparator)
        {
            // Unselect the separator if it is clicked
            this.ViewModel.SelectedStyle = null;
            return;
        }
        else if (!this.ViewModel.SelectedStyle.IsReadOnly)
        {
            m_buttonRow.AddRemove.RemoveEnabled = true;
            m_gear_select.Enabled = true;
            m_gear_delete.Enabled = true;
            m_gear_update.Enabled = true;
        }
        else
        {
            m_buttonRow.AddRemove.RemoveEnabled = false;
            m_gear_select.Enabled = true;
            m_gear_delete.Enabled = false;
            m_gear_update.Enabled = false;
        }

        if (bDoubleClick)
        {
            ClickOkButton();
        }
    }

    MeshingStyleListViewModel ViewModel
    {
        get
        {
            return this.DataContext as MeshingStyleListViewModel;
        }
    }

    public MeshingParameters OriginalMeshingParams
    {
        get
        {
            return this.ViewModel.OriginalMeshParameters;
        }
    }

    public bool OriginalDetailedView
    {
        get
        {
            return this.ViewModel.OriginalDetailedView;
        }
    }

    public MeshingParameters SelectedParams
    {
        get
        {
            return this.ViewModel.MeshParameters;
        }
    }

    ContextMenu GearMenu { get; } = new ContextMenu();

    /// <summary>
    /// Items are added in a fixed order, with a separator between the selection-dependent items and
    /// the file items. Save and import do not depend on the selection.
    /// </summary>
    void InitGearMenuButton(GearMenuButton control)
    {
        control.Menu = GearMenu;
        var imgSize = new Size(16, 16);

        m_gear_select = new ButtonMenuItem()
        { Text = Localization.LocalizeString("Use selected preset", this, 1429), Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckSvg, imgSize), Enabled = false };
        m_gear_select.Click += (s, e) => ClickOkButton();

        m_gear_delete = new ButtonMenuItem()
        { Text = Localization.LocalizeString("Delete selected preset", this, 1430), Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, imgSize), Enabled = false };
        m_gear_delete.Click += (s, e) => this.DeleteStyle();
        m_gear_update = new ButtonMenuItem()
        { Text = Localization.LocalizeString("Update selected preset", this, 1431), Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedPositionsUpdateHotSvg, imgSize), Enabled = false };
        m_gear_update.Click += (s, e) => this.AddEditStyle(true);
        m_gear_save = new ButtonMenuItem()
        { Text = Localization.LocalizeString("Save presets to file", this, 1432), Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.SaveSvg, imgSize), Enabled = true };
        m_gear_save.Click += (s, e) => this.SaveStyles();
        m_gear_import = new ButtonMenuItem()
        { Text = Localization.LocalizeString("Import presets from file", this, 1433), Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.OpenSvg, imgSize), Enabled = true };
        m_gear_import.Click += (s, e) => this.ImportStyles();

        GearMenu.Items.Add(m_gear_select);
        GearMenu.Items.Add(m_gear_delete);
        GearMenu.Items.Add(m_gear_update);
        GearMenu.Items.Add(new SeparatorMenuItem());
        GearMenu.Items.Add(m_gear_save);
        GearMenu.Items.Add(m_gear_import);
    }

    void ImportStyles()
    {
        var xmlFilter = new FileFilter(Localization.LocalizeString("Rhino mesh presets", 1434), new string[] { ".xml" });
        var openFileDialog = new OpenFileDialog()
        {
            Title = Localization.LocalizeString("Import mesh presets", 1435),
            Filters = { xmlFilter },
            CurrentFilter = xmlFilter
        };
        var result = openFileDialog.ShowDialog(this.ParentWindow ?? RhinoEtoApp.MainWindow);
        if (result != Eto.Forms.DialogResult.Ok)
        {
            return;
        }

        // Runs only after the user confirms a file. Reading and merging the XML is left to the
        // view model.
        ViewModel.RetrieveStyleListFromFile(openFileDialog.FileName);
    }

    void SaveStyles()
    {
        var xmlFilter = new FileFilter(Localization.LocalizeString("Rhino mesh presets", 1436), new string[] { ".xml" });
        var saveFileDialog = new SaveFileDialog()
        {
            Title = Localization.LocalizeString("Save mesh presets", 1437),
            Filters = { xmlFilter },
            CurrentFilter = xmlFilter
        };
        var result = saveFileDialog.ShowDialog(this.ParentWindow ?? RhinoEtoApp.MainWindow);
        if (result != Eto.Forms.DialogResult.Ok)
        {
            return;
        }

        // Cancelling the save dialog writes nothing.
        ViewModel.SavePresetListToFile(saveFileDialog.FileName);
    }

    /// <summary>
    /// presetCt is incremented before formatting, so the first candidate is Preset_01. D2 pads to
    /// at least two digits, so 7 gives Preset_07 and 123 gives Preset_123. The loop stops at the
    /// first name for which FindStyleGuidByName returns Guid.Empty.
    /// </summary>
    string GetUnusedPresetName()
    {
        var name = "";
        bool bUnused = true;
        while (bUnused)
        {
            name = string.Format("Preset_{0:D2}", ++presetCt);
            var guid = this.ViewModel.FindStyleGuidByName(name);
            if (Guid.Empty == guid)
            {
                bUnused = false;
            }
        }
        return name;
    }

    /// <summary>
    /// Picks the starting name first. It is the selected preset's name, with the localized _Copy
    /// suffix added if that preset is read-only. With no selection it is a generated Preset_NN. The
    /// loop asks again after a clash the user declines or a read-only clash, and ends on cancel, an
    /// edit, an add or an empty name. When bPromptForNameAndOverwrite is false, the selected name
    /// is used with no prompt and no overwrite question. In that case no selection means nothing
    /// happens.
    /// </summary>
    void AddEditStyle(bool bPromptForNameAndOverwrite)
    {
        var name = "";
        var selectedStyle = this.ViewModel.SelectedStyle;
        if (selectedStyle != null)
        {
            name = selectedStyle.Name;
            if (selectedStyle.IsReadOnly)
            {
                name += Localization.LocalizeString("_Copy", 1438);
            }
        }

        presetCt = 0;
        while(true)
        {
            Result result = Result.Success;
            var newname = "";
            // The name is generated only when it is still empty. On a retry the prompt shows the
            // same starting name again, not the name the user typed last.
            if ("" == name)
            {
                name = GetUnusedPresetName();
            }
            if (bPromptForNameAndOverwrite)
            {
                result = MeshingStyleListNamePage.Show(this.ViewModel.Document, this.ParentWindow, name, out newname);
            }
            else
            {
                if (selectedStyle == null)
                {
                    break;
                }
                newname = selectedStyle.Name;
            }

            // Cancelling the name prompt leaves all presets unchanged.
            if (result != Result.Success)
            {
                break;
            }
            var styleFound = null as MeshParametersStyle;
            // The selection is read again on each pass. If a preset already has the typed name, it
            // becomes the target, so typing an existing name edits that preset instead of the
            // selected one.
            selectedStyle = this.ViewModel.SelectedStyle;
            var guidExisting = this.ViewModel.FindStyleGuidByName(newname);
            if (Guid.Empty != guidExisting)
            {
                styleFound = this.ViewModel.FindStyle(guidExisting);
            }
            if (styleFound != null)
            {
                selectedStyle = styleFound;
            }
            if (selectedStyle != null && newname == selectedStyle.Name)
            {
                // For an editable preset, Yes overwrites it with the parameters and detailed flag
                // the dialog was opened with, not with the preset's own values. No goes back to
                // the name prompt.
                if (!selectedStyle.IsReadOnly)
                {
                    string msg = string.Format(Localization.LocalizeString("The \"{0}\" preset already exists, do you want to replace it?", 1439), selectedStyle.Name);
                    string caption = Localization.LocalizeString("Edit preset", 1440);
                    var dialogResult = DialogResult.Yes;
                    if (bPromptForNameAndOverwrite)
                    {
                        dialogResult = MessageBox.Show(this.ParentWindow, msg, caption, MessageBoxButtons.YesNo, MessageBoxType.Information, MessageBoxDefaultButton.Default);
                    }
                    if (DialogResult.Yes == dialogResult)
                    {
                        selectedStyle.Parameters.CopyFrom(this.OriginalMeshingParams);
                        selectedStyle.Detailed = this.OriginalDetailedView;
                        this.ViewModel.EditStyle(selectedStyle);
                        this.ViewModel.SelectedStyle = selectedStyle;
                        break;
                    }
                    continue;
                }
                else
                {
                    // A read-only preset cannot be overwritten, so the user is told so and asked
                    // for another name.
                    string msg = Localization.LocalizeString("A default preset with the same name already exists.\nPlease choose a different name.", 1441);
                    string caption = Localization.LocalizeString("Edit preset", 1442);
                    MessageBox.Show(this.ParentWindow, msg, caption, MessageBoxButtons.OK, MessageBoxType.Information, MessageBoxDefaultButton.Default);
                    continue;
                }
            }

            // An empty name adds nothing and ends the loop.
            if ("" != newname)
            {
                // The new preset starts with a fresh Guid and the parameters the dialog was opened
                // with. If a style is selected here, its Parameters and Detailed replace those
                // values, so the new preset takes the selected preset's settings. The selected
                // style is one whose name differs from the typed one.
                var style = new MeshParametersStyle(Guid.NewGuid(), newname, this.OriginalMeshingParams, this.OriginalDetailedView);
                if (selectedStyle != null)
                {
                    style.Parameters = selectedStyle.Parameters;
                    style.Detailed = selectedStyle.Detailed;
                }
                this.ViewModel.AddStyle(style);
                this.ViewModel.SelectedStyle = style;
            }
            break;
        }
    }

    void DeleteStyle()
    {
        // No read-only check is made here. Read-only presets are kept from deletion only because
        // SelectedValueChanged disables both delete controls for them.
        if (this.ViewModel.SelectedStyle == null) return;
        this.ViewModel.DeleteStyle(this.ViewModel.SelectedStyle);
        // Clearing the selection triggers the disable path in SelectedValueChanged through the
        // binding.
        this.ViewModel.SelectedStyle = null;
    }

    void InitAddRemoveButtons(AddRemoveButton control)
    {
        control.AddEnabled = true;
        control.AddToolTip = Localization.LocalizeString("Save the current mesh settings", 1443);
        control.AddCommand = new Eto.Forms.Command((sender, e) => this.AddEditStyle(true));
        // Remove starts disabled until an editable preset is selected.
        control.RemoveEnabled = false;
        control.RemoveToolTip = Localization.LocalizeString("Delete meshing preset", 1444);
        control.RemoveCommand = new Eto.Forms.Command((sender, e) => this.DeleteStyle());
    }
}
