/*
 * Plain property holder for a legacy dock bar's docking, orientation, visibility, floating and
 * position state, with its name.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using Eto.Forms;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyDockBarInfo : ILegacyToolbarElement, ILegacyGuid
    {
        public Guid Id { get; set; }

        public bool Modified { get; set; }

        public Guid SourceGuid { get; set; }

        public int DpiScale { get; set; }

        public bool DockBar { get; set; }

        public bool Docking { get; set; }

        public bool Horizontal { get; set; }

        public bool Visible { get; set; }

        public bool Floating { get; set; }

        public LegacyMruFloatStyle MruFloatStyle { get; set; }

        public int BarId { get; set; }

        public int MruWidth { get; set; }

        public Eto.Drawing.PointF PointPosition { get; set; }

        public Eto.Drawing.PointF FloatPoint { get; set; }

        public Eto.Drawing.RectangleF MruDockBounds { get; set; }

        public int DockLocationU { get; set; }

        public Eto.Drawing.PointF DockLocation { get; set; }

        public Eto.Drawing.Size FloatSize { get; set; }

        /// <summary>
        /// Name starts as LegacyLocaleText.Default rather than null.
        /// </summary>
        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        /// <summary>
        /// None builds a new instance on each access, so changing one result does not affect
        /// another. Its Guids are empty, its numbers are zero and its flags are false.
        /// </summary>
        public static LegacyDockBarInfo None => new LegacyDockBarInfo();
    }
}
