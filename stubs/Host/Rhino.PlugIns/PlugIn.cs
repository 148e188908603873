// Stand-in for the CAD host's plug-in base.
namespace Rhino.PlugIns
{
  public class PlugIn
  {
    static readonly System.Collections.Generic.Dictionary<System.Guid, PlugIn> g_loaded = new System.Collections.Generic.Dictionary<System.Guid, PlugIn>();
    /// <summary>A loaded plug-in by id; the stand-in host loads none.</summary>
    public static PlugIn GetLoadedPlugIn(System.Guid id) => g_loaded.TryGetValue(id, out var p) ? p : null;
    /// <summary>The plug-in's persistent settings, kept in memory.</summary>
    public PersistentSettings Settings { get; } = new PersistentSettings();
    public PersistentSettings WindowPositionSettings { get; } = new PersistentSettings();
    // ---- installed plug-ins, kept in memory ----
    static readonly System.Collections.Generic.List<PlugInInfo> g_installed = new System.Collections.Generic.List<PlugInInfo>();
    /// <summary>Registers an installed plug-in (what the host's plug-in manager would know of).</summary>
    public static void AddInstalledPlugIn(PlugInInfo info) => g_installed.Add(info);
    public static bool AskOnLoadProtection { get; set; }
    /// <summary>The settings folder of a plug-in (or of the application when plugIn is null): under the data folder.</summary>
    public static string SettingsDirectoryHelper(bool localUser, PlugIn plugIn, System.Guid rhinoId)
      => System.IO.Path.Combine(Rhino.ApplicationSettings.FileSettings.GetDataFolder(localUser), "settings", (plugIn == null ? rhinoId : plugIn.GetType().GUID).ToString());
    public static System.Collections.Generic.Dictionary<System.Guid, string> GetInstalledPlugIns()
    {
      var d = new System.Collections.Generic.Dictionary<System.Guid, string>();
      foreach (var i in g_installed) d[i.Id] = i.Name;
      return d;
    }
    public static string[] GetInstalledPlugInNames() => GetInstalledPlugInNames(PlugInType.Any, true, true);
    public static string[] GetInstalledPlugInNames(PlugInType typeFilter, bool loaded, bool unloaded)
      => g_installed.FindAll(i => (i.PlugInType & typeFilter) != 0 && (i.IsLoaded ? loaded : unloaded)).ConvertAll(i => i.Name).ToArray();
    public static PlugInInfo GetPlugInInfo(System.Guid pluginId) => g_installed.Find(i => i.Id == pluginId);
    /// <summary>Id of the installed plug-in whose file has this name (name only, any folder).</summary>
    public static System.Guid IdFromFileName(string fileName) => g_installed.Find(i => string.Equals(System.IO.Path.GetFileName(i.FileName), fileName, System.StringComparison.OrdinalIgnoreCase))?.Id ?? System.Guid.Empty;
    public static string PathFromId(System.Guid pluginId) => GetPlugInInfo(pluginId)?.FileName;
    public static System.Guid IdFromName(string pluginName) => g_installed.Find(i => i.Name == pluginName)?.Id ?? System.Guid.Empty;
    public static string[] GetEnglishCommandNames(System.Guid pluginId) => GetPlugInInfo(pluginId)?.CommandNames ?? new string[0];
    public static bool PlugInExists(System.Guid id, out bool loaded, out bool loadProtected)
    {
      var info = GetPlugInInfo(id);
      loaded = info?.IsLoaded ?? false;
      loadProtected = info?.LoadProtected ?? false;
      return info != null;
    }
    public static bool GetLoadProtection(System.Guid pluginId, out bool loadSilently)
    {
      loadSilently = GetPlugInInfo(pluginId)?.LoadSilently ?? false;
      return GetPlugInInfo(pluginId)?.LoadProtected ?? false;
    }
    public static void SetLoadProtection(System.Guid pluginId, bool loadSilently)
    {
      var info = GetPlugInInfo(pluginId);
      if (info != null) info.LoadSilently = loadSilently;
    }
    public static bool LoadPlugIn(System.Guid pluginId) => LoadPlugIn(pluginId, true, false);
    public static bool LoadPlugIn(System.Guid pluginId, bool loadQuietly, bool forceLoad)
    {
      var info = GetPlugInInfo(pluginId);
      if (info == null || (info.PlugInLoadTime == PlugInLoadTime.Disabled && !forceLoad)) return false;
      return info.IsLoaded = true;
    }
    public static LoadPlugInResult LoadPlugIn(string path, out System.Guid plugInId)
    {
      var info = g_installed.Find(i => string.Equals(i.FileName, path, System.StringComparison.OrdinalIgnoreCase));
      plugInId = info?.Id ?? System.Guid.Empty;
      if (info == null) return LoadPlugInResult.ErrorUnknown;
      if (info.IsLoaded) return LoadPlugInResult.SuccessAlreadyLoaded;
      info.IsLoaded = true;
      return LoadPlugInResult.Success;
    }
    /// <summary>Path of the compatibility report written for a plug-in file; none is written here.</summary>
    public static string GetCompatibilityReport(string pluginPath) => null;
    /// <summary>The loaded plug-in with this id, or null (the headless host loads none).</summary>
    public static PlugIn Find(System.Guid plugInId) => null;
    public virtual System.Drawing.Bitmap Icon(System.Drawing.Size size) => null;
    public static PlugIn Find(System.Reflection.Assembly pluginAssembly) => null;
  }
}
