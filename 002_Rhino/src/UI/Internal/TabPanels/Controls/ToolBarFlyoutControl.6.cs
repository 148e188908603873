using System;
using Eto.Drawing;
using Eto.Forms;
using RectangleF = Eto.Drawing.RectangleF;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  #region ToolbarFlyout

  /// <summary>
  /// This class represents a borderless flyout window that contains a ToolBarControl.
  /// </summary>
  class ToolBarFlyoutControl : BorderlessPopUpForm
  {
    /// <summary>
    /// Builds a flyout holding a nested toolbar, sized and placed beside the clicked item. Throws
    /// if the toolbar is null or has no items, or if the source control is null.
    /// </summary>
    public static ToolBarFlyoutControl FlyOutToolBarControl(ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      if (null == toolBar)
        throw new ArgumentNullException("ToolBar cannot be null.");

      if (0 == toolBar.ToolBarItems.Count)
        throw new ArgumentException("ToolBar cannot be empty.");

      if (null == fromControl)
        throw new ArgumentNullException("Cannot track dismissals without a reference to the source control.");

      var w = new ToolBarFlyoutControl();
      var c = new ToolBarControl(toolBar, true);

      // Lets try to account for a toolbarcontrol that wants to display horizontally but will flyout vertically
      // we'll swap our dimensions in this case so it comes out horizontal
      bool fromControlIsHorizontal = fromControl.Orientation == ToolBarOrientation.Horizontal;
      var controlOrientation = fromControlIsHorizontal ? ToolBarOrientation.Horizontal : ToolBarOrientation.Vertical;
      c.Resize(controlOrientation);

      // For a vertical source, width and height are swapped. A control that measures 40 by 200
      // gives a 200 by 40 window.
      double width = fromControlIsHorizontal ? c.Width : c.Height;
      double height = fromControlIsHorizontal ? c.Height : c.Width;

      w.Content = c;
      // The window size is set after the content is assigned, so the toolbar's layout and bounds
      // come from this size.
      w.Size = new Size((int)width, (int)height); // this is actually what gets us the right layout and the right bounds

      // The window and its content take the source control's background so the flyout matches the
      // bar it came from.
      w.BackgroundColor = w.Content.BackgroundColor = fromControl.BackgroundColor;

      // Both positions are computed up front and only one is used. The third argument picks the
      // centred placement over the one that opens to the right.
      var nudgeScreenPointWindow = c.NudgeScreenPointWindow(itemScreenRectangle.ToEtoPoint(), itemScreenRectangle.ToEtoSize(), true, fromControlIsHorizontal);
      var nudgeScreenPointWindowGoingRight = c.NudgeScreenPointWindow(itemScreenRectangle.ToEtoPoint(), itemScreenRectangle.ToEtoSize(), false, fromControlIsHorizontal);

      w.Location = centered ? nudgeScreenPointWindow : nudgeScreenPointWindowGoingRight;

      // A left-click run is forwarded with false as the third argument, and a right-click run with
      // true. Callers tell the two apart by that flag.
      c.RunScript += (s, e) =>
      {
        onRunScript(s, e, false);
      };

      c.RightClickRunScript += (s, e) =>
      {
        onRunScript(s, e, true);
      };


      return w;
    }

    /// <summary>
    /// Builds a flyout holding a panel collection bound to the given document. Throws if the
    /// document, collection or source control is null.
    /// </summary>
    public static ToolBarFlyoutControl FlyOutToolBarContainerControl(ToolBarControl fromControl, Rhino.RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript)
    {
      if (null == doc)
        throw new ArgumentNullException("Document cannot be null.");

      if (null == collection)
        throw new ArgumentNullException("Collection cannot be null.");

      if (null == fromControl)
        throw new ArgumentNullException("Cannot track dismissals without a reference to the source control.");

      var controller = new TabPanelCollectionController(collection, doc);
      var control = new TabPanelCollectionControl(controller);
      var w = new ToolBarFlyoutControl();

      w.Content = control;
      // The flyout copies the source control's size instead of measuring the panels.
      w.Size = fromControl.Size; // this is actually what gets us the right layout and the right bounds

      w.BackgroundColor = w.Content.BackgroundColor = fromControl.BackgroundColor;

      var nudgeScreenPointWindow = control.NudgeScreenPointWindow(itemScreenRectangle.ToEtoPoint(), itemScreenRectangle.ToEtoSize(), true);
      var nudgeScreenPointWindowGoingRight = control.NudgeScreenPointWindow(itemScreenRectangle.ToEtoPoint(), itemScreenRectangle.ToEtoSize(), false);

      w.Location = centered ? nudgeScreenPointWindow : nudgeScreenPointWindowGoingRight;
      control.RunScript += (s, e) =>
      {
        onRunScript(s, e, false);
      };

      control.RightClickRunScript += (s, e) =>
      {
        onRunScript(s, e, true);
      };

      return w;
    }



    #region Events
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
    }

    /// <summary>
    /// Rule1: We override the key handling base so that we can check for our keys to close the window.  Escape key should close and restore the old UI.
    /// IMPORTANT NOTE: There is another KeyDown event to look out for on the content of this window.
    /// </summary>
    /// <param name="e">Input key event args, keeps track of the key that was pressed and if other keys like ALT or SHIFT were down at the time</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Escape closes the window and marks the key handled. The base handler still runs
      // afterwards.
      if (e.IsEscapeKey)
      {
        this.Close();
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }

    /// <summary>
    /// Rule 2: We override the .NET event as pass throughs for the RDK as it checks .NET event state
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The mouse is captured on press and released on release, so pointer events keep coming to
      // the window while a button is held.
      this.SetCapture();
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Rule 2: We override the .NET event as pass throughs for the RDK as it checks .NET event state
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      this.ReleaseCapture();
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Rule 2: We override the .NET event as pass throughs for the RDK as it checks .NET event state
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // Runs the outside-pointer check on every move, before the base handler.
      this.MouseIsOutsideControl();
      base.OnMouseMove(e);
    }

    #endregion

    #region properties

    /// <summary>
    /// Only a panel collection has state. Toolbar content reports the default state.
    /// </summary>
    public TabPanelCollectionState CollectionState
    {
      get
      {
        if (ContentCollectionControl != null)
          return ContentCollectionControl.CollectionController.State;

        return TabPanelCollectionState.Default;
      }
    }

    /// <summary>
    /// Null when the content is a toolbar.
    /// </summary>
    public TabPanelCollection Collection
    {
      get
      {
        if (ContentCollectionControl != null)
          return ContentCollectionControl.Collection;

        return null;
      }
    }
    public TabPanelCollectionControl ContentCollectionControl
    {
      get
      {
        return Content as TabPanelCollectionControl;
      }
    }

    public bool IsCollection { get { return ContentCollectionControl != null; } }

    /// <summary>
    /// Null when the content is a toolbar, because only the collection control holds a document.
    /// </summary>
    public Rhino.RhinoDoc Document
    {
      get
      {
        return null != ContentCollectionControl ? ContentCollectionControl.Document : null;
      }
    }

    /// <summary>
    /// May be null for toolbar content types
    /// </summary>
    public ToolBarController ContentToolBar { get { return ContentToolBarControl != null ? ContentToolBarControl.ToolBar : null; } }


    /// <summary>
    /// May be null for panel content types.
    /// </summary>
    public ToolBarControl ContentToolBarControl
    {
      get
      {
        return Content as ToolBarControl;
      }
    }

    #endregion
  }

  #endregion
}
