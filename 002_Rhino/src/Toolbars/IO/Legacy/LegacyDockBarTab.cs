/*
 * Holds one tab of a legacy dock bar: its localized name, display style, tab type, selected item
 * and torn-off state, plus the toolbars and panels the tab references. The references live in
 * private dictionaries and are exposed read-only, so additions go through TryAddToolbar and
 * TryAddPanel, which reject null and duplicate keys.
 */
using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Legacy;

internal class LegacyDockBarTab
{
    /// <summary>
    /// The name of this dockbar tab
    /// </summary>
    public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

    /// <summary>
    /// The kind of items this tab allows
    /// </summary>
    public LegacyItemDisplayStyle DisplayStyle { get; set; }

    public LegacyTabType Type { get; set; } = LegacyTabType.None;

    public bool CanBeEmpty { get; set; } = false;

    public Guid SelectedItem { get; set; } = Guid.Empty;

    public bool TornOff { get; set; } = false;

    /// <summary>
    /// Keyed by the referenced toolbar's Id rather than by the tab reference, so two references to
    /// the same toolbar cannot both be stored.
    /// </summary>
    private Dictionary<Guid, LegacytoolbarTabReference> InternalToolbars { get; } = new();
    private Dictionary<Guid, LegacyPanelReference> InternalPanels { get; } = new();

    public IReadOnlyDictionary<Guid, LegacytoolbarTabReference> Toolbars => InternalToolbars;
    public IReadOnlyDictionary<Guid, LegacyPanelReference> Panels => InternalPanels;

    public bool TryAddPanel(LegacyPanelReference? reference)
    {
        if (reference is null)
            return false;

        // The first reference with a given Id wins; a later duplicate returns false and is not
        // stored.
        if (InternalPanels.ContainsKey(reference.Id))
            return false;

        InternalPanels.Add(reference.Id, reference);
        return true;
    }

    public bool TryAddToolbar(LegacytoolbarTabReference? reference)
    {
        if (reference == null)
            return false;

        if (InternalToolbars.ContainsKey(reference.Toolbar.Id))
            return false;

        InternalToolbars.Add(reference.Toolbar.Id, reference);
        return true;
    }
}
