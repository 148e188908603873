using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Forms;



namespace Rhino.UI.Internal.TabPanels.Controls

{
  /// <summary>
  /// Toolbar flyout control used to draw the contents of the toolbar flyout when clicked on a collection.
  /// </summary>
  partial class ToolBarFlyoutControl : BorderlessPopUpForm
  {
    #region static methods
    public static ToolBarFlyoutControl FlyOutToolBarControl(
      ToolBarControl fromControl,
      ToolBarController toolBar,
      RectangleF itemScreenRectangle,
      bool centered,
      Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript
      )
    {
      var TabPanelOrientation = toolBar.TabPanel.Orientation;

      // make a copy of the toolbar controller
      var copyToolbar = toolBar.Clone();
      // The clone keeps the controller's settings, but its buttons are cleared so the flyout shows
      // only the button that opened it.
      copyToolbar.Buttons.Clear();
      // Restart runs after the buttons are cleared and before the single button is added.
      copyToolbar.Restart();

      // add the button controller
      copyToolbar.Buttons.Add(fromControl.ButtonController);

      // create the flouting control
      var flyoutControl = new ToolBarFlyoutControl()
      {
        ContentToolBarControl =
        {
          Orientation = TabPanelOrientation == Orientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical,
        },
        ContentToolBar = copyToolbar,
        toolBarFlyoutPosition = new ToolBarFlyoutPosition(
          itemScreenRectangle,
          centered,

          (width, height) =>
          {
            // The position helper gets sizes through Control.RealSize, not the raw width and
            // height.
            var size = Rhino.UI.Controls.Control.RealSize(new SizeF(width, height));
            return new SizeF(size.Width, size.Height);
          }
          )
      };
      flyoutControl.Resizable = false;

      // link the script event
      flyoutControl.ContentToolBarControl.RunScriptEvent +=
        (s, e) =>
        {
          // run the script
          onRunScript(s, e, false);

          // close the flyout control
          flyoutControl.Close(null, null, false);
        };


      // return the flyout control
      return flyoutControl;
    }

    public static ToolBarFlyoutControl FlyOutToolBarContainerControl(
      ToolBarControl fromControl,
      Rhino.RhinoDoc doc,
      TabPanelCollection collection,
      RectangleF itemScreenRectangle,
      bool centered,
      Action<object, ToolBarControl.RunScriptEventArgs, bool> onRunScript
      )
    {
      var TabPanelOrientation = fromControl.Panel.Orientation;

      // make a copy of the toolbar controller
      var copyToolbar = fromControl.ToolBar.Clone((sourceToolabarItem) => sourceToolabarItem.Input.Tag == fromControl.ButtonController.Input.Tag);
      copyToolbar.Restart();

      // flyoutControl

      var flyoutControl = new ToolBarFlyoutControl()
      {
        Document = doc,

        ContentToolBarControl =
        {
          Orientation = TabPanelOrientation == Orientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical,
        },

        ContentToolBar = copyToolbar,
        IsCollection = true,

        toolBarFlyoutPosition = new ToolBarFlyoutPosition(
          itemScreenRectangle,
          centered,

          (width, height) =>
          {
            var realSize = Rhino.UI.Controls.Control.RealSize(new SizeF(width, height));
            return new SizeF(realSize.Width, realSize.Height);
          }

          )
      };

      flyoutControl.Resizable = false;
      flyoutControl.Maximizable = false;
      flyoutControl.Minimizable = false;

      // link the script event
      flyoutControl.ContentToolBarControl.RunScriptEvent +=
        (s, e) =>
        {
          // A collection flyout stays open while scripts run. The third argument is false at the
          // start of a script and true at its end.
          onRunScript(s, e, false);
        };
      flyoutControl.ContentToolBarControl.RunScriptEndEvent +=
        (s, e) =>
        {
          onRunScript(s, e, true);

        };

      // CollectionAutoSized runs as soon as the control is built, before the control is assigned
      // to the flyout.
      var collectionControl = new TabPanelCollectionControl()
      {
        Document = doc,
        Collection = collection,

        FromControl = fromControl,

      }; collectionControl.CollectionAutoSized();
      flyoutControl.ContentCollectionControl = collectionControl;
      // The collection is repainted once the form has loaded, not when the control is built.
      flyoutControl.Loaded += (s, e) => collectionControl.RepaintCollection();

      // return the flyout control
      return flyoutControl;
    }
#endregion

    #region protected events

    private TabPanelCollectionControl contentCollectionControl;
    /// <summary>
    /// When the flyout holds no collection, this returns the default state, and Collection returns
    /// null.
    /// </summary>
    public TabPanelCollectionState CollectionState
    { get { return contentCollectionControl == null ? default(TabPanelCollectionState) : contentCollectionControl.CollectionState; } }

