/*
 * Holds only a Guid identity, which is set by the constructor and can be replaced later through
 * Id.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyContainersHost : IGuid
    {
        public Guid Id { get; set; }

        public LegacyContainersHost(Guid id)
        {
            Id = id;
        }
    }
}
