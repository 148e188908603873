/*
 * Describes one dock-bar tab. It keeps toolbar references and panel references in one keyed
 * collection, so a Guid can appear at most once across both kinds. The typed Toolbars and Panels
 * lists are filtered out of that collection.
 */
using Rhino.UI.Internal.TabPanels.IO.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal class LegacyDockBarTab
    {
        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;
        public LegacyTabType Type { get; set; }
        public LegacyItemDisplayStyle DisplayStyle { get; set; }
        public Guid SelectedItem { get; set; } = Guid.Empty;
        public bool CanBeEmpty { get; set; } = false;
        public ListDictionary<ILegacyReference> ToolbarsAndPanels { get; } = new ListDictionary<ILegacyReference>(0);

        /// <summary>
        /// Builds a new list on every read by filtering the shared collection, so changes to the
        /// returned list never reach ToolbarsAndPanels.
        /// </summary>
        public IReadOnlyList<LegacyToolbarReference> Toolbars => ToolbarsAndPanels.Values.OfType<LegacyToolbarReference>().ToList();
        public IReadOnlyList<LegacyPanelReference> Panels => ToolbarsAndPanels.Values.OfType<LegacyPanelReference>().ToList();

        public bool TornOff { get; set; } = false;
        public bool TryAddPanel(LegacyPanelReference? reference)
        {
            if (reference == null) return false;
            // A panel is keyed by its own Id. A duplicate is refused rather than overwritten,
            // including a toolbar already stored under the same Guid.
            if (ToolbarsAndPanels.ContainsKey(reference.Id)) return false;
            ToolbarsAndPanels.Add(reference.Id, reference);
            return true;
        }

        public bool TryAddToolbar(LegacyToolbarReference? reference)
        {
            if (reference == null) return false;
            // A toolbar is keyed by the Id of the referenced toolbar, not by any Id of the
            // reference object.
            if (ToolbarsAndPanels.ContainsKey(reference.Toolbar.Id)) return false;
            ToolbarsAndPanels.Add(reference.Toolbar.Id, reference);
            return true;
        }
    }
}