    public TabPanelCollection Collection
    { get { return contentCollectionControl == null ? null : contentCollectionControl.Collection; } }

    public TabPanelCollectionControl ContentCollectionControl
    {
      get { return contentCollectionControl; }
      private set
      {
        // if the value is the same, return
        if (contentCollectionControl == value)
          return;

        contentCollectionControl = value;
      }
    }

    private bool isCollection;
    public bool IsCollection
    {
      get { return isCollection; }
      private set
      {
        // if the value is the same, return
        if (isCollection == value)
          return;

        isCollection = value;
      }
    }

    private Rhino.RhinoDoc document;
    /// <summary>
    /// Document that the Tab Panel belongs to
    /// </summary>
    public Rhino.RhinoDoc Document
    {
      get { return document; }
      private set
      {
        // if the value is the same, return
        if (document == value)
          return;

        document = value;
      }
    }

    private ToolBarController contentToolBar;
    public ToolBarController ContentToolBar
    {
      get
      {
        return contentToolBar;
      }
      // Every assignment makes the toolbar control the form's content and adds a repaint handler
      // for button changes.
      private set
      {
        // set the value
        contentToolBar = value;

        // set the toolbar content control
        this.Content = ContentToolBarControl;

        // set
        value.ButtonsChanged +=
          delegate
          {
            // repaint the toolbar
            ContentToolBarControl.Repaint();
          };


        // The controller is attached first, then each copied button is pointed at this flyout's
        // control, so button events reach the flyout.
        ContentToolBarControl.ToolBarController = value;
        foreach (var button in value.Buttons)
          button.ToolBarControl = ContentToolBarControl;
      }
    }

    private ToolBarControl contentToolBarControl = new ToolBarControl();
    public ToolBarControl ContentToolBarControl
    {
      get { return contentToolBarControl; }
      private set
      {
        if (contentToolBarControl == value)
          return;

        contentToolBarControl = value;

      }
    }

#endregion

    #region protected/private events
    /// <summary>
    /// The flyout is positioned before the base load-complete handler runs.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      // Position the flyout at the right X/Y position
      toolBarFlyoutPosition.PositionFlyoutWindow(this);

      // call the base OnLoadComplete
      base.OnLoadComplete(e);
    }
    /// <summary>
    /// Bringing the flyout to the front and activating it lets it receive the key and mouse events
    /// that close it.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      this.BringToFront();
      this.Focus();
      this.Activate();

      // Only a plain toolbar flyout is repainted and moved here. A collection flyout relies on the
      // repaint in its Loaded handler.
      if (contentCollectionControl == null)
      {
        // repaint the toolbar
        contentToolBarControl.Repaint();

        // update the position
        toolBarFlyoutPosition.MoveFlyoutWindow(this);
      }

      base.OnShown(e);


    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Escape and Enter both close the flyout. The key is marked handled and the base handler is
      // skipped.
      if (e.Key == Keys.Escape)
      {
        // close the flyout
        Close(null, null);

        e.Handled = true;
        return;
      }

      if (e.Key == Keys.Enter)
      {
        // close the flyout
        Close(null, null);

        e.Handled = true;
        return;
      }
      base.OnKeyDown(e);
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // ignore the 1st event - when the flyout was first opened
      if( !ignoreFirstMouseDown)
      {
        // find how the flyout was open - bar control or its parent

        if (fromControl.PanelCollectionControl != null)
        {
          // find if the position of the event is the same as the barcontrol position
          var barControl = BarControl.Find(
            fromControl.PanelCollectionControl.Collection.PanelName,
            fromControl.PanelCollectionControl.Collection.CollectionName
            );

          // if the click happened on the flyout bar control - if it did then close the flyout
          if( barControl != null && barControl.Rectangle.Contains(new PointF( e.Location.X, e.Location.Y + 3)))
            barControl.IsFlyOutOpen = false;

        }
        
      }

      // Every mouse down closes the flyout. The flag is cleared so that only the first press is
      // treated as the opening click.
      ignoreFirstMouseDown = false;
      this.Close(null, null);

      base.OnMouseDown(e);
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
      
      base.OnMouseUp(e);
    }
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // With no ConvertEvent subscriber, mouse moves only go to the base handler.
      if (ConvertEvent == null)
      {
        base.OnMouseMove(e);
        return;
      }

      // find the toolbar item under the mouse
      ToolBarItemControl overItem = contentToolBarControl.FindToolBarItemControlAtScreenPosition( new PointF(
        e.Location.X,
        e.Location.Y
        ) );

      if (overItem == null)
      {
        // A null argument tells subscribers the pointer is not over any toolbar item.
        ConvertEvent?.Invoke(this, null);

        base.OnMouseMove(e);
        return;
      }

      // When the pointer is over an item, the original mouse arguments are passed on.
      ConvertEvent(this, e);
      base.OnMouseMove(e);
    }
#endregion
  }
}
