/*
 * Represents a leaf panel entry, optionally tied to a panel definition and the plug-in it comes
 * from. The constructors chain from the longest to the shortest form, so each one sets Id and an
 * empty child list. Add, insert and remove always refuse. The icon is read from the definition,
 * and copies pass the same definition on.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class PanelItem : IToolbarOrPanel, IPluginDerivedNode, IEquatable<PanelItem>
{
    public Guid PlugInId { get; }
    public bool PlugInLoaded { get; set; }
    public Guid Id { get; }
    public LocaleText Name { get; set; } = LocaleText.Default;
    /// <summary>
    /// The parent of this toolbar or panel, never <c>null</c>.
    /// </summary>
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public IReadOnlyList<IToolbarNode> Children { get; }

    private INewPanelDefinition? Definition { get; }

    /// <summary>
    /// Definition is set only here; items built with the other constructors have no definition and
    /// therefore no icon.
    /// </summary>
    public PanelItem(INewPanelDefinition definition, Guid pluginId, Guid id) : this(pluginId, id)
    {
        Definition = definition;
    }

    public PanelItem(Guid pluginId, Guid id) : this(id)
    {
        PlugInId = pluginId;
    }

    public PanelItem(Guid id)
    {
        Id = id;
        Children = new List<IToolbarNode>();
    }

    /// <inheritdoc />
    public Icon? GetIconOrChildIcon(int size, bool darkMode)
    {
        // Size and darkMode are ignored; this returns null when no definition was given.
        return Definition?.Icon;
    }

    /// <summary>
    /// The ! only silences the nullable warning, so a null definition is passed to the copy as it
    /// is.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        // The copy keeps the plug-in id, definition, name and loaded flag.
        return new PanelItem(Definition!, PlugInId, maintainIds ? Id : Guid.NewGuid()) { Name = Name.ReturnCopy(), PlugInLoaded = PlugInLoaded };
    }

    public bool TryRemove(IToolbarNode node) => false;

    public bool TryAdd(IToolbarNode node) => false;
    public bool TryInsertAt(IToolbarNode node, int index) => false;

    public override string ToString() => string.Format(Localization.LocalizeString("Panel ({0})", 2201), Name);

    public bool Equals(PanelItem item) => Equals(item, ToolbarEquality.Deep);
    public bool Equals(IToolbarNode node, ToolbarEquality equality) => node is PanelItem item && Equals(item, equality);


    /// <summary>
    /// The loaded flag is checked first, then the shared comparison with ordinal string matching.
    /// </summary>
    public bool Equals(PanelItem item, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, item)) return true;
        if (!PlugInLoaded.Equals(item.PlugInLoaded)) return false;
        if (!this.IsEqualTo(item, equality, StringComparison.Ordinal)) return false;
        return true;
    }

    public override bool Equals(object? other) => other is PanelItem item && Equals(item);
    public bool Equals(IToolbarNode? other) => other is PanelItem item && Equals(item);

    public override int GetHashCode() => this.GetIdHashCode();
}
