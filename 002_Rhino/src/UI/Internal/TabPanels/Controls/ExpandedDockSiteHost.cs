using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// The pop-out window of an auto-hidden dock site: it shows one dock bar next to the site's
  /// edge, one band deep, and closes when it loses focus or when the site closes it (CloseNow).
  /// </summary>
  internal class ExpandedDockSiteHost : BorderlessPopUpForm
  {
    internal ExpandedDockSiteHost(TabPanelDockSiteControl dockSite, TabPanelDockBar dockBar, float dockSiteBandSize, RectangleF dockSiteScreenRectangle)
    {
      Resizable = true;
      var bandSize = Math.Max(1, (int)Math.Round(dockSiteBandSize));
      var site = Rectangle.Round(dockSiteScreenRectangle);
      // The pop-out lies along the site's edge and opens towards the middle of the window.
      switch (dockSite.Controller.DockLocation)
      {
        case ControlBarDockLocation.Right:
          Bounds = new Rectangle(site.Left - bandSize, site.Top, bandSize, site.Height);
          break;
        case ControlBarDockLocation.Top:
          Bounds = new Rectangle(site.Left, site.Bottom, site.Width, bandSize);
          break;
        case ControlBarDockLocation.Bottom:
          Bounds = new Rectangle(site.Left, site.Top - bandSize, site.Width, bandSize);
          break;
        default:
          Bounds = new Rectangle(site.Right, site.Top, bandSize, site.Height);
          break;
      }
    }

    internal void SetContent(Control content)
    {
      Content = content;
    }

    /// <summary>
    /// Closes at once, without waiting for a focus change.
    /// </summary>
    internal void CloseNow()
    {
      AutoClose = false;
      Close();
    }
  }
}
