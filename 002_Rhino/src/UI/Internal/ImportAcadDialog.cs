/*
 * Collects DWG/DXF import settings from a named-parameter bag and lets the user edit them, then
 * writes the results back into the same bag. HookProc builds an ImportAcadViewModel from the
 * incoming args and picks a path from its UiType: a command-line option prompt (ScriptedMode) or a
 * modal dialog hosting ImportAcadDialog. The dialog's controls are bound through DataContext to
 * the view model's properties, so edits land on the view model itself. ScriptedMode edits local
 * copies and copies them onto the view model only when the prompt is not cancelled. Either way,
 * HookProc then writes a Success flag and every exchanged setting back into args, where the caller
 * reads them.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Panel shown inside the import CommandDialog. Its constructor is private, so HookProc is the
  /// only place that creates it.
  /// </summary>
  internal class ImportAcadDialog : Panel
  {
    /// <summary>
    /// Setting DataContext on the panel lets each child control's BindDataContext resolve against
    /// vm once the controls are placed in Content.
    /// </summary>
    private ImportAcadDialog(ImportAcadViewModel vm)
    {
      ViewModel = vm;
      DataContext = ViewModel;

      var checkImportUnreferencedLayers = new CheckBox { Text = Localization.LocalizeString("Import unreferenced layers", 3652) };
      checkImportUnreferencedLayers.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.ImportUnreferencedLayers);

      var checkImportUnreferencedBlocks = new CheckBox { Text = Localization.LocalizeString("Import unreferenced blocks", 3653) };
      checkImportUnreferencedBlocks.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.ImportUnreferencedBlocks);

      var checkImportUnreferencedLinetypes = new CheckBox { Text = Localization.LocalizeString("Import unreferenced linetypes", 3654) };
      checkImportUnreferencedLinetypes.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.ImportUnreferencedLinetypes);

      var checkConvertPolylineToSurfaces = new CheckBox { Text = Localization.LocalizeString("Convert wide polylines to surfaces", 3655) };
      checkConvertPolylineToSurfaces.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.ConvertWidePolylinesToSurfaces);

      var checkIgnoreThickness = new CheckBox { Text = Localization.LocalizeString("Ignore thickness", 3656) };
      checkIgnoreThickness.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.IgnoreThickness);

      var checkConvertRegions = new CheckBox { Text = Localization.LocalizeString("Convert regions to curves", 3657) };
      checkConvertRegions.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.ConvertRegionsToCurves);

      var checkExtrusions = new CheckBox { Text = Localization.LocalizeString("Use extrusions for curves with thickness when possible", 3658) };
      checkExtrusions.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.UseExtrusionsForCurvesWithThickness);

      // The order of these items fixes what the MeshPrecision integer means: 0 is Automatic, 1
      // double and 2 single. The meshPrecisions list in ScriptedMode uses the same order, so the
      // value means the same on both paths.
      var rbl = new RadioButtonList
      {
        Orientation = Orientation.Vertical,
        Spacing = new Size(0, 4),
        Items = {
          new ListItem { Text= Localization.LocalizeString("Automatic", 3659)},
          new ListItem { Text= Localization.LocalizeString("Double precision", 3660) },
          new ListItem { Text= Localization.LocalizeString("Single precision", 3661) },
        }
      };
      // SelectedIndex is bound straight to the int property, so the chosen radio position is
      // stored as MeshPrecision with no mapping.
      rbl.SelectedIndexBinding.BindDataContext((ImportAcadViewModel m) => m.MeshPrecision);

      // SelectedValue of the drop-down is bound to the UnitSystem property, so the selection is
      // stored as an enum value and not as a list position.
      var cbModelUnits = new UnitSystemDropDown();
      cbModelUnits.BindDataContext(c => c.SelectedValue, (ImportAcadViewModel m) => m.ModelUnits);


      // Created and bound even when HidePageUnits is true; it only reaches the layout when that
      // flag is false.
      var cbLayoutUnits = new UnitSystemDropDown();
      cbLayoutUnits.BindDataContext(c => c.SelectedValue, (ImportAcadViewModel m) => m.LayoutUnits);

      var checkLayerMaterials = new CheckBox { Text = Localization.LocalizeString("Set layer material to layer color", 3662) };
      checkLayerMaterials.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.SetLayerMaterialToLayerColor);

      var checkNestedLayers = new CheckBox { Text = Localization.LocalizeString("Nest layers", 3663) };
      checkNestedLayers.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.NestLayers);

      // These two flags are only handed back to the caller through args; nothing in this panel
      // acts on them.
      var checkSessionMode = new CheckBox { Text = Localization.LocalizeString("Use these settings for this session.", 3664) };
      checkSessionMode.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.DontShowDialogForSession);
      var checkDialogMode = new CheckBox { Text = Localization.LocalizeString("Always use these settings. Do not show this dialog again.", 3665) };
      checkDialogMode.CheckedBinding.BindDataContext((ImportAcadViewModel m) => m.DontShowDialog);

      // When ViewModel.HidePageUnits is true, the layout-units row is given as null, so only the
      // model-units row appears in the units group.
      Content = new RhinoDialogTableLayout(true)
      {
        Rows =
        {
          // Filename
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            // The file name is read once into a plain Label, not bound, so a later change to the
            // view model would not update it.
            Rows = {
              new Label { Text = Localization.LocalizeString("Filename", 3666), TextAlignment = TextAlignment.Left },
              new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog) {
                Rows = { new Label { Text = vm.FileName } }
              }
            }
          },

          // Import unreferenced group
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              checkImportUnreferencedLayers,
              checkImportUnreferencedBlocks,
              checkImportUnreferencedLinetypes,
            }
          },

          // Convert polylines to surfaces
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              checkConvertPolylineToSurfaces,
              checkIgnoreThickness,
              checkConvertRegions,
              checkExtrusions
            }
          },

          // Mesh precision
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              new Label { Text = Localization.LocalizeString("Mesh precision", 3667), TextAlignment = TextAlignment.Left },
              new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog) { Rows = { rbl } }
            }
          },

          // Units
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              new TableRow(new TableCell(new Label { Text = Localization.LocalizeString ("Model units", 3668)}), cbModelUnits, null),
              !ViewModel.HidePageUnits ? new TableRow(new TableCell(new Label { Text = Localization.LocalizeString ("Layout units", 3669)}), cbLayoutUnits, null): null,
            }
          },
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              checkLayerMaterials,
              checkNestedLayers,
            }
          },
          new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              checkSessionMode,
              checkDialogMode,
            }
          },
        }
      };
    }

    /// <summary>
    /// Same object as DataContext. The constructor reads HidePageUnits from it directly while
    /// building the layout.
    /// </summary>
    private ImportAcadViewModel ViewModel { get; }

    /// <summary>
    /// Handler that receives the import options as named parameters and returns the edited options
    /// by writing into the same args object.
    /// </summary>
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var vm = new ImportAcadViewModel(args);

      Result rc = Result.Success;
      // UiType 1 selects the command-line prompt. Any other value, including 0, shows the dialog.
      if (1 == vm.UiType)
        rc = vm.ScriptedMode();
      else
      {
        // The panel and dialog share vm, so when ShowModal returns, the bound controls have
        // already written their values to it.
        var panel = new ImportAcadDialog(vm);
        var dialog = new CommandDialog
        {
          Title = Localization.LocalizeString("DWG/DXF Import Options", 1315),
          ShowHelpButton = true,
          Content = panel,
          HelpURL = vm.HelpURL,
        };
        // Positions the dialog according to the panel's type.
        dialog.SetPositionType(panel.GetType());
        // ShowModal returns a Command Result, which feeds the Success flag below in the same way
        // as ScriptedMode's result.
        rc = dialog.ShowModal(RhinoEtoApp.MainWindow);
      }

      // Success is true only for Result.Success. All the keys after it are written whatever the
      // outcome. ReadXrefs has no control in the dialog, so on that path it goes back exactly as
      // it was read.
      args.Set("Success", rc == Result.Success);
      args.Set("ImportUnreferencedLayers", vm.ImportUnreferencedLayers);
      args.Set("ImportUnreferencedBlocks", vm.ImportUnreferencedBlocks);
      args.Set("ImportUnreferencedLinetypes", vm.ImportUnreferencedLinetypes);
      args.Set("ConvertWidePolylinesToSurfaces", vm.ConvertWidePolylinesToSurfaces);
      args.Set("ReadXrefs", vm.ReadXrefs);
      args.Set("IgnoreThickness", vm.IgnoreThickness);
      args.Set("ConvertRegionsToCurves", vm.ConvertRegionsToCurves);
      args.Set("UseExtrusionsForCurvesWithThickness", vm.UseExtrusionsForCurvesWithThickness);
      args.Set("MeshPrecision", vm.MeshPrecision);
      // Units go back as ints, the reverse of the (UnitSystem) casts in the view model
      // constructor.
      args.Set("ModelUnits", (int)vm.ModelUnits);
      args.Set("LayoutUnits", (int)vm.LayoutUnits);
      args.Set("SetLayerMaterialToLayerColor", vm.SetLayerMaterialToLayerColor);
      args.Set("NestLayers", vm.NestLayers);
      args.Set("DontShowDialogForSession", vm.DontShowDialogForSession);
      args.Set("DontShowDialog", vm.DontShowDialog);
    }
  }

  /// <summary>
  /// Holds one import session's settings, filled from the args when constructed and edited either
  /// by dialog bindings or by ScriptedMode.
  /// </summary>
  internal class ImportAcadViewModel : ViewModel
  {
    /// <summary>
    /// Set only in the constructor. It backs the read-only FileName shown in the dialog.
    /// </summary>
    readonly string m_name;
    public ImportAcadViewModel(NamedParametersEventArgs args)
    {
      // Each setting is read by its key. Because an out argument is always assigned by the called
      // method, the local initialisers in the blocks below do not decide the value of a missing
      // key.
      args.TryGetString("FileName", out m_name);

      { int ui = 0; args.TryGetInt("UiType", out ui); UiType = ui; }
      { bool val = false; args.TryGetBool("ImportUnreferencedLayers", out val); ImportUnreferencedLayers = val; }
      { bool val = false; args.TryGetBool("ImportUnreferencedBlocks", out val); ImportUnreferencedBlocks = val; }
      { bool val = false; args.TryGetBool("ReadXrefs", out val); ReadXrefs = val; }
      { bool val = false; args.TryGetBool("ImportUnreferencedLinetypes", out val); ImportUnreferencedLinetypes = val; }
      { bool val = false; args.TryGetBool("ConvertWidePolylinesToSurfaces", out val); ConvertWidePolylinesToSurfaces = val; }
      { bool val = false; args.TryGetBool("IgnoreThickness", out val); IgnoreThickness = val; }
      { bool val = false; args.TryGetBool("ConvertRegionsToCurves", out val); ConvertRegionsToCurves = val; }
      { bool val = false; args.TryGetBool("UseExtrusionsForCurvesWithThickness", out val); UseExtrusionsForCurvesWithThickness = val; }
      { int val = 0; args.TryGetInt("MeshPrecision", out val); MeshPrecision = val; }
      { int val = 0; args.TryGetInt("ModelUnits", out val); ModelUnits = (UnitSystem)val; }
      { int val = 0; args.TryGetInt("LayoutUnits", out val); LayoutUnits = (UnitSystem)val; }
      { bool val = false; args.TryGetBool("SetLayerMaterialToLayerColor", out val); SetLayerMaterialToLayerColor = val; }
      { bool val = false; args.TryGetBool("NestLayers", out val); NestLayers = val; }
      { bool val = false; args.TryGetBool("DontShowDialogForSession", out val); DontShowDialogForSession = val; }
      { bool val = false; args.TryGetBool("DontShowDialog", out val); DontShowDialog = val; }
      { bool val = false; args.TryGetBool("VerboseOutput", out val); VerboseOutput = val; }
      { bool val = true; args.TryGetBool("HidePageUnits", out val); HidePageUnits = val; }
    }

    /// <summary>
    /// Read-only. It is used only for the label in the dialog.
    /// </summary>
    public string FileName => m_name;

    /// <summary>
    /// Get-only, so it is fixed at construction. HookProc compares it with 1 to choose the prompt
    /// over the dialog.
    /// </summary>
    public int UiType { get; }

    /// <summary>
    /// Relative help page path handed to the CommandDialog's HelpURL.
    /// </summary>
    public string HelpURL => @"fileio/autocad_dwg_dxf_import_export.htm";

    public bool ImportUnreferencedLayers { get; set; }

    public bool ImportUnreferencedBlocks { get; set; }

    public bool ImportUnreferencedLinetypes { get; set; }

    public bool ReadXrefs { get; set; }

    public bool ConvertWidePolylinesToSurfaces { get; set; }

    public bool IgnoreThickness { get; set; }

    public bool ConvertRegionsToCurves { get; set; }

    public bool UseExtrusionsForCurvesWithThickness { get; set; }

    /// <summary>
    /// Index into the three-item precision lists: 0 automatic, 1 double, 2 single.
    /// </summary>
    public int MeshPrecision { get; set; }

    /// <summary>
    /// Cast from the int stored in args. ScriptedMode maps it to a position in the unit name list
    /// and back again.
    /// </summary>
    public UnitSystem ModelUnits { get; set; }

    public UnitSystem LayoutUnits { get; set; }

    public bool SetLayerMaterialToLayerColor { get; set; }

    public bool NestLayers { get; set; }

    public bool DontShowDialogForSession { get; set; }

    public bool DontShowDialog { get; set; }

    public bool VerboseOutput { get; set; }
    /// <summary>
    /// When true, both the layout-units row in the dialog and the LayoutUnits option in the prompt
    /// are left out.
    /// </summary>
    public bool HidePageUnits { get; set; }

    /// <summary>
    /// Runs a repeating command-line prompt over the settings. It returns Cancel without touching
    /// the properties if the user cancels. On any other ending result, it copies the edited locals
    /// back and returns Success.
    /// </summary>
    public Result ScriptedMode()
    {
      // names mirror NamedParametersEventArgs keys
      bool ImportUnreferencedLayers = this.ImportUnreferencedLayers,
           ImportUnreferencedBlocks = this.ImportUnreferencedBlocks,
           ImportUnreferencedLinetypes = this.ImportUnreferencedLinetypes,
           ConvertWidePolylinesToSurfaces = this.ConvertWidePolylinesToSurfaces,
           ReadXrefs = this.ReadXrefs,
           IgnoreThickness = this.IgnoreThickness,
           ConvertRegionsToCurves = this.ConvertRegionsToCurves,
           UseExtrusionsForCurvesWithThickness = this.UseExtrusionsForCurvesWithThickness,
           SetLayerMaterialToLayerColor = this.SetLayerMaterialToLayerColor,
           NestLayers = this.NestLayers;
      // Like the booleans above, a local copy, so edits stay off the view model until the commit
      // after the loop.
      int MeshPrecision = this.MeshPrecision;
      bool VerboseOutput = this.VerboseOutput;

      // Maps a position in the units list back to its UnitSystem. Model and layout options share
      // the one list, so one dictionary serves both.
      var modelIndices = new Dictionary<int, UnitSystem>();
      var units = new List<string>();
      int index = 0;
      // Both stay -1 when no entry in NamesComplete matches the current unit.
      int modelIndex = -1;
      int layoutIndex = -1;
      // For example, if ModelUnits equals the key of the third entry, modelIndex ends as 2, and
      // the ModelUnits option opens on units[2].
      foreach (var u_key in UnitSystemNamesDict.NamesComplete)
      {
        if (ModelUnits == u_key.Key)
          modelIndex = index;

        if (LayoutUnits == u_key.Key)
          layoutIndex = index;

        var name = u_key.Value;
        // The post-increment stores the entry under the current position before advancing, so the
        // keys of modelIndices always match the positions in units.
        modelIndices.Add(index++, u_key.Key);
        // Each unit name is turned into a command-option name, and its localized form is what the
        // prompt lists.
        units.Add(RhinoGet.StringToCommandOptionName(name, name).Local);
      }

      // Same order as the dialog's radio items, so a MeshPrecision index chosen here means the
      // same there.
      var meshPrecisions = new List<string>()
      {
        Localization.LocalizeString("Automatic", 3670),
        Localization.LocalizeString("DoublePrecision", 3671),
        Localization.LocalizeString("FloatPrecision", 3672)
      };

      // Passed to each OptionToggle as its off and on labels, in that order.
      var no = Localization.LocalizeCommandOptionValue("No", 3687);
      var yes = Localization.LocalizeCommandOptionValue("Yes", 3688);

      GetResult res = GetResult.Option;
      // The prompt repeats while Get returns an option, which is read before the next pass. Any
      // other result leaves the loop, and the check after the loop decides whether to commit.
      while (GetResult.Option == res)
      {
        // A fresh GetOption is built on each pass from the current locals, so every toggle and
        // list shows the value chosen on earlier passes.
        var go = new GetOption();
        // With this set, pressing Enter returns a result other than Option, which ends the loop
        // and commits.
        go.AcceptNothing(true);
        go.SetCommandPrompt(Localization.LocalizeString("Set DWG import options", 3673));

        var opt_ImportUnreferencedLayers = new OptionToggle(ImportUnreferencedLayers, no, yes);
        var idx_ImportUnreferencedLayers = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ReadUnreferencedLayers", 3674), ref opt_ImportUnreferencedLayers);

        var opt_ImportUnreferencedBlocks = new OptionToggle(ImportUnreferencedBlocks, no, yes);
        var idx_ImportUnreferencedBlocks = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ReadUnreferencedBlocks", 3675), ref opt_ImportUnreferencedBlocks);

        var opt_ImportUnreferencedLinetypes = new OptionToggle(ImportUnreferencedLinetypes, no, yes);
        var idx_ImportUnreferencedLinetypes = go.AddOptionToggle(Localization.LocalizeCommandOptionName("ReadUnreferencedLinetypes", 3676), ref opt_ImportUnreferencedLinetypes);

        var opt_ReadXrefs = new OptionToggle(ReadXrefs, no, yes);
        var idx_ReadXrefs = go.AddOptionToggle(Localization.LocalizeCommandOptionName("LinkedBlocks", 3879), ref opt_ReadXrefs);

        var opt_ConvertWidePolylinesToSurfaces = new OptionToggle(ConvertWidePolylinesToSurfaces, no, yes);
        var idx_ConvertWidePolylinesToSurfaces = go.AddOptionToggle(Localization.LocalizeCommandOptionName("WidePlinesAsSurfaces", 3677), ref opt_ConvertWidePolylinesToSurfaces);

        var opt_IgnoreThickness = new OptionToggle(IgnoreThickness, no, yes);
        var idx_IgnoreThickness = go.AddOptionToggle(Localization.LocalizeCommandOptionName("IgnoreThickness", 3678), ref opt_IgnoreThickness);

        var opt_ConvertRegionsToCurves = new OptionToggle(ConvertRegionsToCurves, no, yes);
        var idx_ConvertRegionsToCurves = go.AddOptionToggle(Localization.LocalizeCommandOptionName("RegionsAsCurves", 3679), ref opt_ConvertRegionsToCurves);

        var opt_UseExtrusionsForCurvesWithThickness = new OptionToggle(UseExtrusionsForCurvesWithThickness, no, yes);
        var idx_UseExtrusionsForCurvesWithThickness = go.AddOptionToggle(Localization.LocalizeCommandOptionName("MakeExtrusions", 3680), ref opt_UseExtrusionsForCurvesWithThickness);

        var opt_SetLayerMaterialToLayerColor = new OptionToggle(SetLayerMaterialToLayerColor, no, yes);
        var idx_opt_SetLayerMaterialToLayerColor = go.AddOptionToggle(Localization.LocalizeCommandOptionName("LayerMaterialsToColors", 3681), ref opt_SetLayerMaterialToLayerColor);

        var opt_NestLayers = new OptionToggle(NestLayers, no, yes);
        var idx_NestLayers = go.AddOptionToggle(Localization.LocalizeCommandOptionName("NestLayers", 3682), ref opt_NestLayers);

        // The locals preselect the lists: MeshPrecision as an index into meshPrecisions, and
        // modelIndex and layoutIndex as positions in units.
        var idx_MeshPrecision = go.AddOptionList(Localization.LocalizeCommandOptionName("MeshPrecision", 3683), meshPrecisions, MeshPrecision);
        var idx_ModelUnits = go.AddOptionList(Localization.LocalizeCommandOptionName("ModelUnits", 3684), units, modelIndex);
        // Keeps -1 when the layout option is not added.
        int idx_LayoutUnits = -1;
        if (!HidePageUnits)
        {
          idx_LayoutUnits = go.AddOptionList(Localization.LocalizeCommandOptionName("LayoutUnits", 3685), units, layoutIndex);
        }

        var opt_VerboseOutput = new OptionToggle(VerboseOutput, no, yes);
        var idx_opt_VerboseOutput = go.AddOptionToggle(Localization.LocalizeCommandOptionName("VerboseOutput", 3686), ref opt_VerboseOutput);

        // Any result other than Option, such as Nothing or Cancel, leaves the loop here.
        res = go.Get();
        if (GetResult.Option != res)
          break;

        // Compares the picked option with the index each Add call returned. For toggles,
        // CurrentValue already holds the flipped value, which is copied into the matching local.
        int opt_index = go.OptionIndex();
        if (opt_index == idx_ImportUnreferencedLayers)
          ImportUnreferencedLayers = opt_ImportUnreferencedLayers.CurrentValue;
        else if (opt_index == idx_ImportUnreferencedBlocks)
          ImportUnreferencedBlocks = opt_ImportUnreferencedBlocks.CurrentValue;
        else if (opt_index == idx_ImportUnreferencedLinetypes)
          ImportUnreferencedLinetypes = opt_ImportUnreferencedLinetypes.CurrentValue;
        else if (opt_index == idx_ConvertWidePolylinesToSurfaces)
          ConvertWidePolylinesToSurfaces = opt_ConvertWidePolylinesToSurfaces.CurrentValue;
        else if (opt_index == idx_IgnoreThickness)
          IgnoreThickness = opt_IgnoreThickness.CurrentValue;
        else if (opt_index == idx_ReadXrefs)
          ReadXrefs = opt_ReadXrefs.CurrentValue;
        else if (opt_index == idx_ConvertRegionsToCurves)
          ConvertRegionsToCurves = opt_ConvertRegionsToCurves.CurrentValue;
        else if (opt_index == idx_UseExtrusionsForCurvesWithThickness)
          UseExtrusionsForCurvesWithThickness = opt_UseExtrusionsForCurvesWithThickness.CurrentValue;
        else if (opt_index == idx_opt_SetLayerMaterialToLayerColor)
          SetLayerMaterialToLayerColor = opt_SetLayerMaterialToLayerColor.CurrentValue;
        else if (opt_index == idx_NestLayers)
          NestLayers = opt_NestLayers.CurrentValue;
        else if (opt_index == idx_MeshPrecision)
        {
          // For list options, the picked item's position is read from the chosen option, if there
          // is one.
          if (go.Option() != null)
            MeshPrecision = go.Option().CurrentListOptionIndex;
        }
        else if (opt_index == idx_ModelUnits)
        {
          // Only the position is kept here. It becomes a UnitSystem through modelIndices at
          // commit.
          if (go.Option() != null)
            modelIndex = go.Option().CurrentListOptionIndex;
        }
        else if (opt_index == idx_LayoutUnits)
        {
          if (go.Option() != null)
            layoutIndex = go.Option().CurrentListOptionIndex;
        }
        else if (opt_index == idx_opt_VerboseOutput)
          VerboseOutput = opt_VerboseOutput.CurrentValue;
      }

      // A cancel discards every edit made during the loop. Any other ending result falls through
      // to the commit.
      if (GetResult.Cancel == res)
        return Result.Cancel;

      // Copies the locals onto the properties, which HookProc then writes into args.
      this.ImportUnreferencedLayers = ImportUnreferencedLayers;
      this.ImportUnreferencedBlocks = ImportUnreferencedBlocks;
      this.ImportUnreferencedLinetypes = ImportUnreferencedLinetypes;
      this.ConvertWidePolylinesToSurfaces = ConvertWidePolylinesToSurfaces;
      this.ReadXrefs = ReadXrefs;
      this.IgnoreThickness = IgnoreThickness;
      this.ConvertRegionsToCurves = ConvertRegionsToCurves;
      this.UseExtrusionsForCurvesWithThickness = UseExtrusionsForCurvesWithThickness;
      this.SetLayerMaterialToLayerColor = SetLayerMaterialToLayerColor;
      this.NestLayers = NestLayers;
      this.MeshPrecision = MeshPrecision;
      this.VerboseOutput = VerboseOutput;

      // Turns list positions back into enum values. For example, position 2 gives the key of the
      // third NamesComplete entry. Layout uses the same dictionary because it used the same units
      // list.
      this.ModelUnits = modelIndices[modelIndex];
      this.LayoutUnits = modelIndices[layoutIndex];

      return Result.Success;
    }
  }
}
