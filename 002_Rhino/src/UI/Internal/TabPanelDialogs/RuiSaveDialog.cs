/*
 * A save-file dialog limited to .rui files that remembers the last chosen path in the application
 * settings. The constructor picks the starting file or folder from that stored path. Show runs the
 * modal dialog, adds the .rui extension if needed and stores the result. SaveFile then writes a
 * RuiFile to FileName, so it should follow a confirmed Show.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using System;
using System.IO;
using PersistentSettings = Rhino.PersistentSettings;

namespace Rhino.UI.Internal.TabPanelDialogs
{
    class RuiSaveDialog : SaveFileDialog
    {
        const string SAVE_KEY = "RuiSaveDialog";

        /// <summary>
        /// Hides base.FileName and keeps its own copy; the setter updates both so the native dialog
        /// preselects the file while SaveFile reads the normalized name.
        /// </summary>
        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                base.FileName = value;
            }
        }
        string fileName = string.Empty;

        public RuiSaveDialog()
        {
            this.Title = Localization.LocalizeString("Choose location to save RUI File", 4499);
            this.Filters.Add(new FileFilter( Localization.LocalizeString("RUI File", 4500), "*.rui"));
            this.CurrentFilterIndex = 0;
            // If the stored file still exists it is preselected; otherwise the dialog opens in its
            // folder if that exists, else on the desktop.
            if (PersistentSettings.RhinoAppSettings.TryGetString(SAVE_KEY, out string value))
            {
                if(!File.Exists(value))
                {
                    string parent = System.IO.Path.GetDirectoryName(value);
                    if (System.IO.Directory.Exists(parent))
                    {
                        this.Directory = new(parent);
                    }
                    else // revert to desktop.
                    {
                        this.Directory = new (Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
                    }
                }
                else
                {
                    this.FileName = value;
                }
            }
            else // revert to desktop.
            {
                this.Directory = new(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            }
        }

        public bool SaveFile(RuiFile file)
        {
            RuiFileSerializer serializer = new(file);
            // Uses FileName as it stands; without a confirmed Show this is the remembered path or
            // an empty string.
            return serializer.TrySerialize(this.FileName);
        }

        public bool Show(Control parent)
        {
            var ret = this.ShowDialog(parent) == DialogResult.Ok;
            // Only a confirmed dialog with a non-empty name updates FileName and the stored
            // setting; a cancel leaves both unchanged.
            if (ret && !string.IsNullOrEmpty(base.FileName))
            {
                this.FileName = EnsureExtensionIsRui(base.FileName);
                PersistentSettings.RhinoAppSettings.SetString(SAVE_KEY, this.FileName);
                PersistentSettings.RhinoAppSettings.HideSettingFromUserInterface(SAVE_KEY);
            }
            return ret;
        }

        /// <summary>
        /// Examples: "tabs" becomes "tabs.rui", "tabs." becomes "tabs.rui", and "Tabs.RUI" is
        /// returned unchanged because the check ignores case.
        /// </summary>
        private static string EnsureExtensionIsRui(string fileName)
        {
            if (fileName.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
                return fileName;
            if (fileName.EndsWith("."))
                return fileName + "rui";

            return fileName + ".rui";
        }
    }
}
