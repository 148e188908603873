/*
 * Holds a legacy dock site: the edge it occupies, an auto-hide flag and its list of docked bands.
 */
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using System.Collections.Generic;
namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyDockSite
    {
        public LegacyDockSiteLocation Location { get; set; } = LegacyDockSiteLocation.None;

        public bool AutoHide { get; set; } = false;

        /// <summary>
        /// The list is created once per site and is only changed in place, because the property has
        /// no setter.
        /// </summary>
        public List<LegacyDockedBand> Bands { get; } = new List<LegacyDockedBand>();

        public LegacyDockSite() { }

        public LegacyDockSite(LegacyDockSiteLocation location) { Location = location; }


        public override string ToString()
        {
            // Reports "Empty" when there are no bands, otherwise the count, for example "Dock Site
            // > 3x bands".
            if (Bands.Count == 0) return "Empty";

            return $"Dock Site > {Bands.Count}x bands";
        }
    }
}
