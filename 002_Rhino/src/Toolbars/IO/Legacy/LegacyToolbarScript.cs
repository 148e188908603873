/*
 * A legacy toolbar script identified only by its id, which starts empty.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyToolbarScript
    {
        public Guid Id { get; set; } = Guid.Empty;
    }
}
