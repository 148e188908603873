/*
 * Holds a Xeto-loaded panel for editing a toolbar macro and the view model it binds to. The panel
 * reads its MacroEditorViewModel from DataContext. ChooseNewGhFile opens a file picker that starts
 * in the folder of the current Grasshopper script, or on the Desktop if that folder cannot be
 * used. It writes the picked file back into the view model. The view model keeps four string
 * properties that never return null. Each one raises a change notification only when an assignment
 * differs from the stored value.
 */
using Eto.ExtendedRichTextArea;
using Eto.Serialization.Xaml;
using Rhino.UI.Internal.TabPanels.IO;
using XEto;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

internal sealed class MacroEditor : Panel, IXEtoControl
{
  public void OnEdit() => this.Edit();

  public bool Left { get; set; }

  /// <summary>
  /// The as cast yields null when DataContext is not a MacroEditorViewModel.
  /// </summary>
  private MacroEditorViewModel Model => DataContext as MacroEditorViewModel;

  public MacroEditor()
  {
    // Any exception from registering hot reload or loading the markup goes to HandleXetoError, so
    // it does not escape the constructor.
    try
    {
      this.AddHotReload();
      this.LoadXeto();
    }
    catch (Exception ex)
    {
      this.HandleXetoError(ex);
    }
  }

  /// <summary>
  /// The (object, EventArgs) signature lets this method be attached as an event handler; it ignores
  /// both arguments.
  /// </summary>
  public void ChooseNewGhFile(object? _, EventArgs __)
  {
    Uri directory;
    try
    {
      // A relative or empty directory string makes new Uri throw, so an empty or relative script
      // path ends up in the catch below.
      directory = new Uri(Path.GetDirectoryName(Model.GrasshopperScriptPath) ?? string.Empty);
    }
    catch
    {
      var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
      directory = new Uri(desktopPath);
    }

    // Both filters share one display name, one for .gh and one for .ghx; index 0 selects the .gh
    // filter first.
    var dialog = new OpenFileDialog
    {
      Directory = directory,
      Filters = { new FileFilter("Grasshopper Script", "*.gh"), new FileFilter("Grasshopper Script", "*.ghx") },
      CurrentFilterIndex = 0,
      MultiSelect = false
    };
    // Cancelling or closing the picker leaves the current script path as it was.
    if (dialog.ShowDialog(this) != DialogResult.Ok) return;
    // Assigning through the setter raises PropertyChanged only when the chosen file differs from
    // the stored path.
    Model.GrasshopperScriptPath = dialog.FileName;
  }
}

internal sealed class MacroEditorViewModel : SimpleViewModel
{
  /// <summary>
  /// Each icon getter calls GetIcon on every read instead of caching the bitmap.
  /// </summary>
  public Bitmap MacroIcon => GetIcon("Macro.svg");

  public Bitmap PythonIcon => GetIcon("Python.svg");

  public Bitmap EditIcon => GetIcon("Edit.svg");

  public Bitmap GhIcon => GetIcon("Gh.svg");

  private string PrivateMacroText { get; set; } = string.Empty;

  /// <summary>
  /// PythonScript is never null, since its setter maps null to empty, so this is true exactly when
  /// the script has at least one character.
  /// </summary>
  public bool CanEditGhScript => !string.IsNullOrEmpty(PythonScript);

  public string MacroText
  {
    get => PrivateMacroText;
    set
    {
      // The ordinal comparison runs before null is mapped to empty. Assigning null while the
      // stored value is empty therefore still stores "" and raises PropertyChanged.
      if (string.Equals(PrivateMacroText, value))
        return;

      // Storing empty instead of null keeps every reader of MacroText free of null checks.
      PrivateMacroText = value ?? string.Empty;
      RaisePropertyChanged(nameof(MacroText));
    }
  }

  private string PrivateGrasshopperScriptPath { get; set; } = string.Empty;

  public string GrasshopperScriptPath
  {
    get => PrivateGrasshopperScriptPath;
    set
    {
      if (string.Equals(PrivateGrasshopperScriptPath, value))
        return;

      PrivateGrasshopperScriptPath = value ?? string.Empty;
      RaisePropertyChanged(nameof(GrasshopperScriptPath));
    }
  }

  private string PrivatePythonScript { get; set; } = string.Empty;

  public string PythonScript
  {
    get => PrivatePythonScript;
    set
    {
      if (string.Equals(PrivatePythonScript, value))
        return;

      PrivatePythonScript = value ?? string.Empty;
      RaisePropertyChanged(nameof(PythonScript));
    }
  }

  private string PrivateRuiPath { get; set; } = string.Empty;

  public string RuiPath
  {
    get => PrivateRuiPath;
    set
    {
      if (string.Equals(PrivateRuiPath, value))
        return;

      PrivateRuiPath = value ?? string.Empty;
      RaisePropertyChanged(nameof(RuiPath));
    }
  }

  public MacroEditorViewModel()
  {
  }

  /// <summary>
  /// Has an empty body; the file picking is done by the panel's method of the same name.
  /// </summary>
  public void ChooseNewGhFile()
  {
  }

  private Bitmap? GetIcon(string svgName)
  {
    return null;
  }
}
