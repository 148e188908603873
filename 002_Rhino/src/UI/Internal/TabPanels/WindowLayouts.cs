using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// The saved window layouts: the read-only ones shipped as ".rhw" resources of this library
  /// (Defaults, the first is the Default) and the user's, one "{id}.rhw" file each in the
  /// "WindowLayouts" folder of the roaming profile (Items). Creates, imports, deletes and finds
  /// them, keeps names unique and raises ItemAdded / ItemDeleted with the layout as sender.
  /// </summary>
  internal static class WindowLayouts
  {
    const string Extension = ".rhw";

    public static event EventHandler ItemAdded;
    public static event EventHandler ItemDeleted;

    static ConcurrentDictionary<Guid, WindowLayout> _items;
    /// <summary>
    /// The user's layouts by id, read from the folder on first use.
    /// </summary>
    public static ConcurrentDictionary<Guid, WindowLayout> Items
    {
      get
      {
        if (_items == null)
        {
          // Set before loading: each loaded layout makes its name unique against those before it.
          var items = _items = new ConcurrentDictionary<Guid, WindowLayout>();
          var folder = Folder(false);
          if (Directory.Exists(folder))
          {
            foreach (var path in Directory.GetFiles(folder, "*" + Extension))
            {
              if (!Guid.TryParse(Path.GetFileNameWithoutExtension(path), out var id))
                continue;
              var layout = WindowLayout.CallFromWindowLayoutsLoad(id, null, ReadFromFile(id), false);
              if (layout != null)
                items[id] = layout;
            }
          }
        }
        return _items;
      }
    }

    static Dictionary<Guid, WindowLayout> _defaults;
    /// <summary>
    /// The read-only layouts shipped as resources, by an id made from the resource name.
    /// </summary>
    public static Dictionary<Guid, WindowLayout> Defaults
    {
      get
      {
        if (_defaults == null)
        {
          var defaults = _defaults = new Dictionary<Guid, WindowLayout>();
          var assembly = typeof(WindowLayouts).Assembly;
          foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(Extension, StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal))
          {
            using (var stream = assembly.GetManifestResourceStream(name))
            {
              var file = stream == null ? null : ReadFromFile(stream, true);
              var id = IdFromResourceName(name);
              var layout = WindowLayout.CallFromWindowLayoutsLoad(id, name, file, true);
              if (layout != null)
                defaults[id] = layout;
            }
          }
        }
        return _defaults;
      }
    }

    static Guid IdFromResourceName(string name)
    {
      using (var md5 = System.Security.Cryptography.MD5.Create())
        return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
    }

    /// <summary>
    /// The first shipped layout, or null when none ships.
    /// </summary>
    public static WindowLayout Default => Defaults.Values.FirstOrDefault();

    public static WindowLayout FromId(Guid id)
    {
      if (Items.TryGetValue(id, out var layout))
        return layout;
      return Defaults.TryGetValue(id, out layout) ? layout : null;
    }

    public static WindowLayout FromResourceId(string resourceName)
    {
      return Defaults.Values.FirstOrDefault(l => string.Equals(l.ResourceName, resourceName, StringComparison.Ordinal));
    }

    static string Folder(bool createIfNotExists)
    {
      var folder = Path.Combine(TabPanelUtilities.GetRoamingProfileFolder(true, createIfNotExists), "WindowLayouts");
      if (createIfNotExists && !Directory.Exists(folder))
        Directory.CreateDirectory(folder);
      return folder;
    }

    /// <summary>
    /// The file of a user layout; createFolder makes the folder when missing.
    /// </summary>
    public static string CreateFilePath(Guid id, bool createFolder) => Path.Combine(Folder(createFolder), id.ToString("D") + Extension);

    public static WindowLayoutFile ReadFromFile(Guid id)
    {
      var path = CreateFilePath(id, false);
      if (!File.Exists(path))
        return null;
      using (var stream = File.OpenRead(path))
        return ReadFromFile(stream, false);
    }

    public static WindowLayoutFile ReadFromFile(Stream stream, bool fromReadOnlySource) => WindowLayoutFile.FromStream(stream, fromReadOnlySource);

    /// <summary>
    /// True when another layout than except has the name (case ignored).
    /// </summary>
    public static bool NameInUse(WindowLayout except, string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        return false;
      return Items.Values.Concat(Defaults.Values).Any(l => l != except && string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The name, or "Window Layout" when blank, with " 01", " 02" ... added while it is taken.
    /// </summary>
    public static string GetUniqueName(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        name = Localization.LocalizeString("Window Layout", TabPanelUtilities.Assembly, 2094);
      var unique = name;
      var idx = 1;
      while (NameInUse(null, unique))
        unique = string.Format("{0} {1:d2}", name, idx++);
      return unique;
    }

    /// <summary>
    /// Saves the document's current layout as a new user layout.
    /// </summary>
    public static WindowLayout Create(RhinoDoc doc, string name = null)
    {
      var layout = WindowLayout.CallFromWindowLayoutsCreate(doc, name);
      if (layout == null)
        return null;
      Items[layout.Id] = layout;
      ItemAdded?.Invoke(layout, EventArgs.Empty);
      return layout;
    }

    /// <summary>
    /// Removes a user layout and its file; shipped layouts stay.
    /// </summary>
    public static bool Delete(Guid id)
    {
      if (!Items.TryRemove(id, out var layout))
        return false;
      try
      {
        var path = CreateFilePath(id, false);
        if (File.Exists(path))
          File.Delete(path);
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
      ItemDeleted?.Invoke(layout, EventArgs.Empty);
      return true;
    }

    /// <summary>
    /// Asks for a ".rhw" file and adds it as a new user layout.
    /// </summary>
    public static WindowLayout Import(Control parent, RhinoDoc doc)
    {
      var filter = new FileFilter(Localization.LocalizeString("Rhino Window Layout", TabPanelUtilities.Assembly, 2093), new[] { Extension });
      using (var dlg = new OpenFileDialog { Title = Localization.LocalizeString("Import Window Layout", TabPanelUtilities.Assembly, 2095), Filters = { filter }, CurrentFilter = filter, CheckFileExists = true })
      {
        if (dlg.ShowDialog(parent) != DialogResult.Ok)
          return null;
        return Import(dlg.FileName);
      }
    }

    static WindowLayout Import(string fileName)
    {
      try
      {
        WindowLayoutFile file;
        using (var stream = File.OpenRead(fileName))
          file = ReadFromFile(stream, false);
        if (file == null)
          return null;
        var id = Guid.NewGuid();
        File.Copy(fileName, CreateFilePath(id, true));
        var layout = WindowLayout.CallFromWindowLayoutsLoad(id, null, file, false);
        if (layout == null)
          return null;
        Items[id] = layout;
        ItemAdded?.Invoke(layout, EventArgs.Empty);
        return layout;
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return null;
      }
    }
  }
}
