/*
 * Builds the containers dialog. The left pane holds the container tree with add, remove and import
 * buttons. The right pane is split between a toolbar list picked by library and a list of panels,
 * and both lists serve as drag sources onto the tree. Show wraps the panel in a modal dialog with
 * Close and Help buttons. Every add, import and remove edits TreeItemCollection and then reassigns
 * it as the tree's DataStore so the view rebuilds. ContainersViewModel is the left pane's data
 * context, so the tree selection drives the Remove button.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Command = Eto.Forms.Command;
using Rhino.UI.Internal.RuiIo;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  partial class ContainersDialog : TabPanelModalDialogPanel
  {
    ContainersTreeView _treeGridView;

    /// <summary>
    /// Builds the dialog around a new panel for the document and runs it modally, owned by the
    /// window computed from the given control. It returns the modal result, and the using block
    /// disposes the dialog once ShowModal returns.
    /// </summary>
    public static Result Show(RhinoDoc doc, Control owner)
    {
      var title = Localization.LocalizeString("Containers", TabPanelUtilities.Assembly, 1758); 
      var size = new Size(400, 500);
      using(var d = new TabPanelModalDialog(title, true, size, new ContainersDialog(doc)))
      {
        d.Buttons = CommandDialog.ShowButtons.CloseHelp;
        d.HelpButtonClick += (s, e) =>
        {
          RhinoHelp.Show("commands/containers.htm");
        };
        return d.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
      }
    }

    /// <summary>
    /// Places the left pane beside a right pane that is split top and bottom, with toolbars above
    /// and panels below. Each splitter starts at half, and minimum sizes stop any pane from
    /// collapsing to nothing.
    /// </summary>
    ContainersDialog(RhinoDoc doc)
    {
      Document = doc;
      var splitter1 = new Splitter
      {
        Orientation = Orientation.Horizontal,
        FixedPanel = SplitterFixedPanel.None,
        RelativePosition = 0.5,
      };
      splitter1.Panel1 = CreateLeftPanel();
      splitter1.Panel1MinimumSize = 100;
      var splitter2 = new Splitter
      {
        Orientation = Orientation.Vertical,
        FixedPanel = SplitterFixedPanel.None,
        RelativePosition = 0.5,
      };
      splitter2.Panel1 = CreateToolBarListControl();
      splitter2.Panel1MinimumSize = 100;
      splitter2.Panel2 = CreateTableLayout(Localization.LocalizeString("Panels - Drag and drop on container to add", this, 1759), CreatePanelsListControl());
      splitter2.Panel2MinimumSize = 50;
      splitter1.Panel2 = splitter2;
      splitter1.Panel2MinimumSize = 100;
      Content = splitter1;
    }

    RhinoDoc Document
    {
      get;
    }

    ToolBarFilesDropDown DropDown
    {
      get;
    } = new ToolBarFilesDropDown(false);

    PanelsViewModel Panels
    {
      get;
    } = new PanelsViewModel();

    ContainersViewModel Containers
    {
      get;
    } = new ContainersViewModel();

    /// <summary>
    /// Disposes the base first, then the drop-down's view model and the panels view model, both
    /// created by this panel's property initialisers.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      DropDown.ViewModel.Dispose();
      Panels.Dispose();
    }

    private TableLayout CreateTableLayout(string text, Control content)
    {
      var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
            {
              text, content
            }
      };
      return table;
    }

    /// <summary>
    /// Stacks the titled container tree, which takes all spare height, above the button row. On
    /// macOS a separate import button comes before the add/remove pair. Setting the data context
    /// here is what lets the tree and the Remove button bind to Containers.
    /// </summary>
    TableLayout CreateLeftPanel()
    {
      var res = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);

      // make visibitlty panel vertically scalable
      res.Rows.Add(new TableRow(new TableCell(CreateTableLayout(Localization.LocalizeString("Containers", this, 1760),
        CreateContainerControl()), true)) { ScaleHeight = true });
      res.Rows.Add(new TableLayout
      {
        Padding = 0,
        Spacing = new Size(2, 0),
        Rows =
        {
          HostUtils.RunningOnOSX ?
          new TableRow(null, CreateImportButtonOnMac(), CreateAddRemoveButtons()) :
          new TableRow(null, CreateAddRemoveButtons())
        }
      });
      res.DataContext = Containers;
      return res;
    }

    ImageButton CreateImportButtonOnMac()
    {
      // mac does not have a drag drop ioc button
      var importButton = new ImageButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, null, Localization.LocalizeString("Import container definition", this, 3079))
      {
        IncludeBorder = true
      };
      importButton.Click += (s, e) => ImportContainerCommand(s as Control);
      return importButton;
    }


    private AddRemoveButton CreateAddRemoveButtons()
    {
      // Add is always enabled and Remove starts disabled, then the binding keeps Remove in step
      // with EnableRemoveButton. On Windows the import action is inserted into this button group
      // instead of getting the separate button used on macOS.
      var button = new AddRemoveButton("mac-small")
      {
        AddEnabled = true,
        AddToolTip = Localization.LocalizeString("Create new container", this, 1761),
        AddCommand = new Command((sender, e) => AddNew()),
        RemoveEnabled = false,
        RemoveToolTip = Localization.LocalizeString("Delete selected container", this, 1762),
        RemoveCommand = new Command((sender, e) => Remove())
      };
      if(HostUtils.RunningOnWindows)
        button.InsertButton(ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, Localization.LocalizeString("Import container definition", this, 3080), (s, e) => ImportContainerCommand(s as Control));
      button.BindDataContext(c => c.RemoveEnabled, (ContainersViewModel m)=>m.EnableRemoveButton);
      return button;
    }

    /// <summary>
    /// Prompts for a container file and passes it to ResolveContainerFiles for this document. It
    /// then builds a fresh CollectionsViewModel and adds to the tree each qualifying collection not
    /// already listed. It returns with no change if the sender is not a Control or the file prompt
    /// is cancelled.
    /// </summary>
    void ImportContainerCommand(Control control)
    { 
      if(control == null)
        return;

      // get the file to import
      string filename;
      if(!TabPanelUtilities.GetOpenContainerFileName(control.ParentWindow, null, out filename))
        return;

      // load file 
      AssembledSerialization.ResolveContainerFiles(Document.RuntimeSerialNumber, filename);
      var collections = new CollectionsViewModel();
      // A collection is kept unless both the DockBar and Floating bits are set. For example,
      // DockBar alone masks to DockBar, which differs from DockBar|Floating, so it is kept. Items
      // with a null Collection are skipped.
      foreach(var item in collections.Items)
      {
        // only add docked or floating containers
        if(item.Collection != null && (TabPanelCollectionType.DockBar | TabPanelCollectionType.Floating) != (item.Collection.CollectionType & (TabPanelCollectionType.DockBar | TabPanelCollectionType.Floating)))
        {
          // check to see if we already have one with the same id
          var isnew = !(TreeItemCollection.FirstOrDefault(
            i => i is CollectionItem ci && ci?.Container?.Collection != null && ci?.Container?.Collection.DockBarId == item.Collection.DockBarId
            ) is CollectionItem);
          // An existing container row with the same DockBarId means the collection is already
          // listed. Tab rows have no Container and never match.
          if(isnew)
            AddNewItem(item.Collection);
        }
      }
      FocusParentWindow();
    }

    /// <summary>
    /// Creates an Anything-type collection for the active document, using serial 0 when there is
    /// none. The collection gets a fresh DockBarId and a unique name, is created and shown, and the
    /// dock layout is recalculated. It is then added to the tree selected and in edit mode, ready
    /// for renaming.
    /// </summary>
    void AddNew()
    {
      uint docSerialnNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0; // use active doc, so we can create viewport dialog tabs

      var collection = new TabPanelCollection(docSerialnNumber, TabPanelCollectionType.Anything)
      {
        // use guid with container so it's unique this is a hack so we don't prompt to remove when removing container
        CanBeEmpty = true,
        DockBarId = Guid.NewGuid()
      };
      TabPanelCollections.MakeCollectionNameUnique(collection);
      collection.Create(false);
      collection.Show(docSerialnNumber, true);

      TabPanelDockBars.RecalculateRhinoLayout(docSerialnNumber);

      AddNewItem(collection);
      FocusParentWindow();
    }

    /// <summary>
    /// Wraps the collection in a new container row built from its name and serial number, appends
    /// the row and rebinds the DataStore, then selects it. Scrolling and starting an edit in column
    /// 0 happen only when SelectedRow comes back non-negative. A null collection adds nothing.
    /// </summary>
    void AddNewItem(TabPanelCollection collection)
    {
      if(collection != null)
      {
        var newitem = new CollectionItem(
          this,
          new CollectionsItemViewModel(collection.Name, collection.RuntimeSerialNumber)
        );
        TreeItemCollection.Add(newitem);
        _treeGridView.DataStore = TreeItemCollection;

        // find item and set selected
        _treeGridView.SelectedItem = newitem;
        var row = _treeGridView.SelectedRow;
        if(row >= 0)
        {
          _treeGridView.ScrollToRow(row);
          _treeGridView.BeginEdit(row, 0);
        }
      }
    }

    void FocusParentWindow()
    {
      ParentWindow?.Focus();
    }

    /// <summary>
    /// The row is captured before the prompt. Only when a container is selected and the user
    /// answers Yes are the row and the DataStore updated and the collection removed from
    /// TabPanelCollections. With a tab row selected, SelectedContainer is null, so nothing happens.
    /// </summary>
    void Remove()
    {
      var citem = Containers.SelectedItem;

      if(Containers.SelectedContainer != null && DeleteWarning(Containers.SelectedContainer.Collection))
      {
        var container = Containers.SelectedContainer;
        TreeItemCollection.Remove(citem);
        _treeGridView.DataStore = TreeItemCollection;
        TabPanelCollections.Remove(container.Collection);
      }
    }

    /// <summary>
    /// Shows a Yes/No prompt naming the container, owned by the parent window. Any answer other
    /// than Yes leaves the container in place.
    /// </summary>
    bool DeleteWarning(TabPanelCollection collection)
    {
      return YesNoMessageBox.Show(ParentWindow,
        Localization.LocalizeString("Delete Container", this, 1763),
        string.Format(Localization.LocalizeString("Delete '{0}' container?", this, 1764), collection.Name),
        Localization.LocalizeString("This action can not be undone.", 1765),
        "DeleteContainerWarning"
      ) == DialogResult.Yes;
    }

    /// <summary>
    /// Fills TreeItemCollection from the current collections, skipping any whose type has both
    /// DockBar and Floating set. It then binds the tree's SelectedItem to
    /// ContainersViewModel.SelectedItem, which is how a selection reaches the Remove button.
    /// </summary>
    private ContainersTreeView CreateContainerControl()
    {
      _treeGridView = new ContainersTreeView();
      var items = new CollectionsViewModel();
      foreach(var source in items.Items)
      {
        // revit dockbars not suported
        if((TabPanelCollectionType.DockBar | TabPanelCollectionType.Floating) != (source.Collection.CollectionType & (TabPanelCollectionType.DockBar | TabPanelCollectionType.Floating)))
          TreeItemCollection.Add(new CollectionItem(this, source));
      }
      _treeGridView.DataStore = TreeItemCollection;
      _treeGridView.BindDataContext(c => c.SelectedItem, (ContainersViewModel m) => m.SelectedItem);
      return _treeGridView;
    }

    TreeGridItemCollection TreeItemCollection
    {
      get;
    } = new TreeGridItemCollection();

    /// <summary>
    /// Builds the toolbar pane from a caption, a library drop-down and the toolbar grid, whose
    /// DataStore follows the drop-down's selected file. The handler is attached before the default
    /// library is chosen, so a change event raised by that choice also fills the grid.
    /// </summary>
    private TableLayout CreateToolBarListControl()
    {
      var toolBarGrid = ToolBarGridView();

      // when the collection changes
      DropDown.SelectedValueChanged += (s, e) =>
      {
        toolBarGrid.DataStore = DropDown.ViewModel.SelectedFile.ToolBars;
      };

      // set the TSed default
      DropDown.ViewModel.SelectedId = RuiDefaultRui.Id;

      var toolBarLayout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      toolBarLayout.Rows.Add(Localization.LocalizeString("Toolbars - Drag and drop on container to add", 1775));
      toolBarLayout.Rows.Add(new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {Rows = {new TableRow(Localization.LocalizeString("Libraries", this, 1776), new TableCell(DropDown, true)) { ScaleHeight = true }}});
      toolBarLayout.Rows.Add(toolBarGrid);

      return toolBarLayout;
    }

    /// <summary>
    /// Read on each cell creation, so every image cell takes the current tab panel background
    /// colour.
    /// </summary>
    Color ImageBackgroundColor
    {
      get
      {
        return TabPanelColors.BackgroundColor;
      }
    }

    /// <summary>
    /// The first column has a fixed preview-image width, and each cell is an ImageView bound to the
    /// row's ToolBarViewModel image. The second column shows the toolbar text and takes the
    /// remaining width. Rows are supplied by the drop-down handler, not here.
    /// </summary>
    GridView ToolBarGridView()
    {
      var imageCell = new CustomCell
      {
        CreateCell = args =>
        {
          var image = new ImageView
          {
            BackgroundColor = ImageBackgroundColor,
          };
          image.BindDataContext(c => c.Image, (ToolBarViewModel m) => m.Image);
          return image;
        }
      };

      var toolBarsList = new TabGridView()
      {
        Columns =
        {
          new GridColumn
          {
            DataCell = imageCell,
            AutoSize = false,
            Width = Drawing.PreviewImageSize.Width,
          },
          new GridColumn
          {
            DataCell = new TextBoxCell
            {
              Binding = Binding.Property((ToolBarViewModel m) => m.Text),
            },
            Expand = true
          },
        }
      };

      return toolBarsList;
    }

    /// <summary>
    /// Same two-column layout as the toolbar grid, but bound to PanelsItemViewModel image and name.
    /// Its rows are assigned once from Panels.Items.
    /// </summary>
    GridView CreatePanelsListControl()
    {
      var imageCell = new CustomCell
      {
        CreateCell = args =>
        {
          var image = new ImageView
          {
            BackgroundColor = ImageBackgroundColor,
          };
          image.BindDataContext(c => c.Image, (PanelsItemViewModel m) => m.Image);
          return image;
        }
      };

      var panelsTab = new TabGridView()
      {
        Columns =
        {
          new GridColumn
          {
            DataCell = imageCell,
            AutoSize = false,
            Width = Drawing.PreviewImageSize.Width,
          },
          new GridColumn
          {
            DataCell = new TextBoxCell
            {
              Binding = Binding.Property((PanelsItemViewModel m) => m.Name),
            },
            Expand = true
          },
        }
      };
      panelsTab.DataStore = Panels.Items;

      return panelsTab;
    }
  }
}
