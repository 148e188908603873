using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml;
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
  /// <summary>
  /// A named panel layout backed by an XML file in the workspaces folder, named after the workspace
  /// Id.
  /// </summary>
  internal class Workspace
  {
    private string _name;
    private PlacementFile _file;

    internal static Workspace CallFromWorkspacesCreate()
    {
      var rc = new Workspace( );
      // Returns null when the current layout could not be written, so a failed workspace is never
      // handed back.
      return rc.WriteCurrentLayout( ) ? rc : null;
    }

    internal static Workspace CallFromWorkspacesLoad(Guid id, PlacementFile file )
    {
      return file == null ? null : new Workspace( id, file );
    }

    private Workspace( )
    {
      Id = Guid.NewGuid( );
      _name = Workspaces.GetUniqueName( null );
    }

    private Workspace( Guid id, PlacementFile file )
    {
      Id = id;
      // A name taken from a file is made unique against existing workspaces, so a clash gets a
      // numbered suffix.
      _name = Workspaces.GetUniqueName( file.WorkspaceName );
      _file = file;
    }

    public void Restore( )
    {
      if( _file == null )
        return;

      // Every visible dock bar is hidden first, so bars absent from the new layout end up hidden.
      var num_hidden = 0;
      TabPanelDockBars.Enumerate( delegate( Guid id, TabPanelDockBar db )
      {
        if( db.Visible )
        {
          TabPanelDockBars.Show( db.Id, false );
          ++num_hidden;
        }
      } );

      // if this layout is going to show some bars, and we need to hide some bars,
      // then we need to recalculate the rhino layout before showing the dock
      // bars from the new layout
      if( num_hidden > 0 ) TabPanelDockBars.RecalculateRhinoLayout( );

      foreach( var dockbar_data in _file.DockBars )
      {
        var placement = dockbar_data.Item2.Placement;
        if( placement == null )
          continue;

        var dockbar = TabPanelDockBars.FromDockBarId( dockbar_data.Item1 );
        // Bars that do not exist yet are created only when the layout shows them, they are
        // managed, and they have tab data.
        if( dockbar == null && placement.Visible && !dockbar_data.Item2.Unmanaged && dockbar_data.Item2.TabCollection != null )
          // tabpanel dockbar is not already visible, but should be, so create it
          dockbar_data.Item2.CreateCollection( );
        else if( dockbar != null )
        {
          // tabpanel is already visible, so just update its placement values
          dockbar.Placement.CopyFrom( placement );
          if( placement.DockLocation == ControlBarDockLocation.Floating )
          {
            dockbar.Float( placement.FloatPoint );
            if( placement.Visible)
              dockbar.Show( true );
          }
          else
            dockbar.DockLocation = placement.DockLocation;
        }
      }

      // Save current layout and switch
      PlacementFile.Push( _file );

      // Make sure the active document's dock site shows the current tab states
      var dockSite = TabPanelDockSites.FromDocument(RhinoDoc.ActiveDoc);
      dockSite?.Restore( _file );
    }

    #region Properties

    // The workspace Id.
    public Guid Id { get; }

    // The workspace name.
    public string Name
    {
      get => _name;
      set
      {
        // Blank names, an unchanged name and names used by another workspace (ignoring case) are
        // ignored without error.
        if( string.IsNullOrWhiteSpace( value ) || string.Equals( _name, value, StringComparison.Ordinal ) || Workspaces.NameInUse( this, value ) )
          return;

        // The in-memory name changes even if the file update below fails; the error is only
        // logged.
        _name = value;
        try
        {
          var filename = Workspaces.CreateFilePath( Id, false );
          if (System.IO.File.Exists(filename))
          {
            var xmldoc = new XmlDocument();
            xmldoc.Load(filename);
            // Only the root "name" attribute is rewritten; the file is then read back so File
            // matches what is on disk.
            xmldoc.DocumentElement.SetAttribute("name", _name);
            xmldoc.Save(filename);

            // reload the file
            var read = Workspaces.ReadFromFile( Id );
            if (read != null)
              _file = read;
          }
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }
    }

    // the file data behind this workspace
    public PlacementFile File => _file;

    #endregion

    /// <summary>
    /// Writes the layout to memory first, so the file is created only when serialising succeeds.
    /// </summary>
    internal bool WriteCurrentLayout( )
    {
      var rc = false;

      try
      {
        // write out the storage file for this tab
        using( var memorystream = new MemoryStream( ) )
        {
          if( PlacementFile.Write( memorystream, Name ) )
          {
            // FileMode.Create overwrites an existing file with the same Id.
            using( var filestream = new FileStream( Workspaces.CreateFilePath( Id, true ), FileMode.Create, FileAccess.Write ) )
            {
              memorystream.WriteTo( filestream );
              filestream.Flush( );
              // Rewinds the stream so the read-back parses the same bytes that were just written.
              memorystream.Position = 0;

              // read the file back in - we want to make sure we save the exact same data internal as we will later read
              var read = Workspaces.ReadFromFile( memorystream );
              if (read != null)
                _file = read;

              rc = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return rc;
    }

    // export this workspace to the selected filepath
    public bool Export( )
    {
      var filter = new FileFilter( LOC.STR("Rhino workspace", this), "rhw" );
      var saveDialog = new SaveFileDialog
      {
        Title = LOC.STR("Import Workspace", this),
        Filters = { filter },
        CurrentFilter = filter
      };

      // A cancelled dialog returns false with nothing written.
      if( saveDialog.ShowDialog( RhinoEtoApp.MainWindow ) != DialogResult.Ok )
        return false;

      var imported = false;
      try
      {
        var filename = Workspaces.CreateFilePath( Id, false );
        if (System.IO.File.Exists(filename))
        {
          var xmldoc = new XmlDocument();
          xmldoc.Load(filename);
          // The XML is reparsed and saved, so a corrupt source file throws and is logged instead
          // of being copied.
          xmldoc.Save(saveDialog.FileName);
          imported = true;
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return imported;
    }
  }
}
