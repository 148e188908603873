/*
 * Remembers a folder for each file dialog type under the Options/DefaultFileDialogDirectories
 * child of the Rhino app settings. Entry maps a dialog type to its settings key, and both public
 * methods do nothing for types with no key. GetDefaultDirectory returns the stored folder only
 * while it still exists; otherwise it falls back to the Personal folder on Windows and to an empty
 * string elsewhere.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Eto;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms
{
  internal static class FileDialogDefaults
  {
    private static PersistentSettings Section
    {
        // The child sections are fetched again on each access, not cached.
        get { return PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("DefaultFileDialogDirectories"); }
    }

    /// <summary>
    /// Only the save-PDF type has a stored entry. Every other type returns null and is
    /// ignored by both methods below.
    /// </summary>
    private static string Entry(FileDialogType type)
    {
      if (type == FileDialogType.SavePdf)
        return "PrintFileDirectory";

      return null;
    }

    public static string GetDefaultDirectory(FileDialogType type)
    {
      string entry = Entry(type);
      if (string.IsNullOrEmpty(entry))
        return string.Empty;

      string dir = Section.GetString(entry, string.Empty);

      // A stored path whose folder has since been removed is skipped, so callers fall through to
      // the platform default.
      if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
        return dir;

      if (HostUtils.RunningOnWindows)
        return Environment.GetFolderPath(Environment.SpecialFolder.Personal);

      return string.Empty;
    }

    public static bool SetDefaultDirectory(FileDialogType type, string directory)
    {
      string entry = Entry(type);
      // Returns false and writes nothing for unmapped types, empty paths or folders that do not
      // exist.
      if (string.IsNullOrEmpty(entry) || string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
        return false;

      Section.SetString(entry, directory);
      return true;
    }
  }
}
