/*
 * A legacy toolbar link element with an id, a modified flag, a source GUID, a localized name and a
 * link style.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Legacy
{
    internal  class LegacyLink : ILegacyToolbarElement, ILegacyGuid, ILegacyLocalisedText
    {
        public bool Modified { get; set; } = false;

        public Guid Id { get; set; } 

        public Guid SourceGuid { get; set; } = Guid.Empty;

        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        public LegacyLinkStyle Style { get; set; }

        /// <summary>
        /// Returns a new default link on each access.
        /// </summary>
        public static LegacyLink None =>new LegacyLink();

        public bool IsEmpty() => true;
        /// <summary>
        /// Returns "No Link" when Style is None and "Linked" for any other style.
        /// </summary>
        public override string ToString() => Style == LegacyLinkStyle.None ? "No Link" : "Linked";
    }
}
