/*
 * Panel with a gray background and padding 2 around a ViewControl. Its methods set the hosted
 * view's active viewport to a top, front or perspective projection and then zoom to extents. Each
 * method does nothing when the view or its active viewport is null.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class ChildFrame : Panel
  {
    public ChildFrame(RhinoDoc doc)
    {
      BackgroundColor = Colors.Gray;
      Padding = 2;

      Content = new ViewControl();
    }

    /// <summary>
    /// Null if Content holds anything other than a ViewControl, which in turn makes View null.
    /// </summary>
    ViewControl ViewControl => Content as ViewControl;

    public RhinoView View => this.ViewControl?.View;

    public void MakeTopView()
    {
      View?.ActiveViewport?.SetProjection(Display.DefinedViewportProjection.Top, "Top", true);
      View?.ActiveViewport?.ZoomExtents();
    }

    public void MakeFront()
    {
      View?.ActiveViewport?.SetProjection(Display.DefinedViewportProjection.Front, "Front", true);
      View?.ActiveViewport?.ZoomExtents();
    }

    public void MakePerspective()
    {
      View?.ActiveViewport?.SetProjection(Display.DefinedViewportProjection.Perspective, "Perspective", true);
      View?.ActiveViewport?.ZoomExtents();
    }
  }
}
