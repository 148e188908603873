/*
 * Refers to a panel by its Id, its plug-in's Id and a name, without holding the panel itself.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyPanelReference : ILegacyReference, IGuid
    {
        public Guid Id { get; set; }
        public Guid PlugInId { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
