/*
 * Represents one named window layout backed by a parsed WindowLayoutFile. A layout is created by
 * snapshotting the current dock bar arrangement to its file path, or loaded from an existing file.
 * Restore first checks whether the previously restored layout still matches the live UI and may
 * prompt to save it. It then hides every dock bar, replays each saved dock bar's tabs, placement
 * and selection, and records itself as the last restored layout. Renaming and saving rewrite the
 * file on disk and reread it, so _file keeps matching disk; Export merges that file with current
 * UI settings and RUI data into a .rhw file.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

using Eto.Forms;
using Rhino;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  class WindowLayout
  {
    /// <summary>
    /// Parsed layout content. It is null for a freshly created layout until WriteCurrentLayout
    /// reads its output back, and it is replaced after each successful save or rename.
    /// </summary>
    private WindowLayoutFile _file;

    internal static WindowLayout CallFromWindowLayoutsCreate(RhinoDoc doc, string name)
    {
      var layout = new WindowLayout(name);
      // Returns null when nothing could be written, so callers don't get a created layout that was
      // never saved.
      return layout.WriteCurrentLayout(doc) ? layout : null;
    }

    internal static WindowLayout CallFromWindowLayoutsLoad(Guid id, string resourceName, WindowLayoutFile file, bool readOnly)
    {
      // A null file yields no layout rather than one that Restore would skip.
      return file == null ? null : new WindowLayout(id, resourceName, file, readOnly);
    }

    private RuiText NameText { get; } = new RuiText();

    private WindowLayout(string name)
    {
      Id = Guid.NewGuid();
      NameText.Text = WindowLayouts.GetUniqueName(name);
    }

    private WindowLayout(Guid id, string resourceName, WindowLayoutFile file, bool readOnly)
    {
      Id = id;
      ResourceName = resourceName;
      IsReadOnly = readOnly;
      // CopyFrom brings over the stored localized name data; only Text is then replaced with the
      // WindowLayouts.GetUniqueName result for the stored name.
      NameText.CopyFrom(file.WindowLayoutNameText);
      NameText.Text = WindowLayouts.GetUniqueName(file.WindowLayoutNameText.Text);
      _file = file;
    }

    public bool IsReadOnly { get; }

    public string ResourceName { get; }

    /// <summary>
    /// True only if every dock bar in the file that isn't excluded on this OS, isn't a sidebar and
    /// has tabs matches the live bar in tab count, visibility and tab ids, and no visible dock bar
    /// outside the file is docked. SavePreviouslyRestored uses this to decide whether to prompt.
    /// </summary>
    private bool MatchesCurrentInterfaceLayout(RhinoDoc doc)
    {
      foreach (var pair in File.DockBars)
      {
        var entry = pair.Item2;
        if (!entry.ExcludeThisDockBarOnRuningOS)
        {
          TabPanelDockBar db = TabPanelDockBars.FromDockBarId(entry.Id);
          if (db != null && db.Collection != null && !db.Collection.IsSideBar && entry.TabCollection != null)
          {
            if (db.Collection.Count != entry.TabCollection.Items.Count)
            {
              return false;
            }
            var isVisible = db.Visible(doc);
            if (isVisible != entry.Placement.Visible)
            {
              // A visibility mismatch is tolerated only when the bar is visible now, hidden in the
              // file, and its collection is still torn off.
              if (!isVisible || !db.Collection.StillTornOff)
              {
                return false;
              }
            }
            foreach (var item in entry.TabCollection.Items)
            {
              if (item.IsToolBar)
              {
                // Hack for broken v8 toolbars
                var toolBarItem = db.Collection.ToolBarItemFromId(item.ToolBarFileId, item.ToolBarId);
                if (toolBarItem == null)
                {
                  return false;
                }

                // The MRU toolbar skips the sidebar link check; any other toolbar item must point
                // at the same sidebar id, sidebar file id and sidebar collection id as the saved
                // item.
                if (toolBarItem.Id != RuiDefaultRui.MRUId &&
                  (toolBarItem.SideBarId != item.SideBarId ||
                    toolBarItem.SideBarFileId != item.SideBarFileId ||
                    toolBarItem.SideBarCollectionId != item.SideBarCollectionId))
                {
                  return false;
                }
              }
              else if (!db.Collection.ContainsItemId(item.Id))
              {
                return false;
              }
            }
          }
        }
      }

      // Second pass over live dock bars that aren't in the file: hidden ones are ignored, and a
      // visible one whose collection isn't torn off counts as a change. The callback returns the
      // flag, so it returns false once a change is found.
      var unmodified = true;
      TabPanelDockBars.Enumerate((id, db) =>
      {
        if (File.DockBarsTryGetValue(db.Id, out WindowLayoutFileDockBar _))
        {
          return true;
        }

        if (!db.Visible(doc))
        {
          return true;
        }

        if (db.Collection != null && !db.Collection.StillTornOff)
        {
          unmodified = false;
        }

        return unmodified;
      });
      return unmodified;
    }

    protected bool SavePreviouslyRestored(RhinoDoc doc, Eto.Forms.Control parent, bool isScripting)
    {
      var tabPanelSettings = TabPanelSettings.LastRestoredWindowLayout;
      var result = DialogResult.No;
      // Scripted restores never compare or prompt, so any unsaved changes to the previous layout
      // are dropped.
      if (isScripting)
      {
        return true;
      }

      // With no previous layout, or one that still matches the UI, there is nothing to save.
      if (tabPanelSettings == null || tabPanelSettings.MatchesCurrentInterfaceLayout(doc))
        return true;

      result = ShouldSaveWindowLayoutMessageBox.Show(parent, tabPanelSettings, out string newName);
      // Only Cancel returns false and aborts the restore; every other answer lets it continue.
      switch (result)
      {
        // User requests a cancel, so will not apply the layout restore
        case DialogResult.Cancel:
          return false;
        // User does not want to make any changes
        case DialogResult.No:
          return true;

        default:
          //If there are changes and the last layout was read only or a new name was entered, save as a new layout instead of overwriting the other one.
          if (tabPanelSettings != null && (tabPanelSettings.IsReadOnly || !string.IsNullOrWhiteSpace(newName)))
          {
            // For example, with a read-only previous layout named "Default" and no new name, the
            // current UI is saved as a new layout named "Copy of Default" through the localized
            // format.
            var tempName = string.IsNullOrWhiteSpace(newName) ? string.Format(Localization.LocalizeString("Copy of {0}", this, 2565 /*"Copy of {0}"*/), tabPanelSettings.Name) : newName;
            WindowLayouts.Create(doc, tempName);
            break;
          }

          //Will save changes to the same layout if not read only.
          if (tabPanelSettings != null)
          {
            if (!string.IsNullOrEmpty(newName))
            {
              tabPanelSettings.Name = newName;
            }

            //Instead of calling WindowLayouts.Save() roll our own since it reads from the file AND writes the file twice, once when streaming to the 
            //memory stream and once to overwrite the file
            tabPanelSettings.WriteCurrentLayout(doc);

            // Rereading from disk replaces the _file that WriteCurrentLayout set from memory, but
            // only if the reread succeeds.
            var updatedLayout = WindowLayouts.ReadFromFile(tabPanelSettings.Id);
            if (updatedLayout != null)
            {
              tabPanelSettings._file = updatedLayout;
            }
          }
          break;
      }

      return true;
    }

    public void Restore(RhinoDoc doc, Eto.Forms.Control parent, bool isScripting)
    {
      if (_file == null || doc == null)
      {
        return;
      }

      using (new SloppyFpuCall())
      {
        if (!SavePreviouslyRestored(doc, parent, isScripting))
          return;

        // Read before the next line hides every dock bar, because afterwards the prompt would
        // always report hidden.
        var showCommandPrompt = TabPanelDockBars.IsVisible(doc, PanelIds.CommandPrompt);
        TabPanelDockBars.Enumerate((id, db) => TabPanelDockBars.Show(doc, db.Id, false));
        WindowLayoutFile.Push(doc, _file);
        foreach (var pair in _file.DockBars)
        {
          var guid = pair.Item1;
          WindowLayoutFileDockBar entry = pair.Item2;
          TabPanelDockBarPlacement placement = entry.Placement;
          if (placement != null)
          {
            TabPanelDockBar db = TabPanelDockBars.FromDockBarId(guid);
            // A saved bar that doesn't exist yet is created only when it is visible, managed and
            // has a tab collection; otherwise it is skipped.
            if (db == null && placement.Visible && !entry.Unmanaged && entry.TabCollection != null)
            {
              entry.CreateCollection(doc, false);
            }
            else if (db != null)
            {
              if (db.Collection != null)
              {
                // Removing the first item until the collection is empty, then adding from the
                // entry, leaves the live tabs the same as the file's.
                while (db.Collection.Count > 0)
                {
                  db.Collection.RemoveTabPanel(db.Collection.Items[0].Id, true);
                }
                entry.AddMissing(db.Collection, false);
              }

              // The placement is copied before floating or docking, so that Float and
              // SetDockLocation act on the restored state.
              db.Placement(doc).CopyFrom(placement);

              // For floating placements, call Float() before Show(); when showing in a dock bar we need to ensure it's docked first.
              if (placement.DockLocation == ControlBarDockLocation.Floating)
              {
                db.Float(doc, placement.FloatPoint);
                if (placement.Visible)
                  db.Show(doc, true);
              }
              else
              {
                db.SetDockLocation(doc, placement.DockLocation);
                if (placement.Visible)
                  db.Show(doc, true);
              }

              if (db.Collection != null && entry.TabCollection != null)
              {
                db.Collection.State(doc).SelectedItemId = entry.TabCollection.SelectedItemId;
                if (entry.Placement.Visible && !db.Collection.IsSideBar)
                {
                  // SideBar collections are reset when their tabs are removed/added.
                  // We need to restore sidebar collection state after restoring tabs.
                  var item = db.Collection.State(doc).SelectedItem as IToolBarTabPanelCollectionItem;
                  // Only a selected toolbar tab that has a sidebar item sets this bar as the
                  // sidebar owner and shows that sidebar.
                  if (item?.SideBarItem != null)
                  {
                    var sites = TabPanelDockSites.FromDocument(doc);
                    if (sites != null)
                    {
                      sites.SideBarOwnerDockBarId = db.Collection.DockBarId;
                    }
                    TabPanelCollections.SetSideBar(doc.RuntimeSerialNumber, item.SideBarItem);
                  }
                }
              }
            }
          }
        }
        // Collection lists and dock sites are restored only after every dock bar has been
        // replayed.
        TabPanelCollections.ReapplyLastCollectionList(_file);
        TabPanelDockSites.FromDocument(doc)?.Restore(_file);
        if (showCommandPrompt)
        {
          var commandPromptDockLocation = TabPanelDockBars.FromDockBarId(PanelIds.CommandPrompt)?.State(doc)?.Placement.DockLocation;
          // A null location counts as floating. The prompt is shown again only if it was visible
          // before the restore and is now docked.
          var commandPromptVisible = TabPanelDockBars.IsFloating(commandPromptDockLocation ?? ControlBarDockLocation.Floating);
          if (!commandPromptVisible)
          {
            TabPanelDockBars.Show(doc, PanelIds.CommandPrompt, true);
            TabPanelDockBars.RecalculateRhinoLayout(doc);
          }
        }

        // The next Restore compares against this layout and may offer to save changes to it.
        TabPanelSettings.LastRestoredWindowLayout = this;
      }
    }

    public Guid Id { get; }

    public string Name
    {
      get => NameText.Text;
      set
      {
        var oldName = NameText.Text;

        // The rename is ignored for read-only layouts, blank names, an ordinally identical name,
        // or a name another layout already uses.
        if (IsReadOnly || string.IsNullOrWhiteSpace(value) || string.Equals(oldName, value, StringComparison.Ordinal) || WindowLayouts.NameInUse(this, value))
        {
          return;
        }

        // Apply name changes to all localized variations of the name.
        NameText.Text = value;
        // On disk the root "name" attribute and every locale_ child of the <name> element get the
        // new value. If this fails the exception is only logged, and the in-memory name stays
        // changed.
        try
        {
          var path = WindowLayouts.CreateFilePath(Id, false);
          if (System.IO.File.Exists(path))
          {
            // Load the file xml to find the name nodes
            var xml = new XmlDocument();
            xml.Load(path);
            xml.DocumentElement.SetAttribute("name", NameText.Text);
            var nameElement = xml.DocumentElement.SelectSingleNode("name");
            if (nameElement != null)
            {
              foreach (XmlNode node in nameElement.ChildNodes)
              {
                if (node.Name?.StartsWith("locale_", StringComparison.OrdinalIgnoreCase) == true)
                {
                  node.InnerText = value;
                }
              }
            }

            // Save the xml containing the update name and refresh
            xml.Save(path);
            var newFile = WindowLayouts.ReadFromFile(Id);
            if (newFile != null)
            {
              _file = newFile;
            }
          }
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }
    }

    public WindowLayoutFile File => _file;

    /// <summary>
    /// Serializes into memory first, so the file is created or truncated only after
    /// WindowLayoutFile.Write succeeds. Read-only layouts return false without touching disk, and a
    /// failed reread still counts as saved.
    /// </summary>
    internal bool WriteCurrentLayout(RhinoDoc doc)
    {
      var saved = false;
      try
      {
        if (!IsReadOnly)
        {
          using (var mem = new MemoryStream())
          {
            if (WindowLayoutFile.Write(doc, mem, Name, null, false))
            {
              using (var file = new FileStream(WindowLayouts.CreateFilePath(Id, true), FileMode.Create, FileAccess.Write))
              {
                mem.WriteTo(file);
                file.Flush();
                // The stream sits at its end after Write, so it is rewound before the same bytes
                // are parsed to refresh _file.
                mem.Position = 0;
                var newLayout = WindowLayouts.ReadFromFile(mem, false);
                if (newLayout != null)
                {
                  _file = newLayout;
                }

                saved = true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return saved;
    }

    public bool Export()
    {
      var rwl = new FileFilter(Localization.LocalizeString("Rhino Window Layout", this, 2093 /*"Rhino Window Layout"*/), new string[] { ".rhw" });

      var dlg = new SaveFileDialog()
      {
        Title = Localization.LocalizeString("Export Window Layout", this, 3133 /*"Export Window Layout"*/),
        Filters =
        {
          rwl
        },
        CurrentFilter = rwl,
        FileName = Name
      };

      var saved = false;
      if (dlg.ShowDialog(RhinoEtoApp.MainWindow) == DialogResult.Ok)
      {
        var path = dlg.FileName;
        var isRwl = path.EndsWith(".rhw", StringComparison.OrdinalIgnoreCase);
        // A name without the extension gets it appended, so "MyLayout" becomes "MyLayout.rhw".
        if (!isRwl)
        {
          path += ".rhw";
        }

        try
        {
          var thisPath = WindowLayouts.CreateFilePath(Id, false);
          // Export needs the stored layout file; if it is absent, nothing is written and false is
          // returned.
          if (System.IO.File.Exists(thisPath))
          {
            var xml = new XmlDocument();
            xml.Load(thisPath);

            using (var memStrm = new MemoryStream())
            {
              using (var layoutUiWriter = XmlWriterExtension.Create(memStrm, Encoding.UTF8))
              {
                // The ui_settings element is written into its own document and imported, because
                // nodes from another XmlDocument must be imported before they can be appended.
                UiSettings.WriteUISettings(layoutUiWriter);
                layoutUiWriter.Flush();

                memStrm.Position = 0;

                var layoutUiDoc = new XmlDocument();
                layoutUiDoc.Load(memStrm);
                xml.DocumentElement.AppendChild(xml.ImportNode(layoutUiDoc.DocumentElement, true));
              }
            }

            using (var memStrm = new MemoryStream())
            {
              using (var ruiWriter = XmlWriterExtension.Create(memStrm, Encoding.UTF8))
              {
                // The current RUI data is written the same way and replaces any rui_file node the
                // stored layout already had.
                TabPanelDockBars.WriteRuiAndDiffFiles(ruiWriter, null, true);
                ruiWriter.Flush();

                memStrm.Position = 0;

                var doc = new XmlDocument();
                doc.Load(memStrm);

                // Always remove the rui_file node before adding a new node
                var oldRuiNode = xml.DocumentElement.SelectSingleNode("rui_file");
                if (oldRuiNode != null)
                  xml.DocumentElement.RemoveChild(oldRuiNode);

                xml.DocumentElement.AppendChild(xml.ImportNode(doc.DocumentElement, true));
              }
            }

            xml.Save(path);
            saved = true;
          }
        }
        catch (Exception ex)
        {
          // Any load, import or save error is logged and Export returns false.
          TabPanelUtilities.DumpException(ex);
        }
      }
      return saved;
    }
  }
}
