/*
 * Holds only a Guid identifier, which stays Guid.Empty until assigned.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyToolbarScript
    {
        public Guid Id { get; set; } = Guid.Empty;
    }
}
