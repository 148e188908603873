/*
 * Builds the drop targets shown while a panel is dragged over one band of a dock site, and tests
 * the pointer against them. A constructor works out the band's screen bounds and fills Nodes with
 * DockSiteTrackingNodeControl entries. Each entry gets a location, two integer arguments, a small
 * marker rectangle and a larger drop area. Which nodes are created depends on the dock location
 * and on whether the band is the first or last one. Track then passes each pointer position to
 * every node and reports which node is hot, StopTracking hides the nodes between drags, and
 * Dispose hides and releases them for good.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.Controls;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  class DockSiteTrackingBand : IDisposable
  {
    /// <summary>
    /// Stays empty unless a constructor sets it: the floating constructor stores its rectangle
    /// unchanged, and the band constructor stores the union of the control rectangles.
    /// </summary>
    public RectangleF BandRectangle { get; } = RectangleF.Empty;

    /// <summary>
    /// Track and Node both address nodes by their position in this list, and that position is the
    /// order in which the constructors add them.
    /// </summary>
    public List<DockSiteTrackingNodeControl> Nodes { get; } = new List<DockSiteTrackingNodeControl>();

    /// <summary>
    /// For floating dock sites
    /// </summary>
    public DockSiteTrackingBand(TabPanelDockSiteControl dockSiteControl, RectangleF rectangle)
    {
      DockSiteControl = dockSiteControl;
      BandIndex = -1;
      IsDockedOnSide = TabPanelDockBars.IsDockedOnSide(DockSiteControl.Controller.DockLocation);
      BandRectangle = rectangle;
      // A floating site has no band, so BandIndex is -1 and there is just one Right node, passed
      // -1 for both integer arguments, whose marker and drop area are both the whole given
      // rectangle.
      Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, -1, -1, rectangle, BandRectangle));
    }

    /// <summary>
    /// Builds the nodes for one band of a docked site. controlRectangles holds the screen
    /// rectangles of the band's controls in order. bandIndex and bandCount decide whether the outer
    /// edge nodes sit on the dock site's border or on the edge shared with the next band.
    /// </summary>
    public DockSiteTrackingBand(TabPanelDockSiteControl dockSiteControl, int bandIndex, int bandCount, List<RectangleF> controlRectangles)
    {
      DockSiteControl = dockSiteControl;
      BandIndex = bandIndex;
      IsDockedOnSide = TabPanelDockBars.IsDockedOnSide(DockSiteControl.Controller.DockLocation);

      // Calculate Band Rectangle
      var bandRectangle = controlRectangles.Count > 0 ? controlRectangles[0] : RectangleF.Empty;
      // Grows the seed into the smallest rectangle that holds every control. For example, two
      // controls 100 wide starting at x 0, one at top 0 with height 50 and one at top 50 with
      // height 80, give Left 0, Top 0, Right 100 and Bottom 130.
      foreach (var controlRect in controlRectangles)
      {
        bandRectangle.Left = Math.Min(controlRect.Left, bandRectangle.Left);
        bandRectangle.Right = Math.Max(controlRect.Right, bandRectangle.Right);
        bandRectangle.Top = Math.Min(controlRect.Top, bandRectangle.Top);
        bandRectangle.Bottom = Math.Max(controlRect.Bottom, bandRectangle.Bottom);
      }
      BandRectangle = bandRectangle;

      // Create tracking nodes
      var dockSiteRectangle = TabPanelUtilities.ControlRectangleToScreen(dockSiteControl);
      // Despite its name this holds the band's center, so the markers line up on the middle of
      // this band rather than the middle of the whole site.
      var dockSiteCenter = BandRectangle.Center;
      // These reads need at least one control rectangle; with an empty list the indexer throws
      // ArgumentOutOfRangeException.
      var firstControlRect = controlRectangles[0];
      var lastControlRect = controlRectangles[controlRectangles.Count-1];
      // Left and Right sites lay bands side by side, so the band-edge nodes are Left and Right and
      // take BandIndex as their second integer. Top and Bottom sites swap both the axes and the
      // argument order. Any other dock location adds no nodes in this switch.
      switch (DockSiteControl.Controller.DockLocation)
      {
      case ControlBarDockLocation.Left:
        // The first band gets a 20 px wide marker against the site's left border. Every other band
        // gets a marker that straddles its own left edge by 10 px each way, with a drop area a
        // quarter of the band width to each side. For example, a band with Left 300 and width 200
        // gets a drop area from 250 to 350.
        if (bandIndex == 0)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, -1, BandIndex,
            RectangleF.FromSides(dockSiteRectangle.Left, dockSiteCenter.Y - 20, dockSiteRectangle.Left + 10 + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              BandRectangle.Left, dockSiteRectangle.Top,
              dockSiteRectangle.Left + BandRectangle.Width * 0.5f, dockSiteRectangle.Bottom)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, -2, bandIndex,
            RectangleF.FromSides(BandRectangle.Left - 10, dockSiteCenter.Y - 20, BandRectangle.Left + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              BandRectangle.Left - BandRectangle.Width * 0.25f, dockSiteRectangle.Top,
              BandRectangle.Left + BandRectangle.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        // Mirrors the left-edge rule. The last band puts its marker inside the site's right
        // border, and the other bands straddle their own right edge, with the drop area sized by
        // the last control's width.
        if (bandIndex == bandCount - 1)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, -3, BandIndex,
            RectangleF.FromSides(dockSiteRectangle.Right - 10 - 10, dockSiteCenter.Y - 20, dockSiteRectangle.Right, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              dockSiteRectangle.Right - BandRectangle.Width * 0.25f, dockSiteRectangle.Top,
              dockSiteRectangle.Right + BandRectangle.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, -4, BandIndex,
            RectangleF.FromSides(BandRectangle.Right - 10, dockSiteCenter.Y - 20, BandRectangle.Right + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              BandRectangle.Right - lastControlRect.Width * 0.25f, dockSiteRectangle.Top,
              BandRectangle.Right + lastControlRect.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        // Every band gets Top and Bottom nodes, passed 0 and Count - 1 as the first and last
        // control positions. Their markers sit on the site's top and bottom border at the band's
        // center X, and their drop areas reach a quarter of the first or last control's height
        // into the site.
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, 0, BandIndex,
          RectangleF.FromSides(dockSiteCenter.X - 10, dockSiteRectangle.Top, dockSiteCenter.X + 10, dockSiteRectangle.Top + 10 + 10),
          RectangleF.FromSides(
            BandRectangle.Left, dockSiteRectangle.Top,
            BandRectangle.Right, dockSiteRectangle.Top + firstControlRect.Height * 0.25f)));
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, controlRectangles.Count - 1, BandIndex,
          RectangleF.FromSides(dockSiteCenter.X - 10, dockSiteRectangle.Bottom - 10 - 10, dockSiteCenter.X + 10, dockSiteRectangle.Bottom),
          RectangleF.FromSides(
            BandRectangle.Left, dockSiteRectangle.Bottom - lastControlRect.Height * 0.25f,
            BandRectangle.Right, dockSiteRectangle.Bottom)));
        break;

      // Follows the same layout as the Left case, except that the first band's drop area straddles
      // the site's left border and the last band's drop area covers half a band width inside the
      // right border.
      case ControlBarDockLocation.Right:
        if (bandIndex == 0)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, -5, BandIndex,
            RectangleF.FromSides(dockSiteRectangle.Left, dockSiteCenter.Y - 20, dockSiteRectangle.Left + 10 + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              dockSiteRectangle.Left - BandRectangle.Width * 0.25f, dockSiteRectangle.Top,
              dockSiteRectangle.Left + BandRectangle.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, -6, BandIndex,
            RectangleF.FromSides(BandRectangle.Left - 10, dockSiteCenter.Y - 20, BandRectangle.Left + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              BandRectangle.Left - BandRectangle.Width * 0.25f, dockSiteRectangle.Top,
              BandRectangle.Left + BandRectangle.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        if (bandIndex == bandCount-1)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, -7, BandIndex,
            RectangleF.FromSides(dockSiteRectangle.Right - 10 - 10, dockSiteCenter.Y - 20, dockSiteRectangle.Right, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              dockSiteRectangle.Right - BandRectangle.Width * 0.5f, dockSiteRectangle.Top,
              dockSiteRectangle.Right, dockSiteRectangle.Bottom)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, -8, BandIndex,
            RectangleF.FromSides(BandRectangle.Right - 10, dockSiteCenter.Y - 20, BandRectangle.Right + 10, dockSiteCenter.Y + 20),
            RectangleF.FromSides(
              BandRectangle.Right - BandRectangle.Width * 0.25f, dockSiteRectangle.Top,
              BandRectangle.Right + BandRectangle.Width * 0.25f, dockSiteRectangle.Bottom)));
        }
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, 0, BandIndex,
          RectangleF.FromSides(dockSiteCenter.X - 10, dockSiteRectangle.Top, dockSiteCenter.X + 10, dockSiteRectangle.Top + 10 + 10),
          RectangleF.FromSides(
            BandRectangle.Left, dockSiteRectangle.Top,
            BandRectangle.Right, dockSiteRectangle.Top + firstControlRect.Height * 0.25f)));
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, controlRectangles.Count - 1, BandIndex,
          RectangleF.FromSides(dockSiteCenter.X - 10, dockSiteRectangle.Bottom - 10 - 10, dockSiteCenter.X + 10, dockSiteRectangle.Bottom),
          RectangleF.FromSides(
            BandRectangle.Left, dockSiteRectangle.Bottom - lastControlRect.Height * 0.25f,
            BandRectangle.Right, dockSiteRectangle.Bottom)));
        break;

      // Bands are stacked vertically here. The Left and Right nodes mark the first and last
      // control positions (0 and Count - 1) on the site's side borders, and each drop area is as
      // tall as the band and half that control's width deep.
      case ControlBarDockLocation.Top:
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, BandIndex, 0,
          RectangleF.FromSides(dockSiteRectangle.Left, dockSiteCenter.Y - 10, dockSiteRectangle.Left + 10 + 10, dockSiteCenter.Y + 10),
          RectangleF.FromSides(
            dockSiteRectangle.Left, BandRectangle.Top,
            dockSiteRectangle.Left + firstControlRect.Width * 0.5f, BandRectangle.Bottom)));
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, BandIndex, controlRectangles.Count - 1,
          RectangleF.FromSides(dockSiteRectangle.Right - 10 - 10, dockSiteCenter.Y - 10, dockSiteRectangle.Right, dockSiteCenter.Y + 10),
          RectangleF.FromSides(
            dockSiteRectangle.Right - lastControlRect.Width * 0.5f, BandRectangle.Top,
            dockSiteRectangle.Right, BandRectangle.Bottom)));
        // Top and Bottom nodes here mark the band's own edges. The first band's top marker sits
        // against the site's top, while later bands get a marker straddling their top edge by 10
        // px. In both cases the drop area spans the site's full width.
        if (bandIndex == 0)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, BandIndex, -9,
            RectangleF.FromSides(dockSiteCenter.X - 20, dockSiteRectangle.Top, dockSiteCenter.X + 20, dockSiteRectangle.Top + 10 + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, dockSiteRectangle.Top,
              dockSiteRectangle.Right, dockSiteRectangle.Top + BandRectangle.Height * 0.5f)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, BandIndex, -10,
            RectangleF.FromSides(dockSiteCenter.X - 20, BandRectangle.Top - 10, dockSiteCenter.X + 20, BandRectangle.Top + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Top - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Top + BandRectangle.Height * 0.25f)));
        }
        // The Bottom marker either ends at BandRectangle.Bottom or straddles it, and its drop area
        // reaches below the band's bottom edge.
        if (bandIndex == bandCount-1)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, BandIndex, -11,
            RectangleF.FromSides(dockSiteCenter.X - 20, BandRectangle.Bottom - 10 - 10, dockSiteCenter.X + 20, BandRectangle.Bottom),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Bottom - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Bottom + BandRectangle.Height * 0.25f)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, BandIndex, -12,
            RectangleF.FromSides(dockSiteCenter.X - 20, BandRectangle.Bottom - 10, dockSiteCenter.X + 20, BandRectangle.Bottom + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Bottom - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Bottom + dockSiteRectangle.Height * 0.25f)));
        }
        break;

      // Works like the Top case, except for where the first band's Top drop area and the last
      // band's Bottom node are placed.
      case ControlBarDockLocation.Bottom:
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, BandIndex, 0,
          RectangleF.FromSides(dockSiteRectangle.Left, dockSiteCenter.Y - 10, dockSiteRectangle.Left + 10 + 10, dockSiteCenter.Y + 10),
          RectangleF.FromSides(
            dockSiteRectangle.Left, BandRectangle.Top,
            dockSiteRectangle.Left + firstControlRect.Width * 0.5f, BandRectangle.Bottom)));
        Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Right, BandIndex, controlRectangles.Count - 1,
          RectangleF.FromSides(dockSiteRectangle.Right - 10 - 10, dockSiteCenter.Y - 10, dockSiteRectangle.Right, dockSiteCenter.Y + 10),
          RectangleF.FromSides(
            dockSiteRectangle.Right - lastControlRect.Width * 0.5f, BandRectangle.Top,
            dockSiteRectangle.Right, BandRectangle.Bottom)));
        // The Top drop areas in this case start at Top minus Height * 0.25.
        // The drop area therefore reaches a quarter of a band height above the band.
        if (bandIndex == 0)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, BandIndex, -13,
            RectangleF.FromSides(dockSiteCenter.X - 20, dockSiteRectangle.Top, dockSiteCenter.X + 20, dockSiteRectangle.Top + 10 + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Top - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Top + BandRectangle.Height * 0.25f)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, BandIndex, -14,
            RectangleF.FromSides(dockSiteCenter.X - 20, BandRectangle.Top - 10, dockSiteCenter.X + 20, BandRectangle.Top + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Top - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Top + BandRectangle.Height * 0.25f)));
        }
        // The last band's Bottom marker sits against the site's bottom border, with a drop area
        // half a band height tall inside that border. The other bands straddle their own bottom
        // edge.
        if (bandIndex == bandCount-1)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, BandIndex, -15,
            RectangleF.FromSides(dockSiteCenter.X - 20, dockSiteRectangle.Bottom - 10 - 10, dockSiteCenter.X + 20, dockSiteRectangle.Bottom),
            RectangleF.FromSides(
              dockSiteRectangle.Left, dockSiteRectangle.Bottom - BandRectangle.Height * 0.5f,
              dockSiteRectangle.Right, dockSiteRectangle.Bottom)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Bottom, BandIndex, -16,
            RectangleF.FromSides(dockSiteCenter.X - 20, BandRectangle.Bottom - 10, dockSiteCenter.X + 20, BandRectangle.Bottom + 10),
            RectangleF.FromSides(
              dockSiteRectangle.Left, BandRectangle.Bottom - BandRectangle.Height * 0.25f,
              dockSiteRectangle.Right, BandRectangle.Bottom + BandRectangle.Height * 0.25f)));
        }
        break;
      }

      // Insert controls into bands
      for (int i = 1; i < controlRectangles.Count; i++)
      {
        var r = controlRectangles[i];
        // On side sites the controls stack vertically, so the node marks the control's top.
        // Otherwise the controls sit in a row and the node marks the control's left edge, with the
        // BandIndex and i arguments in swapped order.
        if (IsDockedOnSide)
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Top, i, BandIndex,
            RectangleF.FromSides(
              dockSiteCenter.X - 10, r.Top - 10, dockSiteCenter.X + 10, r.Top + 10),
            RectangleF.FromSides(
              r.Left, r.Top - r.Height * 0.25f, r.Right, r.Top + r.Height * 0.25f)));
        }
        else
        {
          Nodes.Add(new DockSiteTrackingNodeControl(DockSiteTrackingNodeLocation.Left, BandIndex, i,
            RectangleF.FromSides(
              r.Left - 10, dockSiteCenter.Y - 10, r.Left + 10, dockSiteCenter.Y + 10),
            RectangleF.FromSides(
              r.Left - r.Width * 0.25f, r.Top, r.Left + r.Width * 0.25f, r.Bottom)));
        }
      }
    }

    /// <summary>
    /// Hides each node that is loaded and visible before disposing it, then empties the list, so
    /// Node and Track find no nodes afterwards.
    /// </summary>
    public void Dispose()
    {
      foreach (var node in Nodes)
      {
        if ( node.Loaded && node.Visible )
          node.Visible = false;
        node.Dispose();
      }
      Nodes.Clear();
    }

    /// <summary>
    /// Returns null instead of throwing for any index outside Nodes, including the -1 that Track
    /// returns when no node is hot.
    /// </summary>
    public DockSiteTrackingNodeControl Node(int index)
    {
      if (index >= 0 && index < Nodes.Count)
        return Nodes[index];
      return null;
    }

    /// <summary>
    /// Every node receives the point, even after a hot one has been found, so each node updates its
    /// own state. If several nodes are hot, the highest index wins; -1 means none is hot.
    /// </summary>
    public int Track(PointF screenPoint)
    {
      int trackingNodeIndex = -1;
      for (int i = 0; i < Nodes.Count; i++)
      {
        var node = Nodes[i];
        node.Track(screenPoint);
        if (node.IsHot)
          trackingNodeIndex = i;
      }
      return trackingNodeIndex;
    }

    /// <summary>
    /// Unlike Dispose, this only hides the nodes and leaves them in Nodes, so they can be tracked
    /// again.
    /// </summary>
    public void StopTracking()
    {
      foreach (var node in Nodes)
      {
        if ( node.Loaded && node.Visible )
          node.Visible = false;
      }
    }

    /// <summary>
    /// Set once at construction from the dock location; a true value makes the band constructor add
    /// Top nodes for the controls, and false makes it add Left nodes.
    /// </summary>
    public bool IsDockedOnSide { get; }

    /// <summary>
    /// Holds -1 for a floating band; otherwise it is the band's position among the bandCount bands.
    /// </summary>
    public int BandIndex { get; }

    public TabPanelDockSiteControl DockSiteControl { get; }
  }
}
