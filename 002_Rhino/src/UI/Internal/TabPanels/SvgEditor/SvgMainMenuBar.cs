/*
 * Builds the SVG editor's File, Edit, View, Tool and Help menus from the shared registered
 * commands, adding some entries only when the model's options allow them. Items tied to an editor
 * feature flag are recorded in VisibilityToggles during layout, and InitBindings then binds their
 * visibility to the options. Every registered command found by reflection gets an Enabled binding
 * to a predicate from EnabledFunctions. Each of these bindings re-runs whenever MenuBindingUpdate
 * is raised on the model. The Recent Files submenu is rebuilt on each model backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgMainMenuBar : MenuBar
  {
    /// <summary>
    /// Filled by InitLayout and read by InitBindings. Each item is shown only while the options
    /// contain its flag.
    /// </summary>
    private List<(SvgEditorFeatures flag, MenuItem item)> VisibilityToggles { get; } = new();
    private ButtonMenuItem RecentMenuItems { get; } = new() { Text = LocalizeString("Recent Files", 4298) };
    private SvgViewModel Model { get; }
    private SvgView ParentWindow { get; }
    internal SvgMainMenuBar(SvgView view)
    {
      Model = view.Model;
      ParentWindow = view;

      // Layout must run first, because InitBindings binds only the toggles that layout recorded.
      InitLayout(view);
      InitBindings();

      QuitItem = SvgCommands.RegisteredCommands.Quit;

      // Each backup can change the recent file list, so the submenu is rebuilt from scratch.
      view.Model.OnBackUp += (s, e) => ReloadRecentMenuItems(view.Model);
    }

    /// <summary>
    /// On macOS the command is mapped onto the platform's own menu command and is not added to the
    /// submenu.
    /// </summary>
    private void AddCommandToMenu(ButtonMenuItem subMenuItem, SvgView view, SvgCommands.SvgCommand command)
    {
      if (Platform.IsMac)
      {
        command.MapPlatformCommand(view);
        return;
      }

      subMenuItem.Items.Add(command);
    }
    /// <summary>
    /// Adds the command and records the created menu item so its visibility can be bound to the
    /// flag.
    /// </summary>
    private void AddVisToggle(MenuItemCollection collection, Command command, SvgEditorFeatures flag)
    {
      var item = collection.Add(command);
      VisibilityToggles.Add((flag, item));
    }
    private void InitLayout(SvgView view)
    {
      var fileMenu = Items.GetSubmenu(LocalizeString("File", 3275));
      if (Model.Options.IncludeNew)
      {
        fileMenu.Items.Add(SvgCommands.RegisteredCommands.New);
      }

      fileMenu.Items.Add(SvgCommands.RegisteredCommands.Open);
      fileMenu.Items.Add(SvgCommands.RegisteredCommands.Import);
      fileMenu.Items.Add(SvgCommands.RegisteredCommands.ImportExistingSvg);
      if (Model.Options.IncludeSave)
      {
        fileMenu.Items.Add(SvgCommands.RegisteredCommands.Save);
        fileMenu.Items.Add(SvgCommands.RegisteredCommands.SaveAs);
      }

      fileMenu.Items.Add(RecentMenuItems);
      // Fills the submenu once at startup. Later refreshes come from OnBackUp.
      ReloadRecentMenuItems(view.Model);

      var editMenu = Items.GetSubmenu(LocalizeString("Edit", 3276));
      editMenu.Items.AddRange(new List<MenuItem>
      {
          SvgCommands.RegisteredCommands.DeSelectAll,
          SvgCommands.RegisteredCommands.InvertSelection,
          new SeparatorMenuItem(),
          SvgCommands.RegisteredCommands.NudgeLeft,
          SvgCommands.RegisteredCommands.NudgeRight,
          SvgCommands.RegisteredCommands.NudgeUp,
          SvgCommands.RegisteredCommands.NudgeDown,
          new SeparatorMenuItem(),
          SvgCommands.RegisteredCommands.FlipStrokeAndFill
      });
      AddVisToggle(editMenu.Items, SvgCommands.RegisteredCommands.JoinCurves, SvgEditorFeatures.JoinCurves);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.Undo);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.Redo);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.CopySelected);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.CutSelected);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.Paste);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.DeleteSelected);
      AddCommandToMenu(editMenu, view, SvgCommands.RegisteredCommands.SelectAll);

      var transformsSeparator = new SeparatorMenuItem();
      editMenu.Items.Add(transformsSeparator);
      // The separator is tied to the Transforms flag as well, so it hides together with the three
      // transform items.
      VisibilityToggles.Add((SvgEditorFeatures.Transforms, transformsSeparator));
      AddVisToggle(editMenu.Items, SvgCommands.RegisteredCommands.RotateSelected, SvgEditorFeatures.Transforms);
      AddVisToggle(editMenu.Items, SvgCommands.RegisteredCommands.MirrorVerticalSelected, SvgEditorFeatures.Transforms);
      AddVisToggle(editMenu.Items, SvgCommands.RegisteredCommands.MirrorHorizontalSelected, SvgEditorFeatures.Transforms);

      var snappingStatus = Model.Options.SnappingStatus;
      // Each snapping flag adds its own item. For example, a status with HalfPixel and FullPixel
      // set adds those two items after a single separator and leaves out DisablePixelSnapping.
      if (snappingStatus != SvgSnappingStatus.None)
      {
        editMenu.Items.Add(new SeparatorMenuItem());
        if (snappingStatus.HasFlag(SvgSnappingStatus.NoSnap))   { editMenu.Items.Add(SvgCommands.RegisteredCommands.DisablePixelSnapping); }
        if (snappingStatus.HasFlag(SvgSnappingStatus.HalfPixel)){ editMenu.Items.Add(SvgCommands.RegisteredCommands.HalfPixelSnap); }
        if (snappingStatus.HasFlag(SvgSnappingStatus.FullPixel)){ editMenu.Items.Add(SvgCommands.RegisteredCommands.FullPixelSnap); }
      }

      editMenu.Items.AddRange(new List<MenuItem>
      {
          new SeparatorMenuItem(),
          SvgCommands.RegisteredCommands.SendBackward,
          SvgCommands.RegisteredCommands.BringForward
      });

      var viewMenu = Items.GetSubmenu(LocalizeString("View", 3277));
      viewMenu.Items.Add(SvgCommands.RegisteredCommands.TogglePropertiesPanel);
      viewMenu.Items.Add(SvgCommands.RegisteredCommands.ToggleStatusBar);
      // Light and dark mode switches appear only when all modes are included.
      if (Model.Options.IncludeModes == SvgModes.All)
      {
        viewMenu.Items.Add(new SeparatorMenuItem());
        viewMenu.Items.Add(SvgCommands.RegisteredCommands.EnableLightMode);
        viewMenu.Items.Add(SvgCommands.RegisteredCommands.EnableDarkMode);
      }

      var permittedSizes = Model.Options.PreviewSizes;
      // One preview item is added for each permitted size flag, after a separator.
      if (permittedSizes != SvgPreviewSizes.None)
      {
        var previewSizeSeparator = new SeparatorMenuItem();
        viewMenu.Items.Add(previewSizeSeparator);

        if (permittedSizes.HasFlag(SvgPreviewSizes.px16))         { viewMenu.Items.Add(SvgCommands.RegisteredCommands.LowestResolutionPreview); }
        if (permittedSizes.HasFlag(SvgPreviewSizes.px24))         { viewMenu.Items.Add(SvgCommands.RegisteredCommands.LowResolutionPreview); }
        if (permittedSizes.HasFlag(SvgPreviewSizes.px48))         { viewMenu.Items.Add(SvgCommands.RegisteredCommands.MediumResolutionPreview); }
        if (permittedSizes.HasFlag(SvgPreviewSizes.Svg))          { viewMenu.Items.Add(SvgCommands.RegisteredCommands.HighestResolutionPreview); }
      }

      var toolMenu = Items.GetSubmenu(LocalizeString("Tool", 3278));
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Select);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Line);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Rectangle);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Curve);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Circle);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Ellipse);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.Polyline);
      AddVisToggle(toolMenu.Items, SvgCommands.RegisteredCommands.Text, SvgEditorFeatures.TextElement);
      toolMenu.Items.Add(new SeparatorMenuItem());
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.GroupSelected);
      toolMenu.Items.Add(SvgCommands.RegisteredCommands.UnGroupSelected);
      if (view.Model.Options.IncludeTextElement()) { toolMenu.Items.Add(SvgCommands.RegisteredCommands.Text); }

      var helpMenu = Items.GetSubmenu(LocalizeString("Help", 3279));
      helpMenu.Items.Add(SvgCommands.RegisteredCommands.AskDiscourse);
    }

    /// <summary>
    /// Clears the submenu and adds one item for each recent path, built through the LoadRecent
    /// factory. An empty list leaves a single disabled placeholder entry.
    /// </summary>
    public void ReloadRecentMenuItems(SvgViewModel model)
    {
      var recentFiles = model.UserSpecificData.GetRecentFiles();

      RecentMenuItems.Items.Clear();
      foreach (var recentPath in recentFiles)
      {
        var item = SvgCommands.RegisteredCommands.LoadRecent.Invoke(recentPath);
        RecentMenuItems.Items.Add(new ButtonMenuItem(item));
      }

      if (recentFiles.Count == 0)
      {
        RecentMenuItems.Items.Add(new ButtonMenuItem
        {
          Text = " No Recent Files",
          Enabled = false,
        });
      }
    }

    private static bool WorkspaceIsFocused(SvgView view)
    {
      // False when the view is null, when no workspace child is found, or when it is not focused.
      return view?.FindChild<SvgWorkspace>()?.HasFocus == true;
    }

    private static bool LayersAreFocused(SvgView view)
    {
      return view?.FindChild<SvgLayerView>()?.HasFocus == true;
    }

    /// <summary>
    /// Undo counts as available when there is more than one undo record, or exactly one while the
    /// document tree is not empty. For example, UndoCount 1 with an empty tree gives false.
    /// </summary>
    private static bool UndoAvailable(SvgViewModel m)
    {
      if (m == null) { return false; }
      if (m.UndoCount == 0) { return false; }

      // If there is more than 1 Undo object, that means that the user
      // has made changes to the document since the last save and they are available to undo.
      if (m.UndoCount > 1) { return true; }
      if (m.UndoCount == 1 && !m.CurrentDocument.Tree.IsEmpty()) { return true; }

      return false;
    }

    /// <summary>
    /// Binds the recorded toggles' visibility, then the enabled state of every registered command.
    /// </summary>
    private void InitBindings()
    {
      foreach (var (flag, item) in VisibilityToggles)
      {
        item.BindDataContext(
          cm => cm.Visible,
          Binding.Property<SvgViewModel, SvgViewOptions>(m => m.Options)
            .Convert(o => o.Contains(flag))
        );
      }

      // Without any commands there are no enabled bindings to make.
      if (!TryGetCommands(out var available)) { return; }

      foreach (var c in available)
      {
        var shouldEnable = GetEnabledBinding(c, Model, ParentWindow);
        if (shouldEnable != null)
        {
          c.BindDataContext(
            c => c.Enabled,
            shouldEnable
          );
        }
      }
    }

    /// <summary>
    /// Picks a predicate from the command's Toggle. The combined ItemSelected | WorkspaceFocused
    /// value requires both checks, and any other value, Always included, gives a constant true. The
    /// returned binding reads the int MenuBindingUpdate, ignores its value and re-evaluates the
    /// predicate, so raising that property refreshes Enabled.
    /// </summary>
    public static IndirectBinding<bool> GetEnabledBinding(SvgCommands.SvgCommand command, SvgViewModel model, SvgView view)
    {
      Func<bool> binding = command.Toggle switch
      {
        SvgCommands.SvgCommand.EnabledSwitch.ItemSelected     => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.ItemSelected].Invoke(model, view),
        SvgCommands.SvgCommand.EnabledSwitch.GroupSelected    => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.GroupSelected].Invoke(model, view),
        SvgCommands.SvgCommand.EnabledSwitch.UndoAvailabe     => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.UndoAvailabe].Invoke(model, view),
        SvgCommands.SvgCommand.EnabledSwitch.RedoAvailabe     => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.RedoAvailabe].Invoke(model, view),
        SvgCommands.SvgCommand.EnabledSwitch.WorkspaceFocused => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.WorkspaceFocused].Invoke(model, view),
        SvgCommands.SvgCommand.EnabledSwitch.ItemSelected | SvgCommands.SvgCommand.EnabledSwitch.WorkspaceFocused => () => EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.WorkspaceFocused].Invoke(model, view) && EnabledFunctions[SvgCommands.SvgCommand.EnabledSwitch.ItemSelected].Invoke(model, view),
        _                                       => () => true,
      };
      return Binding.Property<SvgViewModel, int>(vm=>vm.MenuBindingUpdate).Convert(i=>binding());
    }

    /// <summary>
    /// Collects every non-public instance property of the registered command set that holds an
    /// SvgCommand. Each one gets the model as its DataContext so its bindings resolve. Returns
    /// false when none are found.
    /// </summary>
    private bool TryGetCommands(out List<SvgCommands.SvgCommand> found)
    {
      found = new();

      var onRc = SvgCommands.RegisteredCommands;
      var t = onRc.GetType();
      var pis = t.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

      foreach (var pi in pis)
      {
        if (pi.GetValue(onRc) is SvgCommands.SvgCommand c)
        {
          c.DataContext = Model;
          found.Add(c);
        }
      }

      return found is { Count: > 0 };
    }
    /// <summary>
    /// Each predicate tolerates a null model: a null selection count compares as not greater than
    /// zero. The item and group checks are also true while the layer view has focus.
    /// </summary>
    private static Dictionary<SvgCommands.SvgCommand.EnabledSwitch, Func<SvgViewModel, SvgView, bool>> EnabledFunctions { get; } = new()
    {
      { SvgCommands.SvgCommand.EnabledSwitch.ItemSelected     , (m, v) => m?.GetAllSelected()?.Count > 0 || LayersAreFocused(v) },
      { SvgCommands.SvgCommand.EnabledSwitch.GroupSelected    , (m, v) => m?.GetAllSelected()?.OfType<InteractiveSvgGroupElement>()?.Any() == true || LayersAreFocused(v) },
      { SvgCommands.SvgCommand.EnabledSwitch.UndoAvailabe     , (m, v) => UndoAvailable(m) },
      { SvgCommands.SvgCommand.EnabledSwitch.RedoAvailabe     , (m, v) => m?.HasRedoData() == true },
      { SvgCommands.SvgCommand.EnabledSwitch.WorkspaceFocused , (m, v) => WorkspaceIsFocused(v)}
    };
  }
}
