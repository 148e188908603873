using System;
using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Point = Rhino.Geometry.Point2d;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  // From Rhino documentation: Display a small popup container that displays a toolbar item
  // layout in a circular layout surrounding the current mouse position.
  internal class PopUpPieToolBar
  {
    private static PopUpPieToolBar _popUp;
    private List<Node> _nodes;
    private UITimer _timer;

    // Entry point for the PopUpToolbar command
    public static void PopUpToolBar(NamedParametersEventArgs args)
    {
      // Does nothing and leaves the request unhandled unless the new tab panels are in use.
      if(!TabPanelSettings.UseNewTabPanels)
        return;

      args.Set("handled", true);
      // Any pie already open is closed first, so at most one pie is ever shown.
      _popUp?.ClearNodes( );
      _popUp = null;

      // Try to find the toolbar
      args.TryGetString( "toolbar", out var toolBarName );
      var toolBar = ToolBarFileController.FromToolBarName(toolBarName);
      if( toolBar != null )
      {
        _popUp = new PopUpPieToolBar(toolBar);

        // If the command was called via alias, then we can accept a screen point to pop the toolbar at
        if( args.TryGetPoint2i( "point", out var point ) )
          _popUp.Show( point.ToEto( ) );
        else
          _popUp.Show( );
      }
      else if( !string.IsNullOrWhiteSpace( toolBarName ) )
      {
        var thisAssembly = typeof(PopUpPieToolBar).Assembly;
        Dialogs.ShowMessage(string.Format(LOC.STR("No toolbar named \"{0}\"\nfound to pop-up", thisAssembly), toolBarName),LOC.STR("Pop-up Toolbar Error", thisAssembly));
      }
    }

    // The popup pie toolbar proivdes a static way to poup a specific toolbar based on the file Id
    // and the toolbar Id in the specified file.
    public PopUpPieToolBar( ToolBarController toolBar )
    {
      File = toolBar.FileController;
      ToolBar = toolBar;
    }

    public PopUpPieToolBar(Guid toolBarFile, Guid toolBar)
    {
      File = ToolBarFileController.FromFileId(toolBarFile);
      ToolBar = File?.ToolBar(toolBar);
    }

    // File Controller for the popup toolbar.
    public ToolBarFileController File { get; }

    // Toolbar Controller to use to control the popup layout.
    public ToolBarController ToolBar { get; }

    // Determines if the popup object is valid, that is if a toolbar was found.
    // Without a toolbar you will be unable to use the toolbar popup.
    public bool IsValid => ToolBar != null;

    /// <summary>
    /// Opens the pie at the current mouse position.
    /// </summary>
    public bool Show( )
    {
      return Show( Mouse.Position );
    }

    // Calculates display positions for all the items in the nodes that are displayed
    // in a circular layout around the cursor as the center.
    // Note: Implementation is based off of the pre-WIP design pie toolbar popup
    // Returns true on success, otherwise false if the toolbar layout is not valid.
    public bool Show(PointF screenPoint)
    {
      // Clear any pre-existing nodes from the last popup
      ClearNodes();

      if (!IsValid || ToolBar.Count < 1)
        return false;

      _nodes = new List<Node>();

      var image_size = TabPanelSettings.ToolBarImageSize;

      // Calculate the angle between buttons based off the image size (pie slices 3 images wide)
      var angle = image_size * 3.0f;

      // cursor point
      var mouse_position = screenPoint;
      var cursor = new Point(mouse_position.X, mouse_position.Y);

      // Verify that we havent exceeded the max number of buttons in the popup toolbar
      var node_count = Math.Min(9, ToolBar.Count);

      // Figure out the angle between them
      var node_delta = (2 * Math.PI) / (node_count - 1);

      // Set up the rotation vector to move to cardinal directions
      // Set it the first time to be to the left and slightly below the node
      var rotation_vector = new Vector2d(angle, 1);

      // Depending on the current hotspot, layout the buttons in a cirular fashion on the screen
      // Note: Pie toolbars buttons can only be visible in the 3x3 grid (i=0..8)
      for (var i = 0; i < node_count; i++)
      {
        var item = ToolBar.ItemAt(i);
        if (item == null)
          continue;

        // Items one and two both use the starting vector: item one is placed before any turn and
        // item two only after.
        if (i > 1)
          rotation_vector.Rotate(node_delta);

        // Item zero sits on the cursor; the others are offset from it by the rotating vector.
        var position = i < 1 ? cursor : cursor + rotation_vector;

        var child_item = new Node(item);
        // Positions are the node centres, so half the node size is taken off to get the top-left
        // corner.
        child_item.Location = new Eto.Drawing.Point((int)position.X - child_item.Width / 2, (int)position.Y - child_item.Height / 2);

        // When a node is clicked, dismiss the popup
        child_item.Click += (s, e) =>
        {
          ClearNodes();
        };

        _nodes.Add(child_item);

        // Show the new btn.
        child_item.Show();
      }

      // Hide when we are no longer hovering over a child item
      _timer = new UITimer { Interval = 3 };
      _timer.Elapsed += OnTimerElapsed;
      _timer.Start();

      // Hide the popup when we escape!
      RhinoApp.EscapeKeyPressed += OnEscapeKey;

      // The popup toolbar is now visible
      return true;
    }

    private void OnTimerElapsed(object sender, EventArgs e)
    {
      // Check the child windows 
      if (Window.FromPoint(Mouse.Position) is Node)
        return;

      ClearNodes();
    }

    private void OnEscapeKey(object sender, EventArgs e)
    {
      ClearNodes();
    }

    /// <summary>
    /// Can be called more than once: it checks each resource before releasing it and sets it to
    /// null after.
    /// </summary>
    private void ClearNodes()
    {
      if(_nodes != null)
      {
        foreach (var node in _nodes)
        {
          if (node.Loaded)
            node.Close();

          if (!node.IsDisposed)
            node.Dispose();
        }

        _nodes = null;
      }

      // Unhook the callbacks
      RhinoApp.EscapeKeyPressed -= OnEscapeKey;

      if (_timer != null)
      {
        _timer.Stop( );
        _timer.Dispose();
        _timer = null;
      }
    }

    // This class holds the individual popup nodes that can display toolbar items
    class Node : Form
    {
      // Raised when the toolbar item is released with any button other than the right mouse button
      public event EventHandler Click;

      // Cache the item size
      private Size ItemSize { get; }

      private ToolBarItemController Item { get; }

      private ToolBarControlItem Control { get; }

      public Node(ToolBarItemController item)
      {
        Item = item;

        WindowStyle = WindowStyle.None;

        // Dont let the window size add space for the client area
        Padding = 0;

        // Dont activate the window when it is shown
        ShowActivated = false;

        // Dont let the window be resized
        Resizable = false;

        // Dont show the icon for this window in the taskbar
        ShowInTaskbar = false;

        // Set the backgroudn color
        BackgroundColor = TabPanelColors.BackgroundColor;

        // Make sure the popup is displayed atop of all other windows
        Topmost = true;

        // The node windows are owned by the main window
        Owner = RhinoEtoApp.MainWindow;

        // Make sure the windows will not be handling our explicit size calculations
        AutoSize = false;

        // Dont let the popup take focus away from the main window
        CanFocus = false;

        // Set the uniform button size
        var size = TabPanelSettings.ToolBarImageSize + 4;
        // Nodes are square, the image size plus a 2-pixel margin on each side.
        this.Size = ItemSize = new Size(size, size);

        // Create the toolbar item 
        Control = new ToolBarControlItem(Item);

        // Make sure that toolbutton pies do not respond to the right mouse button
        Control.MouseUp += (s, e) =>
        {
          // Ignore the right mouse button
          if(e.Buttons != MouseButtons.Alternate)
            Click?.Invoke(this, EventArgs.Empty);
        };

        // Build the popup toolbar
        var layout = new PixelLayout();
        layout.Add(Control, 0, 0);
        Content = layout;
      }

      protected override void Dispose(bool disposing)
      {
        base.Dispose(disposing);
        // If we are being disposed, then the user interacted with the control and so we clear the cache
        Control.ClearIconCache();
      }

      protected override void OnClosed(EventArgs e)
      {
        base.OnClosed(e);
        // If we are closing, then the user interacted with the control and so we clear the cache
        Control.ClearIconCache();
      }

      protected override void OnShown(EventArgs e)
      {
        base.OnShown(e);

        // Set the appropriate sizing for the control
        Control.Size = this.Size = ItemSize;
        Control.SetRect(new Rectangle(new Eto.Drawing.Point(0, 0), ItemSize), Rhino.UI.Internal.RuiIo.ItemDisplayStyle.Bitmap);

      }
    }
  }
}
