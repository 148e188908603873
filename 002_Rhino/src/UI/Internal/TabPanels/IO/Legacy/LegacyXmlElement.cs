/*
 * Describes a legacy dock bar: its name, a single tab holding toolbar and panel references, its
 * placement, and Guids recording where it came from. LegacyDockBarPlacement groups the docked and
 * floating positions and sizes, the dock locations and the visibility flag used to place the bar.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyDockBar : ILegacyToolbarElement, IGuid
    {
        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;
        /// <summary>
        /// Each dock bar owns exactly one tab object, created with the bar; the property is
        /// get-only, so it cannot be swapped.
        /// </summary>
        public LegacyDockBarTab Tabs { get; } = new LegacyDockBarTab();
        public LegacyDockBarPlacement Placement { get; set; } = LegacyDockBarPlacement.Default;
        public bool Modified { get; set; } = false;
        public Guid Id { get; set; }
        public Guid SourceGuid { get; set; }
        public Guid SourceFileGuid { get; set; }
        public Guid SourceGroup { get; set; }
        public LegacyRefResource<LegacyRuiFile> SourceGroupFile { get; set; } = LegacyRefResource<LegacyRuiFile>.None;
        public bool Unmanaged { get; set; } = false;
        /// <summary>
        /// A DockStyle property also exists on Placement; the two are separate values and nothing
        /// here keeps them in step.
        /// </summary>
        public LegacyDockStyle DockStyle { get; set; }
    }

    internal class LegacyDockBarPlacement
    {
        /// <summary>
        /// Returns a new instance on each read, so changing one bar's default placement never
        /// alters another's.
        /// </summary>
        public static LegacyDockBarPlacement Default => new LegacyDockBarPlacement();
        public LegacyDockLocation DockLocation { get; set; }
        public LegacyDockLocation RecentDockLocation { get; set; }
        public LegacyDockStyle DockStyle { get; set; }
        public Eto.Drawing.Point FloatPoint { get; set; } = new Eto.Drawing.Point(0, 0);
        public Eto.Drawing.Size FloatSize { get; set; } = new Eto.Drawing.Size(0, 0);
        public Eto.Drawing.Size DockBandSize { get; set; } = new Eto.Drawing.Size(0, 0);
        public Eto.Drawing.Size DockBandItemSize { get; set; }
        public Guid DockBarId { get; set; }
        public Eto.Drawing.PointF DockedPlacement { get; set; }
        public bool Visible { get; set; } = true;
    }
}
