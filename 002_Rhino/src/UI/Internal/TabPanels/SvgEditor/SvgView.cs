using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using static Rhino.PersistentSettings;
using Rhino.Runtime;

using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Newtonsoft.Json;
using System.Linq;
using System.ComponentModel;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Modal editor dialog. The constructor is private, so instances come only from TryGetSvgDialog.
  /// </summary>
  internal class SvgView : CommandDialog
  {
    const string UserDataKey = "SvgEditor.UserData"; // Don't use PersistentSettingDictionary To make it with specified value type "SvgUserData"

    /// <summary>
    /// Explicitly initialize the svg dialog
    /// </summary>
    /// <returns>False if the dialog failed to load. Use <see cref="Show(Control, ISvgData, out string, SvgViewOptions)"/> to respect the </returns>
    internal static bool TryGetSvgDialog(Control parent, ISvgData svgData, out SvgView svgView, SvgViewOptions options)
    {
      svgView = null;

      // Canvas size follows the largest preview size in the options.
      float canvasSize = options.GetCanvasSize();
      var model = new SvgViewModel(options);

      var loadResult = model.TryLoadData(parent, svgData, canvasSize, options, out var doc);
      // A user cancel ends quietly. Only Failure shows an alert.
      if (loadResult == SvgLoadResult.UserCancelled)
        return false;

      if (loadResult == SvgLoadResult.Failure)
      {
        string svgFailedAlert = Localization.LocalizeString("Unable to load SVG", 3332);
        MessageBox.Show(parent, svgFailedAlert);
        return false;
      }

      // This object initializer runs after the constructor, so its 980x750 minimum replaces the
      // 900x730 set in SetSizing.
      svgView = new SvgView(model)
      {
        Resizable = true,
        MinimumSize = new Size(980, 750),

        AbortButton = null, // We don't want a cancel button
        DefaultButton = null // We don't want to require clicking on a button to make edits
      };

      // With both lists cleared, the dialog shows no OK/Cancel button row.
      svgView.NegativeButtons.Clear();
      svgView.PositiveButtons.Clear();

      // Any other load result still opens the editor, just without merging a document.
      if (loadResult == SvgLoadResult.Success)
        svgView.Model.MergeDocuments(doc);
      // Raised after the merge so bindings re-read Mode against the loaded content.
      svgView.Model.RaisePropertyChanged(nameof(SvgViewModel.Mode));

      return svgView != null;
    }

    /// <summary>
    /// Show a model-able dialog to allow the user to edit external SVG file
    /// <para>In order to better integrate with the rest of RhinoCommon, this takes ownership of the <see cref="Eto.Forms.Control"/> as a parent (presumably <see cref="CommandEto.GetDialogParent"/>)</para>
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="svgData">Existing SVG string or File path (Xml string works as well)</param>
    /// <param name="svgOut">The edited SVG</param>
    /// <returns></returns>
    public static bool Show(Control owner, ISvgData svgData, out string svgOut, SvgViewOptions options)
    {
      // svgOut stays empty whenever the dialog fails to load or closes without Success.
      svgOut = string.Empty;

      if (!TryGetSvgDialog(owner, svgData, out var view, options))
        return false;

      // Positioning waits for LoadComplete, when this.Bounds.Size holds the real dialog size.
      view.LoadComplete += (s, e) => view.TryForceDialogOnScreen(owner);

      if (view.ShowModal(owner) != Result.Success)
        return false;

      if (!view.Model.TryGetSvg(out svgOut, options.InvertSvgOnExport))
        return false;

      return true;
    }

    void TryForceDialogOnScreen(Control owner)
    {
      // Try revert to original position
      var screen = Screen.FromPoint(owner.Bounds.Center) ?? owner.ParentWindow.Screen ?? Screen.PrimaryScreen;

      if (screen == null)
        return; // No fix if we cant find the screen

      var working = screen.WorkingArea;
      var rect = RectangleF.FromCenter(owner.Bounds.Center, this.Bounds.Size);

      // If any edge leaves the working area, the dialog is centered on the screen instead.
      // Example: working area 0..1920, owner center x 1800 and width 980 give 1310..2290. That
      // crosses 1920, so it recenters at 960, which puts the left edge at 470.
      if (rect.Left < working.Left
          || rect.Right > working.Right
          || rect.Top < working.Top
          || rect.Bottom > working.Bottom)
        rect = RectangleF.FromCenter(screen.WorkingArea.Center, this.Bounds.Size);

      this.Location = rect.TopLeft.ToEtoPoint();
    }

    void SetCurrentFile(string file)
    {
      if (Model != null)
      {
        // Null is stored as empty string. The backup is dropped whenever the file changes.
        Model.CurrentFile = file ?? string.Empty;
        Model.RemoveBackup();
      }

      // Paths are shortened to 50 characters for the title. An empty or null path shows the
      // "Unsaved File" text.
      string filename = file?.Length > 0 ? SvgStringUtils.GetShorterPath(file, 50) : Localization.LocalizeString("Unsaved File", 5554);
      Title = string.Format(Localization.LocalizeString("SVG Editor - {0}", 5555), filename);
    }

    internal SvgViewModel Model => DataContext as SvgViewModel;

    // The following sections can be optimized by rendering either the Dashboard or Tabs depending on resolution
    public SvgDashboardPanel Dashboard { get; private set; }
    public SvgPropertiesTabs PropertiesPanel { get; private set; }

    public SvgWorkspace Workspace { get; private set; }
    public SvgStatusPanel Status { get; private set; }

    #region Initialization


    private SvgView(SvgViewModel model)
    {
      // SetProperties must run before the later steps, because it creates the DataContext that
      // Model, LoadUserData and the Mode assignment read.
      SetSizing();
      SetLocation();
      SetProperties(model.Options);

      LoadUserData();

      InitCommands();
      InitLayout(model.Options);
      InitBindings();

      Focus();

      EtoExtensions.UseRhinoStyle(this);

      // Set after UseRhinoStyle, so the dark or light choice in the options is the one that takes
      // effect.
      Model.Mode = model.Options.OpenInDarkMode ? SvgStyles.CurrentMode.DarkMode : SvgStyles.CurrentMode.LightMode;

      // Force repaint on style changed
      StyleChanged += (s, e) => Invalidate(true);

      HelpURL = "toolbarsandmenus/svg_editor.htm";
    }

    void LoadUserData()
    {
      try
      {
        if (Model == null)
          return;

        // A missing setting yields "{}", which deserializes to default user data. Any parse
        // failure is swallowed and leaves UserSpecificData unchanged.
        string json = RhinoAppSettings.GetString(UserDataKey, "{}");

        if (string.IsNullOrEmpty(json))
          return;

        var userData = JsonConvert.DeserializeObject<SvgUserData>(json);
        Model.UserSpecificData = userData;
      }
      catch { /* Dont error if we fail completely */ }
    }
    void SaveUserData()
    {
      try
      {
        if (Model == null)
          return;

        string json = JsonConvert.SerializeObject(Model.UserSpecificData);

        if (string.IsNullOrEmpty(json))
          return;

        RhinoAppSettings.SetString(UserDataKey, json);

        // As to not show in Options>AdvancedSettings
        RhinoAppSettings.HideSettingFromUserInterface(UserDataKey);
      }
      catch { /* Dont error if we fail completely */ }
    }
    #region Layout Implementation

    void SetSizing()
    {
      MinimumSize = new Size(900, 730);
    }
    void SetLocation()
    {
    }

    void SetProperties(SvgViewOptions options)
    {
      SetCurrentFile(null);
      AllowDrop = true;
      // Model is only a cast of DataContext, so it is null until this line runs.
      DataContext = new SvgViewModel(options);
      Model.OnElementChange += (o, s) => Invalidate(true);
    }
    void InitCommands()
    {
      // This is a static slot, so the most recently constructed view replaces any earlier
      // registration.
      SvgCommands.RegisteredCommands = new SvgCommands(this);
    }
    void InitLayout(SvgViewOptions options)
    {
      Menu = new SvgMainMenuBar(this);
      Dashboard = new SvgDashboardPanel(this);
      PropertiesPanel = new SvgPropertiesTabs(this, options);
      Workspace = new SvgWorkspace(this);
      Status = new SvgStatusPanel(this);

      // 2 px strip left of the splitter, painted with the frame background so it follows the
      // theme.
      var transparentDrawable = new Drawable
      {
        Width = 2,
        Height = -1, // Fullsize
      };
      transparentDrawable.Paint += (s, e) => e.Graphics.FillRectangle(SvgStyles.Instance.FrameBackground, e.ClipRectangle);

      // The splitter's minimums come to 930 px.
      var canvasSplitter = new Splitter()
      {
        Panel1 = Workspace,
        Panel2 = PropertiesPanel,
        Orientation = Orientation.Horizontal,
        Panel1MinimumSize = 660, // approximate
        Panel2MinimumSize = 270, // Based on the open pane
        FixedPanel = SplitterFixedPanel.Panel2, // Setting FixedPanel prevents relative resizing of the Workspace to fill up the rest of view
      };
      var horizontalPanel = new DynamicLayout();

      horizontalPanel.BeginHorizontal();
      horizontalPanel.Add(transparentDrawable, xscale: false, yscale: true);
      horizontalPanel.Add(canvasSplitter, xscale: true, yscale: true);
      horizontalPanel.EndHorizontal();

      var verticalPanel = new DynamicLayout();

      verticalPanel.BeginVertical();
      verticalPanel.Add(Dashboard, false, false);
      verticalPanel.Add(horizontalPanel, true, true);
      verticalPanel.Add(Status, true, false);
      verticalPanel.EndVertical();

      Content = verticalPanel;
    }
    void InitBindings()
    {
    }
    #endregion

    #endregion


    // Poor-mans theme switching (since they're different parameterized ColorRef)
    public event EventHandler ThemeModeSwitched;

    protected override void OnLoad(EventArgs e)
    {
      // Subscribed on load and removed on unload, so each load adds exactly one handler.
      ThemeSettings.ThemeChanged += Invalidate;
      base.OnLoad(e);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      ThemeSettings.ThemeChanged -= Invalidate;
      base.OnUnLoad(e);
    }

    void Invalidate(object sender, EventArgs e)
    {
      // The style cache is cleared first, so listeners and the repaint read the new theme colors.
      SvgStyles.Instance.ClearCache();

      // Notify listeners of theme change
      ThemeModeSwitched?.Invoke(this, EventArgs.Empty);
      Invalidate(true);
    }


    #region Document methods

    /// <summary>
    /// Open the extended options after loading the specified files
    /// <para>This removes undoredo by making a new svg from the imports</para>
    /// </summary>
    /// <param name="fileNames"></param>
    /// <returns></returns>
    internal bool OpenFile(IEnumerable<string> fileNames)
    {
      // The document is cleared before importing, and the import adds no undo record.
      if (!NewFile())
        return false; // Cancelled

      ImportFiles(fileNames, false);
      return true;
    }

    /// <summary>
    /// Asks the user to import an external svg as the base for editing
    /// <para>This removes undoredo by making a new svg</para>
    /// </summary>
    /// <returns></returns>
    internal bool OpenFile()
    {
      // The picker comes first, so cancelling it leaves the current document untouched.
      if (!TryGetImportFile(out var fileNames))
        return false; // Cancelled

      if (!NewFile())
        return false; // Cancelled

      ImportFiles(fileNames, false);
      return true;
    }

    /// <summary>
    /// Import an external document as an svg resource group -> allows the parent tree to collapse
    /// <para>This is an undoable transaction</para>
    /// </summary>
    /// <param name="path"></param>
    internal void ImportFile(string path)
    {
      ImportFiles(new[] { path });
    }

    internal void ImportFiles(IEnumerable<string> paths, bool includeUndoRedoRecord = true)
    {
      // The file name is only taken from an import that succeeded, when no file is current and
      // exactly one path was given.
      if (Model.ImportMultipleFiles(this, paths, includeUndoRedoRecord)
        && string.IsNullOrEmpty(Model.CurrentFile)
        && paths.Count() == 1)
        SetCurrentFile(paths?.FirstOrDefault());

      if (Menu is SvgMainMenuBar mb)
        mb.ReloadRecentMenuItems(Model); // Update 
      Invalidate(true);
    }
    internal bool TryGetImportFile(out IEnumerable<string> fileNames)
    {
      // The first filter combines every compatible extension. Per-format filters are appended
      // after it.
      OpenFileDialog open = new OpenFileDialog()
      {
        Filters =
        {
          new FileFilter(Localization.LocalizeString("All Supported", 3333)
          , SvgViewModel.CompatibleFormats.Select(f => "." + f).ToArray()),
        },
        CheckFileExists = true,
        CurrentFilterIndex = 0,
        MultiSelect = true
      };

      foreach (string format in SvgViewModel.CompatibleFormats)
        open.Filters.Add(new FileFilter(format, "." + format));

      fileNames = Array.Empty<string>();
      if (open.ShowDialog(this) != DialogResult.Ok)
        return false; // Cancelled

      fileNames = open.Filenames;
      // Also returns false when the dialog returns Ok with no file names.
      return fileNames.Count() > 0;
    }

    /// <summary>
    /// Same operation as <see cref="OpenFile()"/> except that we don't remove the undoredo
    /// </summary>
    /// <returns>True if successful</returns>
    internal bool ImportFile()
    {
      if (!TryGetImportFile(out var fileNames))
        return false; // Cancelled

      ImportFiles(fileNames);
      return true; // Don't cancel save
    }

    /// <summary>
    /// Basically the same process as <see cref="OpenFile"/> but a live dynamic url that is tied to the Rui explorer model
    /// <para>This is an undoable transaction</para>
    /// </summary>
    /// <returns></returns>
    internal bool ImportExistingSvg()
    {
      var existingIcons = new ExistingIconDialog();

      if (existingIcons.ShowModal(ParentWindow) != Result.Success)
        return false; // Cancelled

      if (!existingIcons.TryGetIconElement(out string path, out var image))
        return false;

      // Exactly one of path or image must be set. Both set, or neither, yields null and returns
      // false.
      ISvgData svgData = (path, image) switch
      {
        (not null, null) => new SvgStringData(path),
        (null, not null) => new SvgImageData(image),
        _ => null,
      };

      if (svgData == null)
        return false;

      var loadResult = Model.TryLoadData(this, svgData, Model.CanvasSize, Model.Options, out var doc);
      // The merge is wrapped in a document update so it is recorded as one undoable step.
      if (loadResult == SvgLoadResult.Success)
        Model.WrapDocumentUpdate(() => Model.MergeDocuments(doc));

      return loadResult == SvgLoadResult.Success;
    }

    /// <summary>
    /// Will save, prompting the save dialog on unsaved files
    /// </summary>
    /// <returns>False if the save fails</returns>
    internal bool SaveFile()
    {
      // Prompt the (unsaved) untitled file anyways (Dont use file.isnullorempty since the viewmodel will instantiate this)
      if (string.IsNullOrEmpty(Model.CurrentFile) || Model.CurrentFile == "(unsaved).svg")
      {
        if (!SaveFileAs())
          return false; // Cancelled, Dependency server not initialized, etc,.
      }
      else
      {
        Model.SaveCurrentDocument(this, Model.CurrentFile);
      }

      // Reached only after a save or a completed Save As.
      Model.RemoveBackup();
      return true;
    }

    /// <summary>
    /// Will Open the save File dialog to save this instance to an external file
    /// </summary>
    /// <returns>False if the dialog is cancelled</returns>
    internal bool SaveFileAs()
    {
      if (Model == null)
        return false; // Can't save if no Model/Dataset

      var dialog = new SaveFileDialog()
      {
        CheckFileExists = false,
        Title = Localization.LocalizeString("Save", 3334) + $" SVG",
      };

      if (!string.IsNullOrEmpty(Model?.CurrentFile))
        dialog.FileName = Model.CurrentFile;

      foreach (string format in SvgViewModel.CompatibleFormats)
        dialog.Filters.Add(new FileFilter(format, "." + format));
      dialog.CurrentFilterIndex = 0;
      // Replaces the earlier title, using the name of the first format filter.
      dialog.Title = Localization.LocalizeString("Save", 3348) + $" {dialog.CurrentFilter?.Name}";

      if (dialog.ShowDialog(this) != DialogResult.Ok)
        return false; // Cancelled

      // Set before saving, which also removes the backup for the previous file.
      SetCurrentFile(dialog.FileName);
      Model.SaveCurrentDocument(this, dialog.FileName);
      return true;
    }

    /// <summary>
    /// Clear the document and load a new SVG
    /// </summary>
    /// <returns></returns>
    internal bool NewFile()
    {
      // Same as deleting everything
      Model.SelectAll();
      // Clearing goes through select-all and delete. This always returns true, so callers never
      // see a cancel from it.
      Model.DeleteSelected();

      SetCurrentFile(string.Empty);

      Invalidate(true);
      return true;
    }
    #endregion


    #region Layout Features

    /// <summary>
    /// Toggles between hidden (0) and 24 px.
    /// </summary>
    internal void ToggleStatusBar() => Status.Height = Status.Height <= 0 ? 24 : 0;
    /// <summary>
    /// At or below its minimum width the panel expands to 220. Otherwise it drops back to the
    /// minimum.
    /// </summary>
    internal void TogglePropertiesPanel() => PropertiesPanel.Width = PropertiesPanel.Width <= PropertiesPanel.MinimumSize.Width ? 220 : PropertiesPanel.MinimumSize.Width;

    /// <summary>
    /// Sets the <see cref="SvgViewModel.Mode"/> to manual override the styles instead of following the Rhino style things
    /// </summary>
    internal void SetCustomMode()
    {
      Model.Mode = SvgStyles.CurrentMode.UserOverridenMode;
      Model.InvalidateProperties();
      Invalidate(true);
    }

    #endregion


    /// <summary>
    /// Set the zoom level of the dialog, clamped between 0.25 and 5
    /// </summary>
    /// <param name="v"></param>
    internal void ZoomTo(float v)
    {
      // Example: 10 becomes 5 and 0.1 becomes 0.25 before reaching AddZoom.
      if (v > 5)
        v = 5;

      if (v < 0.25f)
        v = 0.25f;

      Workspace.ZoomHandler.AddZoom(v);
    }

    /// <summary>
    /// Intercepts KeyDown, Default delegate to key events
    /// </summary>
    /// <param name="e"></param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      bool handled = true;

      // While the text panel has focus these keys are left unhandled, so they reach the text box.
      bool etoFocus = FindChild<SvgTextPanel>(null)?.HasFocus ?? false;
      handled &= !etoFocus;

      // KeyData carries modifiers, so only the bare keys match. Ctrl+A keeps its prior Handled
      // value.
      e.Handled = e.KeyData switch
      {
        Keys.A or Keys.K or Keys.O or Keys.Insert or Keys.End => handled,
        _ => e.Handled,
      };

      base.OnKeyDown(e);
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Runs before base, with the same CancelEventArgs.
      Model.SaveBackup(this, e);
      base.OnClosing(e);
    }

    protected override void OnClosed(EventArgs e)
    {
      // User data is written only on close. Changes made while open stay in memory until then.
      SaveUserData();
    
      SvgSwitcher.SetSvgEditor(Model.Options.Flags);

      base.OnClosed(e);
    }
  }
}
