// Stand-in for the CAD host's file settings: the data folder is kept in memory and can be set.
namespace Rhino.ApplicationSettings
{
  public static class FileSettings
  {
    /// <summary>Where the host keeps its per-user data (UI/*.rui, *.rhw ...).</summary>
    public static string DataFolder { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "RhinoHostStandIn");
    public static string GetDataFolder(bool currentUser) => DataFolder;
    public static string GetSchemeFolder() => System.IO.Path.Combine(DataFolder, "Scheme");
    /// <summary>The full path of a file found as given, or null.</summary>
    public static string FindFile(string fileName) => System.IO.File.Exists(fileName) ? System.IO.Path.GetFullPath(fileName) : null;
    public static string LocalProfileDataFolder => DataFolder;
    public static string TemplateFolder { get; set; } = string.Empty;
    public static string DefaultTemplateFolderForLanguageID(int languageId) => System.IO.Path.Combine(DataFolder, "Templates", languageId.ToString());
    public static FileSettingsState GetCurrentState() => new FileSettingsState { TemplateFolder = TemplateFolder };
    public static FileSettingsState GetDefaultState() => new FileSettingsState { TemplateFolder = DefaultTemplateFolderForLanguageID(1033) };
    public static void UpdateFromState(FileSettingsState state) => TemplateFolder = state.TemplateFolder;
  }
}
