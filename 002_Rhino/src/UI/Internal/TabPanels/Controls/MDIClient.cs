/*
 * Hosts three document viewports in a pixel layout. Once loading completes, Make3View trims or
 * pads ChildFrames to exactly three frames, and Layout3Views turns them into top, perspective and
 * front views and places them. The list and the layout's children are changed together, so they
 * stay in step. Every size change lays the frames out again, and each layout ends by asking the
 * document's views to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class MDIClient : PixelLayout
  {
    internal List<ChildFrame> ChildFrames { get; } = new List<ChildFrame>();

    public MDIClient(Rhino.RhinoDoc doc)
    {
      this.Document = doc;
      this.BackgroundColor = Colors.Black;
    }

    public Rhino.RhinoDoc Document { get; }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      Make3View();
    }

    internal void Make3View()
    {
      // Extra frames are taken from the end, removed from both the list and the layout, then
      // disposed.
      while (this.ChildFrames.Count > 3)
      {
        var childFrame = this.ChildFrames[this.ChildFrames.Count - 1];
        this.ChildFrames.RemoveAt(this.ChildFrames.Count - 1);
        this.Remove(childFrame);
        childFrame.Dispose();
      }
      while (this.ChildFrames.Count < 3)
      {
        var childFrame = new ChildFrame(this.Document);
        this.ChildFrames.Add(childFrame);
        // New frames start at the origin; Layout3Views moves them into place.
        Add(childFrame, 0, 0);
      }

      Layout3Views();
    }

    internal void Layout3Views()
    {
      if (this.ChildFrames.Count != 3 || this.Width < 4 || this.Height < 4)
        return;
      this.SuspendLayout();

      var topViewControl = this.ChildFrames[0];
      topViewControl.MakeTopView();
      var perspectiveControl = this.ChildFrames[1];
      perspectiveControl.MakePerspective();
      var frontViewControl = this.ChildFrames[2];
      frontViewControl.MakeFront();

      // The top view takes the left half at full height, and the right column is split between
      // perspective above and front below. For example, 1014 × 768 gives 507 × 768 on the left and
      // two 507 × 384 frames on the right; an odd pixel goes to the right column or to the lower
      // frame.
      topViewControl.Width = this.Width / 2;
      topViewControl.Height = this.Height;

      perspectiveControl.Width = frontViewControl.Width = this.Width - topViewControl.Width;
      perspectiveControl.Height = this.Height / 2;
      frontViewControl.Height = this.Height - perspectiveControl.Height;

      Move(topViewControl, 0, 0);
      Move(perspectiveControl, topViewControl.Width, 0);
      Move(frontViewControl, topViewControl.Width, perspectiveControl.Height);

      this.ResumeLayout();

      this.Document?.Views.Redraw();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (this.Width > 2 && this.Height > 2)
        Layout3Views();
    }
  }
}
