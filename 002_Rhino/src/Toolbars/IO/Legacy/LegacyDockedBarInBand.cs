/*
 * Places one legacy dock bar into a band, together with its size share.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyDockedBarInBand : ILegacyGuid
    {
        public Guid Id { get; set; }

        /// <summary>
        /// The share starts at LegacyPercent(0.5f), and Ref starts as None until a bar is assigned.
        /// </summary>
        public LegacyPercent Size { get; set; } = new LegacyPercent(0.5f);

        public LegacyRefResource<LegacyDockBar> Ref { get; set; } = LegacyRefResource<LegacyDockBar>.None;
    }
}
