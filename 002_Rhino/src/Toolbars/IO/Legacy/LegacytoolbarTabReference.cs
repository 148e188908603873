/*
 * Pairs a toolbar reference with a RUI file reference. Both start as references converted from
 * Guid.Empty.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacytoolbarTabReference
    {
        public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = (LegacyRefResource<LegacyToolbar>)Guid.Empty;

        public LegacyRefResource<LegacyRuiFile> File { get; set; } = (LegacyRefResource<LegacyRuiFile>)Guid.Empty;
    }
}
