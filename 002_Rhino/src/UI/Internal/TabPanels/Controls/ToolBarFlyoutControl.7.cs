using Eto.Forms;
using Eto.Drawing;
using System;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Pop-up that holds exactly one kind of content: either a single toolbar (_contentToolBar set)
  /// or a whole collection (_collection set), never both, depending on which factory created it.
  /// </summary>
  internal class ToolBarFlyoutControl : BorderlessPopUpForm
  {
    /// <summary>
    /// Null for single-toolbar fly-outs; IsCollection, CollectionState and Document branch on this
    /// field.
    /// </summary>
    private TabPanelCollection _collection;
    private ToolBarController _contentToolBar;
    private ToolBarControl _contentToolBarControl;

    /// <summary>
    /// Create a fly-out toolbar from the current one.
    /// </summary>
    /// <param name="fromControl">The current toolbar</param>
    /// <param name="toolBar">The new toolbar to fly-out</param>
    /// <param name="itemScreenRectangle">The rectangle of the previous item in Screen coordinates</param>
    /// <param name="centered">Should the new flyout control be centered around the itemScreenRectangle?</param>
    /// <param name="onRunScript">The delegate to execute for the Control</param>
    /// <returns>A ToolBarFlyoutControl that is ready to be shown.</returns>
    public static ToolBarFlyoutControl FlyOutToolBarControl(
      ToolBarControl fromControl,
      ToolBarController toolBar,
      RectangleF itemScreenRectangle,
      bool centered,
      Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      var toolBarControl = new ToolBarControl(fromControl.Doc, toolBar);
      var menu = new ToolBarFlyoutControl
      {
        _contentToolBar = toolBar,
        _contentToolBarControl = toolBarControl,
        Content = toolBarControl,
        _parent = fromControl
      };

      // Only a command that runs on mouse release closes the pop-up. Other clicks leave it open so
      // the user can keep working in it.
      toolBarControl.MenuItemClick += (s, e) =>
      {
        if (e.RunOnMouseUp)
        {
          menu.Close();
          // Hover state is cleared on both the fly-out and the originating toolbar, because once
          // the form closes neither of them receives a normal mouse-leave.
          menu.DoMouseLeave();
          fromControl.DoMouseLeave();
        }

        // Forwarded in every case, after any closing, with the mouse-up flag passed on so the
        // caller can tell the two cases apart.
        onRunScript?.Invoke(s, e, e.RunOnMouseUp);
      };

      var rect = itemScreenRectangle;
      // By default the pop-up's top-left sits at the item's top-right corner, so it opens beside
      // the button.
      var location = new PointF((float) rect.Right, (float) rect.Y);

      // Centered places the left edge at the item's horizontal midpoint. For example, Right 200
      // with Width 40 gives X 180.
      if (centered)
      {
        location = new PointF(
          (float) (rect.Right - rect.Size.Width / 2.0),
          (float) rect.Y);
      }
      
      // The screen location is truncated toward zero, not rounded; 180.9 becomes 180.
      menu.Location = new Point((int) location.X, (int) location.Y);
      
      return menu;
    }

    /// <summary>
    /// Create a fly-out toolbar from the current one.
    /// </summary>
    /// <param name="fromControl">The current toolbar control</param>
    /// <param name="doc">The parent Rhino document</param>
    /// <param name="collection">The new collection control to fly-out</param>
    /// <param name="itemScreenRectangle">The rectangle of the previous item in Screen coordinates</param>
    /// <param name="onRunScript">The delegate to execute for the Control</param>
    /// <param name="centered">Should the new flyout control be centered around the itemScreenRectangle?</param>
    /// <returns>A ToolBarFlyoutControl that is ready to be shown.</returns>
    public static ToolBarFlyoutControl FlyOutToolBarContainerControl(ToolBarControl fromControl,
      RhinoDoc doc,
      TabPanelCollection collection,
      RectangleF itemScreenRectangle,
      bool centered,
      Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      var menu = new ToolBarFlyoutControl
      {
        _collection = collection,
        Content = new TabPanelCollectionControl(doc, collection) {ToolBarsVertical = false},
        _parent = fromControl
      };

      // This cast is safe because Content was assigned a TabPanelCollectionControl just above.
      var content = (TabPanelCollectionControl) menu.Content;
      
      // Wire events here that would otherwise be handled normally in the TabPanelCollectionControl.
      content.ToolBarControlCreated += (s, e) =>
      {
        content.NotifyControlCreated(e);
      };

      // Pass event from collection control to ToolBarFlyoutControl menu.
      content.ToolBarControlRunScript += (sender, e) => 
        onRunScript?.Invoke(sender, e, e.RunOnMouseUp);

      var rect = itemScreenRectangle;
      var location = new PointF((float) rect.Right, (float) rect.Y);

      if (centered)
      {
        location = new PointF(
          (float) (rect.Right - rect.Size.Width / 2.0),
          (float) rect.Y);
      }
      
      menu.Location = new Point((int)location.X, (int)location.Y);

      return menu;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      // For a collection that shows only its active toolbar, that toolbar is activated before the
      // base load completes.
      if (Content is TabPanelCollectionControl control && control.OnlyShowActiveToolBar)
      {
        control.ActivateToolBarControl = true;
      }
      
      base.OnLoadComplete(e);
    }

    protected override void OnShown(EventArgs e) => base.OnShown(e);
    
    protected override void OnKeyDown(KeyEventArgs e) => base.OnKeyDown(e);

    protected override void OnMouseDown(MouseEventArgs e) => base.OnMouseDown(e);

    protected override void OnMouseUp(MouseEventArgs e) => base.OnMouseUp(e);

    protected override void OnMouseMove(MouseEventArgs e)
    {
      // Any movement inside the pop-up resets the hover state before base handling.
      DoMouseLeave();
      base.OnMouseMove(e);
    }
    
    /// <summary>
    /// Collection State
    /// </summary>
    public TabPanelCollectionState CollectionState => 
      IsCollection ? Collection.GetState() : null;

    public TabPanelCollection Collection => _collection;

    /// <summary>
    /// Collection Control
    /// </summary>
    public TabPanelCollectionControl ContentCollectionControl => (TabPanelCollectionControl) Content;

    /// <summary>
    /// Collection Check
    /// </summary>
    public bool IsCollection => Collection is object;
    
    /// <summary>
    /// Gets the Rhino Document.
    /// </summary>
    public RhinoDoc Document => IsCollection ? Collection.Doc : ContentToolBar.Doc;
    /// <summary>
    /// Tool Bar
    /// </summary>
    public ToolBarController ContentToolBar => _contentToolBar;
    /// <summary>
    /// Tool Bar Control
    /// </summary>
    public ToolBarControl ContentToolBarControl => _contentToolBarControl;

  }
}
