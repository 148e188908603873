/*
 * Groups child IGuid objects under the container's own Id and records the Guid of the host it
 * belongs to.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyPanelContainer : IGuid
    {
        public Guid Id { get; set; }
        public Guid HostId { get; set; }
        public List<IGuid> Children { get; set; } = new List<IGuid>();
    }
}
