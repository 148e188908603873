/*
 * One entry in a legacy toolbar group: a toolbar reference with a name, version, sidebar id and
 * change tracking.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyToolbarGroupItem : ILegacyToolbarElement
    {
        public Guid Id { get; set; }

        public bool Modified { get; set; }

        public Guid SourceGuid { get; set; }

        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        /// <summary>
        /// Version starts at 0.0 rather than null.
        /// </summary>
        public Version Version { get; set; } = new Version(0,0);

        public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = LegacyRefResource<LegacyToolbar>.None;

        public Guid Sidebar { get; set; } 
    }
}
