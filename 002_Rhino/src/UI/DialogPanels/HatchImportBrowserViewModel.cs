/*
 * Holds the state behind the hatch browser: the .pat files found in a user-chosen folder and the
 * valid patterns read from whichever file is selected. The constructor opens the folder picker
 * straight away. Cancelling, or choosing a folder with no .pat files, leaves the file list
 * unchanged. Setting SelectedRow to a new index that maps to a file rereads that file and rebuilds
 * the thumbnail list. A change notification is raised after each list is rebuilt.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Input;
using System.Collections;
using System.IO;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
    class HatchImportBrowserViewModel : ViewModel
    {
        int m_selected_row;
        public int SelectedRow
        {
            get
            {
                return m_selected_row;
            }
            set
            {
                // Reselecting the same row does nothing, so the file is not reread. An index of -1
                // (no selection) is ignored, and an index past the end gives null from
                // ElementAtOrDefault.
                if (SetProperty(value, ref m_selected_row))
                {
                    // User has selected a different row on the list
                    if (value >= 0)
                    {
                        var file = PatternFilesCollection.ElementAtOrDefault(value);
                        if(file != null)
                        {
                            ReadPatternsFromFile(file.FilePath);
                        }
                    }
                }
            }
        }

        private void ReadPatternsFromFile(string filename)
        {
            var array = HatchPattern.ReadFromFile(filename, true);

            // The same ArrayList instance is emptied and refilled, not replaced.
            PatThumbsArrayList.Clear();

            foreach (var pat in array)
            {
                var Thumb = new PatternThumb();
                Thumb.HatchPattern = pat;
                Thumb.Title = pat.Name;
                // A thumbnail and its preview bitmap are still built for an invalid pattern, but
                // it is not added.
                if (pat.IsValid)
                    PatThumbsArrayList.Add(Thumb);
            }

            RaisePropertyChanged(nameof(PatThumbsArrayList));
        }

        public FilterCollection<PatternFileInfo> PatternFilesCollection { get; set; } = new FilterCollection<PatternFileInfo>();

        public ArrayList PatThumbsArrayList { get; set; } = new ArrayList(0);


        public HatchImportBrowserViewModel()
        {
            BrowseForPatterns();
        }

        public void BrowseForPatterns()
        {
            var path = ShowFolderBrowser();
            if (string.IsNullOrEmpty(path))
                return;

            var Ico = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.DocPropsHatchesPng, new Eto.Drawing.Size(16, 16));

            // Only the chosen folder is searched, not its subfolders.
            var patfiles = Directory.GetFiles(path, "*.pat", SearchOption.TopDirectoryOnly);

            // This returns before Clear, so a folder without pattern files keeps the previously
            // listed files.
            if (!patfiles.Any())
                return;
                        
            PatternFilesCollection.Clear();

            foreach (var file in patfiles)
            { 
                var item = new PatternFileInfo { Name = Path.GetFileName(file), FilePath = file, Ico = Ico }; 
                PatternFilesCollection.Add(item);
            }

            RaisePropertyChanged(nameof(PatternFilesCollection));
        }

        private string ShowFolderBrowser()
        {
            var folderBrowserDlg = new SelectFolderDialog();

            folderBrowserDlg.Title = LOC.STR("Browse for pattern location");
            var filterRes = folderBrowserDlg.ShowDialog(RhinoEtoApp.MainWindowForOwner);
            // An empty string signals cancellation, which BrowseForPatterns treats as nothing to
            // load.
            if (filterRes != DialogResult.Ok)
                return string.Empty;

            return folderBrowserDlg.Directory;
                
        }
    }

}
