/*
 * Records a referenced RUI file by id and source string, along with its diff data.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyReferencedRuiFile
    {
        public Guid Id { get; set; }

        public string Source { get; set; } = string.Empty;

        /// <summary>
        /// The diff data is created once per instance and has no setter, so it can only be changed
        /// in place.
        /// </summary>
        public LegacyDiffData DiffData { get; } = new LegacyDiffData();
    }
}
