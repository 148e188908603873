using System;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using static Rhino.PersistentSettings;

namespace Rhino.UI.Internal.TabPanelDialogs
{
  class RuiOpenDialog : OpenFileDialog
  {

    private const string SAVE_KEY = "RuiOpenDialog";

    public RuiOpenDialog()
    {
      Title = Localization.LocalizeString("Choose an RUI File",4497);
      Filters.Add(new FileFilter(Localization.LocalizeString("RUI File",4498), new []{"*.rui"}));
      CurrentFilterIndex = 0;
      string path;
      if (RhinoAppSettings.TryGetString(SAVE_KEY, out path))
      {
        if (!File.Exists(path))
        {
          var filepath = Path.GetDirectoryName(path);
          if (System.IO.Directory.Exists(filepath))
          {
            Directory = new Uri(filepath);
          }
          else
          {
            Directory = new Uri(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
          }
        }
        else
        {
          FileName = path;
        }
      }
      else
      {
        Directory = new Uri(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
      }
    }

    public new bool Show(Control parent)
    {
      var result = ShowDialog(parent) == DialogResult.Ok;

      if (result)
      {
        RhinoAppSettings.SetString(SAVE_KEY, FileName);
        RhinoAppSettings.HideSettingFromUserInterface(SAVE_KEY);
      }

      return result;
    }
  }
}
