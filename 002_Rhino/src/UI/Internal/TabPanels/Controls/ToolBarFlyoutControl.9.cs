/*
 * Shows a borderless popup window next to a clicked toolbar item that holds either one toolbar or
 * a tiled collection of toolbars, and passes keyboard and mouse input from the popup to the
 * toolbar inside it. Both factory methods work the same way. Each builds the content, sizes it
 * from the source control, picks a screen position, routes the content's run-script events to the
 * caller's callback and places the window. The input overrides reach the toolbar through
 * ContentToolBarControl, so they work for either kind of content. A closed flag stops key handling
 * once the window has closed.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class ToolBarFlyoutControl : BorderlessPopUpForm
  {
    /// <summary>
    /// Builds a flyout for a single toolbar, laid out in the same orientation as the control it
    /// opens from, and gives it focus before returning.
    /// </summary>
    public static ToolBarFlyoutControl FlyOutToolBarControl(ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      var toolBarFlyout = new ToolBarFlyoutControl();

      var toolBarControl = new ToolBarControl(toolBar, fromControl.Orientation);

      toolBarFlyout.Content = toolBarControl;

      var screenLocationActual = itemScreenRectangle.Location;

      // Only horizontal sources move the position; a vertical source leaves the flyout at the item
      // rectangle's top-left corner.
      if (fromControl.Orientation == Orientation.Horizontal)
      {
        // With no user maximum size on the source, the content gets 100 by 32. The same size is
        // used as the user maximum, the maximum and the current size.
        var testSize = fromControl.UserMaximumSize.IsEmpty ? new Size(100, 32) : new Size(fromControl.UserMaximumSize);
        toolBarControl.UserMaximumSize = testSize;
        toolBarControl.MaximumSize = testSize;
        toolBarControl.Size = testSize;

        // When not centered, the flyout moves up by its own height so it opens just above the
        // item.
        if (centered)
        {
          // Layout is rebuilt first because the offset below reads the flyout's UserMaximumSize,
          // which must reflect the new content.
          toolBarControl.InvalidateLayout(true);
          toolBarFlyout.LayoutVertical();

          // For example, an item 40 wide and a flyout 100 wide give (40 - 100) / 2 = -30. The
          // flyout shifts 30 left, so both centers line up.
          var horizontalOffset = (itemScreenRectangle.Width - toolBarFlyout.UserMaximumSize.Width) / 2.0f;

          screenLocationActual = new PointF(screenLocationActual.X + horizontalOffset, screenLocationActual.Y);
          toolBarControl.CenterTileButtons();

        }
        else
          screenLocationActual = new PointF(screenLocationActual.X, screenLocationActual.Y - toolBarFlyout.UserMaximumSize.Height);
      }

      // The toolbar control is new, so each handler is added once and one click runs the script
      // once.
      toolBarControl.RunScriptEvent += (s, e) => onRunScript(s, e, false);
      toolBarControl.RunScriptClosesWindow += (s, e) => onRunScript(s, e, true);

      toolBarFlyout.Title = "ToolbarFlyout";

      toolBarFlyout.SetFlyoutLocation(fromControl, screenLocationActual);
      // Focusing the content lets key presses reach the toolbar at once.
      toolBarFlyout.ContentToolBarControl.Focus();
      return toolBarFlyout;
    }

    /// <summary>
    /// Builds a flyout for a whole tab panel collection shown as tiles, with its context menu
    /// turned off. The document and collection are kept on the window.
    /// </summary>
    public static ToolBarFlyoutControl FlyOutToolBarContainerControl(ToolBarControl fromControl, RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      var toolBarFlyout = new ToolBarFlyoutControl { CollectionState = TabPanelCollectionState.Tiles, Document = doc, Collection = collection };
      // The collection control is disposed when the window closes.
      toolBarFlyout.Closed += (s, e) =>
        {
          toolBarFlyout.ContentCollectionControl?.Dispose();
        };
      var toolBarControl = new TabPanelCollectionControl(collection, doc, Orientation.Horizontal, contextMenuEnabled: false, parentCollectionState: TabPanelCollectionState.Tiles);

      toolBarFlyout.Content = toolBarControl;

      var screenLocationActual = itemScreenRectangle.Location;

      if (fromControl.Orientation == Orientation.Horizontal)
      {
        var testSize = fromControl.UserMaximumSize.IsEmpty ? new Size(100, 32) : new Size(fromControl.UserMaximumSize);
        toolBarControl.UserMaximumSize = testSize;
        toolBarControl.MaximumSize = testSize;
        toolBarControl.Size = testSize;

        if (centered)
        {
          toolBarControl.InvalidateLayout(true);
          toolBarFlyout.LayoutVertical();

          var horizontalOffset = (itemScreenRectangle.Width - toolBarFlyout.UserMaximumSize.Width) / 2.0f;

          screenLocationActual = new PointF(screenLocationActual.X + horizontalOffset, screenLocationActual.Y);
          // Centering is applied to each toolbar nested inside the collection control, not to the
          // container itself.
          toolBarControl.PropagateToSubControls((cntrl) =>
          {
            if (cntrl is ToolBarControl cb)
              cb.CenterTileButtons();
          });
        }
        else
          screenLocationActual = new PointF(screenLocationActual.X, screenLocationActual.Y - toolBarFlyout.UserMaximumSize.Height);
      }

      toolBarControl.RunScriptEvent += (s, e) => onRunScript(s, e, false);
      toolBarControl.RunScriptClosesWindow += (s, e) => onRunScript(s, e, true);

      toolBarFlyout.Title = "ToolbarContainerFlyout";

      toolBarFlyout.SetFlyoutLocation(fromControl, screenLocationActual);

      return toolBarFlyout;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    /// <summary>
    /// Set in OnClosed and read by OnKeyDown, which ignores keys after closing.
    /// </summary>
    private bool _isClosed;

    protected override void OnClosed(EventArgs e)
    {
      _isClosed = true;
      base.OnClosed(e);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      this.UserMaximumSize = UserMaximumSize;
      ContentToolBarControl?.MaintainUserMinSizeForLargestDisplay(forceUpdate: true);
    }
    
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (_isClosed)
        return;

      // When Ctrl plus a key maps to a command, the key is marked handled. The main window is
      // brought forward unless the key is Ctrl alone, and the flyout is then activated again.
      if (e.Control && RhinoApp.IsEtoKeyRecognizedAsCommand(this.Document, e.Key))
      {
        e.Handled = true;

        if (e.Key != Keys.LeftControl && e.Key != Keys.RightControl && RhinoEtoApp.MainWindow is not null)
        {
          RhinoEtoApp.MainWindow.Show();
          RhinoEtoApp.MainWindow.BringToFront();
        }
        Activate();

        base.OnKeyDown(e);
        return;
      }

      if (ContentToolBarControl is not null)
      {
        ContentToolBarControl.OnCommandToolKeyDown(e);
      }

      // This is checked again after the toolbar handles the key, so a window that closed in the
      // meantime skips base handling.
      if (_isClosed)
        return;

      base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Alternate-button presses are not forwarded to the toolbar; only base handling sees them.
      if (e.Buttons != MouseButtons.Alternate && ContentToolBarControl is not null)
      {
        ContentToolBarControl.OnCommandToolMouseDown(e);
      }
      
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Buttons != MouseButtons.Alternate && ContentToolBarControl is not null)
      {
        ContentToolBarControl.OnCommandToolMouseUp(e);
      }
      
      base.OnMouseUp(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (ContentToolBarControl is not null)
      {
        // Mouse moved inside the flyout - do not close, and keep an eye on it
        CheckMouseCursorPosition(true);
        ContentToolBarControl.OnCommandToolMouseMove(e);
      }
      
      base.OnMouseMove(e);
    }
    
    public TabPanelCollectionState CollectionState { get; private set; }

    public TabPanelCollection? Collection { get; private set; }

    public TabPanelCollectionControl? ContentCollectionControl => Content as TabPanelCollectionControl;

    /// <summary>
    /// This is true only when the content is a TabPanelCollectionControl.
    /// </summary>
    public bool IsCollection => Content is not null && ContentCollectionControl is not null;

    public RhinoDoc? Document { get; private set; }

    public ToolBarController? ContentToolBar =>
      Content is ToolBarControl toolBarControl ? toolBarControl.ToolBar : null;

    /// <summary>
    /// A directly hosted toolbar comes first. Otherwise the collection's active toolbar is used, or
    /// null when there is neither.
    /// </summary>
    public ToolBarControl? ContentToolBarControl =>
      Content is ToolBarControl toolBarControl ? toolBarControl : ContentCollectionControl?.ActiveToolBarControl;

  }
}
