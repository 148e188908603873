using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.Controls
{
	/// <summary>
	/// Helper class containing all the rectangles (in screen coordinates) for the current <see cref="TabPanelDockSites"/>.  These rectangles serve as drop targets for TabPanelCollectionItems.
	/// </summary>
	internal class TabDropTargets
	{
        // A list of all the rectangles related to dock bars.
		private List<Tuple<TabPanelDockBar, RectangleF>> Rects { get; } = new List<Tuple<TabPanelDockBar, RectangleF>>();

        // A set of all the locations where a dockbar might be.
		private static readonly ControlBarDockLocation[] DockedLocations = new ControlBarDockLocation[] {
			ControlBarDockLocation.Left,
			ControlBarDockLocation.Right,
			ControlBarDockLocation.Top,
			ControlBarDockLocation.Bottom
		};

		public TabDropTargets()
		{
		}

		/// <summary>
		/// Builds a list of all the drop targets for the specified document.
		/// </summary>
		/// <param name="sourceDockBar">Drag source.</param>
        /// <param name="doc">The document's runtime serial number.</param>
		public void Build(TabPanelDockBar sourceDockBar, uint doc)
		{
			Rects.Clear();

            // Try to get a reference to all the dockbars.
            var dockSites = TabPanelDockSites.FromDocument(RhinoDoc.FromRuntimeSerialNumber(doc));

            // Make sure we have a list of dock bars...
            var dockBars = TabPanelDockBars.GetDockBarList();

            // We only want to try to dock in visible dockbars.
            foreach (var item in dockBars)
            {
                var dockBar = item.Item2;
                var location = dockBar.DockLocation(doc);

                if (IsAutoHidden(dockSites, location))
                    continue;

                // A dock bar without a collection gets no content, so it is never a drop target.
                var content = dockBar.Collection != null ? dockBar.HasContent(doc) : null;

                if (!IsValidControl(content) || !dockBar.Visible(doc))
                    continue;

                RectangleF actualScreenRectangle = CreateDropTarget(content);

                // The source dock bar's own target is widened by 10 on its outer side so the tab
                // can still be dropped back onto it.
                if (sourceDockBar != null && sourceDockBar == dockBar)
                    actualScreenRectangle = CalculateDropTargetInSourceDockBar(location, actualScreenRectangle);

                Rects.Add(new Tuple<TabPanelDockBar, RectangleF>(dockBar, actualScreenRectangle));
            }

            // Without dock sites there are no auto-hide targets to add.
            if (dockSites == null)
                return;

            // Create drop targets for the invisible (auto hide) dockbars.
            AddInvisibleDockBarsToDropTargets(dockSites);
		}

        /// <summary>
        /// Tests if the dock site at the given location hides automatically.
        /// </summary>
        /// 
        /// <param name="dockSites">The dock sites of the document.</param>
        /// <param name="location">The location of the dockbar.</param>
        /// 
        /// <returns>
        /// <c>true</c> if the dockbar is docked in an auto-hiding dock site.
        /// </returns>
        private bool IsAutoHidden(TabPanelDockSites dockSites, ControlBarDockLocation location)
        {
			// If the dockbar is floating, there is no dock site.
            if (location == ControlBarDockLocation.Floating)
                return false;

			// We want to ignore auto-hiding dockbars...
            return dockSites?.FromControlBarDockLocation(location)?.AutoHide == true;
        }

        private bool IsValidControl(Control hasContent)
        {
            return hasContent != null && hasContent.Visible;
        }

        private RectangleF CreateDropTarget(Control content)
        {
            // Get the screen's location.
            var screenLocation = content.RectangleToScreen(RectangleF.FromSides(0, 0, content.Width, content.Height));

            return screenLocation;
        }

        private RectangleF CalculateDropTargetInSourceDockBar(ControlBarDockLocation location, RectangleF screenLocation)
        {
            // Adjust the dragBar target a little. The DragRectangle shrinks it.
            switch (location)
            {
                case ControlBarDockLocation.Top:
                case ControlBarDockLocation.Bottom:
                    return RectangleF.FromSides(screenLocation.Left, screenLocation.Top - 10, screenLocation.Right, screenLocation.Bottom);
                case ControlBarDockLocation.Left:
                    return RectangleF.FromSides(screenLocation.Left - 10, screenLocation.Top, screenLocation.Right, screenLocation.Bottom);
                case ControlBarDockLocation.Right:
                    return RectangleF.FromSides(screenLocation.Left, screenLocation.Top, screenLocation.Right + 10, screenLocation.Bottom);
                default:
                    return screenLocation;
            }
        }
        
		private void AddInvisibleDockBarsToDropTargets(TabPanelDockSites dockSites)
		{
			foreach (var dockLocation in DockedLocations)
			{
				// Get the corresponding dock site.
				var dockSite = dockSites.FromControlBarDockLocation(dockLocation);

				// We only want dockbars that will pop up when you hover over the dock site while dragging.
				// Since they are auto-hidden, we do not have the dockbars - but we do have the dock site!
				if (dockSite == null || !dockSite.AutoHide)
					continue;

				var control = dockSite.HasControl?.Content;
				var windowControl = control as AutoExpandDockSiteControl;
				// Only auto-expand site controls can supply targets for hidden dock bars.
				if (control == null || windowControl == null)
					continue;

                // Push the nested invisible targets onto the main collection.
				Rects.AddRange(windowControl.DropTargets());
			}
		}

		/// <summary>
		/// Tests if the screen point is contained in any of our drop targets.
		/// </summary>
        /// 
		/// <param name="screenPoint">The point to test, in screen coordinates.</param>
		/// 
		/// <returns>
		/// The dockbar that contains the point, or <c>null</c> if the point isn't in a dropzone.
		/// </returns>
		public Tuple<TabPanelDockBar, RectangleF> HitTest(PointF screenPoint)
		{
            // Find a match by checking all the targets against the point in screen coordinates.
            // Order does not imply anything except for the possible outliers here - Sidebars. This might be changed as a result of 
            // issues found through use.
			var normalResult = Rects.FirstOrDefault(item => item.Item2.Contains(screenPoint));

            try
            {
                // For a floating target, a floating window directly under the pointer is preferred
                // and raised, which handles stacked floating windows.
                if (IsNormalSidebar(normalResult))
                {
                    var overWindow = Window.FromPoint(screenPoint.ToEtoPoint()) as TabPanelDockBarFloatingForm;
                    if (overWindow?.DockBarInstance?.Collection != null)
                    {
                        overWindow.BringToFront();

                        var windowScreenLocation = overWindow.RectangleToScreen(RectangleF.FromSides(0, 0, overWindow.Width, overWindow.Height));

                        return new Tuple<TabPanelDockBar, RectangleF>(overWindow.DockBarInstance, windowScreenLocation);
                    }
                }
            }
            catch (ObjectDisposedException ex) 
            {
                // The window under the pointer may close during the drag, so this is logged and
                // the normal result is used.
                TabPanelUtilities.DumpException(ex);
            }
            catch (Exception ex)
            {
                // Log any unexpected exceptions.
                TabPanelUtilities.DumpException(ex);
			}

            return normalResult;
        }

        private bool IsNormalSidebar(Tuple<TabPanelDockBar, RectangleF> normalResult)
        {
            // Named a sidebar test, but it only checks whether the target dock bar is floating.
            return normalResult != null && normalResult.Item1.DockLocation(normalResult.Item1.Collection.DocumentRuntimeSerialNumber) == ControlBarDockLocation.Floating;
        }

        /// <summary>
		/// Clears all drop targets.
		/// </summary>
		public void Clear()
		{
			Rects.Clear();
		}
	}
}
