/*
 * Keeps a registry of workspaces keyed by Guid, loaded on first use from per-workspace XML files
 * in a "workspaces" folder under the roaming profile, and raises ItemAdded and ItemDeleted as
 * entries come and go. The Items property fills the dictionary by scanning that folder for files
 * whose names parse as Guids and reading each one through ReadFromFile into a PlacementFile.
 * Create, Import and Delete keep the dictionary and the files on disk in step. Import copies the
 * chosen file into the folder under a new Guid and deletes that copy if the dictionary rejects it.
 * Name checks compare names case-insensitively against every registered workspace.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Application = Eto.Forms.Application;

namespace Rhino.UI.Internal.TabPanels
{
  internal static class Workspaces
  {
    // =======================================================================================================
    // workspace events
    //
    internal static event EventHandler ItemAdded;
    /// <summary>
    /// The workspace travels as the sender with empty event args, so subscribers read it from
    /// sender.
    /// </summary>
    private static void OnItemIadded( Workspace workspace ) => ItemAdded?.Invoke( workspace, EventArgs.Empty );

    internal static event EventHandler ItemDeleted;
    private static void OnItemDeleted( Workspace workspace ) => ItemDeleted?.Invoke( workspace, EventArgs.Empty );

    #region statics

    // locals
    private static ConcurrentDictionary<Guid, Workspace> _items;

    internal static Workspace FromId( Guid id )
    {
      // When IsEmpty reports true this returns null before Items is read, so such a lookup never
      // triggers the first folder scan.
      return id.IsEmpty( ) ? null : Items.TryGetValue( id, out var rc ) ? rc : null;
    }

    // Create new workspace
    internal static Workspace Create( )
    {
      // CallFromWorkspacesCreate writes the current layout to disk before returning, and gives
      // null when that write fails, so a failed write never reaches the dictionary.
      var workspace = Workspace.CallFromWorkspacesCreate( );
      if (workspace == null)
        return null;

      // TryAdd fails only when the Id is already present; ItemAdded is raised only for a
      // successful add.
      if ( Items.TryAdd( workspace.Id, workspace ) )
        OnItemIadded( workspace );
      else
        workspace = null;

      return workspace;
    }

    // Delete workspace
    internal static bool Delete( Guid id )
    {
      Workspace workspace = null;
      // workspace is set only by a successful TryRemove, so when rc is false it stays null and no
      // event is raised.
      var rc = !id.IsEmpty() && Items.ContainsKey(id) && Items.TryRemove(id, out workspace);
      if (rc)
      {
        try
        {
          // The file is deleted after the entry has left the dictionary; an IO failure is logged
          // and swallowed, so the method still returns true and raises ItemDeleted.
          var filename = CreateFilePath( id, false );
          if (File.Exists(filename))
          {
            File.Delete(filename);
          }
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }

        OnItemDeleted(workspace);
      }

      return rc;
    }

    /// <summary>
    /// Appends a two-digit counter to the base name until no registered workspace uses it: if
    /// "Workspace" is taken, "Workspace 01" is tried, then "Workspace 02". Passing null to
    /// NameInUse means every entry counts, including the caller's own workspace.
    /// </summary>
    public static string GetUniqueName(string name)
    {
      // Give the workspace a unique name
      if (string.IsNullOrWhiteSpace(name))
        name = LOC.STR("Workspace", typeof(Workspace).Assembly);
      var basename = name;
      var i = 1;
      while (NameInUse(null, name))
      {
        name = string.Format("{0} {1:d2}", basename, i++);
      }

      return name;
    }

    /// <summary>
    /// Same loop as above, but the given workspace is left out of the check, so asking for its
    /// current name returns that name unchanged.
    /// </summary>
    public static string GetUniqueName(Workspace workspace, string name)
    {
      // Give the workspace a unique name
      if (string.IsNullOrWhiteSpace(name))
        name = LOC.STR("Workspace", typeof(Workspace).Assembly);
      var basename = name;
      var i = 1;
      while (NameInUse(workspace, name))
      {
        name = string.Format("{0} {1:d2}", basename, i++);
      }

      return name;
    }

    /// <summary>
    /// Compares the workspace's current Name with every other entry, ignoring case; null is
    /// reported as not in use.
    /// </summary>
    public static bool NameInUse(Workspace workspace)
    {
      if (workspace == null)
        return false;

      foreach (var kv in Items)
      {
        if (!ReferenceEquals(kv.Value, workspace) && string.Equals(kv.Value.Name, workspace.Name, StringComparison.OrdinalIgnoreCase))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Blank names are never reported as in use, and reference equality skips the workspace itself,
    /// so renaming to a different casing of its own name is not a clash.
    /// </summary>
    public static bool NameInUse(Workspace workspace, string name)
    {
      if (string.IsNullOrWhiteSpace(name))
        return false;

      foreach (var kv in Items)
      {
        if (!ReferenceEquals(kv.Value, workspace) && name.Equals(kv.Value.Name, StringComparison.OrdinalIgnoreCase))
          return true;
      }

      return false;
    }

    internal static string DirectoryName( bool createIfNotExist)
    {
      // createIfNotExist is passed to the profile folder lookup and also decides whether the
      // "workspaces" subfolder is created.
      var rc = Path.Combine( TabPanelUtilities.GetRoamingProfileFolder( false, createIfNotExist ), "workspaces" );
      if( createIfNotExist )
        TabPanelUtilities.CreateDirectoryIfNotExists( rc );
      return rc;
    }

    internal static string CreateFilePath(Guid fileId, bool createDiretoryIfNotExist)
    {
      // The file name is the lower-case Guid plus ".xml"; RefreshItemsList parses that name back
      // into the workspace Id.
      return Path.Combine( DirectoryName(createDiretoryIfNotExist), fileId.ToString().ToLower() + ".xml");
    }

    // Import workspace file.
    public static Workspace Import(  )
    {
      var thisAssembly = typeof(Workspaces).Assembly;
      var filter = new FileFilter( LOC.STR("Rhino workspace", thisAssembly), "rhw" );
      var openDialog = new OpenFileDialog
      {
        Title = LOC.STR("Import Workspace", thisAssembly),
        Filters = { filter },
        CurrentFilter = filter
      };

      // A cancelled dialog returns null before anything on disk is touched.
      if( openDialog.ShowDialog( RhinoEtoApp.MainWindow ) != DialogResult.Ok )
        return null;

      Workspace workspace = null;
      try
      {
        if (File.Exists(openDialog.FileName))
        {
          // File.Exists was checked just above, so OpenOrCreate here opens the existing file,
          // read-only and shared for reading.
          using var reader = new FileStream(openDialog.FileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
          var placementFile = ReadFromFile( reader );
          if( placementFile != null )
          {
            // The workspace is added to the bottom of the list.
            var importedWorkspace = Workspace.CallFromWorkspacesLoad( Guid.NewGuid(), placementFile );
            if (importedWorkspace != null)
            {
              // create the file in the current configuration
              var filename = CreateFilePath( importedWorkspace.Id, true );
              // The raw file is copied rather than re-serialized, so the stored copy holds exactly
              // what was parsed; File.Copy throws if the target exists, which the catch below
              // logs.
              File.Copy( openDialog.FileName, filename );

              // The Name setter also rewrites the name attribute in the copied file and reloads
              // it, but does nothing when the name is unchanged.
              importedWorkspace.Name = GetUniqueName(importedWorkspace.Name);
              // workspace is assigned only on a successful add; otherwise the copy is deleted and
              // null is returned.
              if ( Items.TryAdd( importedWorkspace.Id, importedWorkspace ) )
                OnItemIadded( workspace = importedWorkspace );
              else
                File.Delete( filename );
            }
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return workspace;
    }

    #endregion

    internal static ConcurrentDictionary<Guid, Workspace> Items
    {
      get
      {
        // _items stays null until first read; the scan then happens once, unless RefreshItemsList
        // is called again.
        if( _items == null )
          RefreshItemsList( );
        return _items;
      }
    }

    internal static void RefreshItemsList( )
    {
      // The dictionary is assigned before any file is read because the Workspace constructor calls
      // GetUniqueName, which reads Items; assigning it afterwards would send that read back into
      // this method. Earlier entries are dropped without ItemDeleted events.
      _items = new ConcurrentDictionary<Guid, Workspace>();
      var dirname = DirectoryName(false);
      if (!Directory.Exists(dirname))
        return;

      foreach (var filename in Directory.GetFiles( dirname, "*.xml" ))
      {
        // Files whose names are not Guids are skipped without notice.
        if ( Guid.TryParse( Path.GetFileNameWithoutExtension( filename ), out var guid ) )
        {
          using var reader = new FileStream( filename, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read );
          var placementFile = ReadFromFile( reader );
          if( placementFile != null )
          {
            // The workspace is added to the bottom of the list.
            var importedWorkspace = Workspace.CallFromWorkspacesLoad( guid, placementFile );
            if ( importedWorkspace != null && Items.TryAdd(guid, importedWorkspace) )
              OnItemIadded( importedWorkspace );
          }
        }
      }
    }

    #region file helper methods

    internal static PlacementFile ReadFromFile( Guid guid )
    {
      var filename = CreateFilePath( guid, false );
      // A missing file yields null rather than an exception.
      if ( string.IsNullOrWhiteSpace( filename ) || !File.Exists( filename ) )
        return null;

      using var stream = new FileStream( filename, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read );
      return ReadFromFile( stream );
    }

    internal static PlacementFile ReadFromFile( Stream stream )
    {
      // Rewinding lets a stream that was just written, as in WriteCurrentLayout, be read back from
      // the start; the stream must therefore be seekable.
      stream.Position = 0;
      using var reader = XmlReader.Create( stream );
      return PlacementFile.Read( reader );
    }

    #endregion
  }
}
