// Stand-in for the CAD host's display modes (a fixed list of Wireframe, Shaded and Rendered).
namespace Rhino.Display
{
  public class DisplayModeDescription
  {
    static readonly System.Collections.Generic.List<DisplayModeDescription> g_modes = new System.Collections.Generic.List<DisplayModeDescription>
    {
      new DisplayModeDescription(WireframeId, "Wireframe"),
      new DisplayModeDescription(ShadedId, "Shaded"),
      new DisplayModeDescription(RenderedId, "Rendered"),
    };
    DisplayModeDescription(System.Guid id, string englishName) { Id = id; EnglishName = englishName; DisplayAttributes.LocalName = englishName; DefaultDisplayAttributes = DisplayAttributes.Duplicate(); }
    public static System.Guid WireframeId => new System.Guid("6a1b2c3d-0000-4000-8000-000000000001");
    public static System.Guid ShadedId => new System.Guid("6a1b2c3d-0000-4000-8000-000000000002");
    public static System.Guid RenderedId => new System.Guid("6a1b2c3d-0000-4000-8000-000000000003");
    /// <summary>The fixed modes are the built-in ones.</summary>
    public bool IsBuiltIn => Id == WireframeId || Id == ShadedId || Id == RenderedId;
    public bool SupportsShading => Id != WireframeId;
    public bool IsTechnical { get; set; }
    /// <summary>A handle: the mode's position in the list, from 1.</summary>
    public System.IntPtr ConstPointer() => new System.IntPtr(g_modes.IndexOf(this) + 1);
    public static DisplayModeDescription FromPointer(System.IntPtr pointer) => (int)pointer > 0 && (int)pointer <= g_modes.Count ? g_modes[(int)pointer - 1] : null;
    public bool WireframePipelineRequired { get; set; }
    public static System.Guid AddDisplayMode(string name)
    {
      var mode = new DisplayModeDescription(System.Guid.NewGuid(), name);
      g_modes.Add(mode);
      return mode.Id;
    }
    public static System.Guid CopyDisplayMode(System.Guid id, string name)
    {
      var source = GetDisplayMode(id);
      if (source == null)
        return System.Guid.Empty;
      var mode = new DisplayModeDescription(System.Guid.NewGuid(), name) { DisplayAttributes = source.DisplayAttributes.Duplicate() };
      mode.DisplayAttributes.LocalName = name;
      mode.DefaultDisplayAttributes = mode.DisplayAttributes.Duplicate();
      g_modes.Add(mode);
      return mode.Id;
    }
    public static bool DeleteDisplayMode(System.Guid id)
    {
      var mode = GetDisplayMode(id);
      return mode != null && !mode.IsBuiltIn && g_modes.Remove(mode);
    }
    /// <summary>The stand-in's file holds the mode name only ("Name=..." under [DisplayMode]).</summary>
    public static bool ExportToFile(DisplayModeDescription displayMode, string filename)
    {
      if (displayMode == null)
        return false;
      System.IO.File.WriteAllText(filename, "[DisplayMode]\nName=" + displayMode.EnglishName + "\n");
      return true;
    }
    public static System.Guid ImportFromFile(string filename)
    {
      foreach (var line in System.IO.File.ReadAllLines(filename))
      {
        if (line.StartsWith("Name="))
          return AddDisplayMode(line.Substring(5));
      }
      return System.Guid.Empty;
    }
    /// <summary>The stored default settings of the mode.</summary>
    public DisplayPipelineAttributes DefaultDisplayAttributes { get; private set; }
    /// <summary>The mode keeps its settings in memory, so there is nothing more to store.</summary>
    public static bool UpdateDisplayMode(DisplayModeDescription displayMode) => displayMode != null;
    public static bool UpdateDisplayMode(DisplayModeDescription displayMode, bool redraw) => displayMode != null;
    public System.Guid Id { get; }
    public string EnglishName { get; set; }
    /// <summary>
    /// The host gives the localized name; here it repeats EnglishName.
    /// </summary>
    public string LocalName => EnglishName;
    public static DisplayModeDescription[] GetDisplayModes() => g_modes.ToArray();
    public static DisplayModeDescription GetDisplayMode(System.Guid id) => g_modes.Find(m => m.Id == id);
    public static DisplayModeDescription FindByName(string englishName) => g_modes.Find(m => string.Equals(m.EnglishName, englishName, System.StringComparison.OrdinalIgnoreCase));
    public bool AllowObjectAssignment { get; set; } = true;
    public DisplayPipelineAttributes DisplayAttributes { get; set; } = new DisplayPipelineAttributes();
  }
}
