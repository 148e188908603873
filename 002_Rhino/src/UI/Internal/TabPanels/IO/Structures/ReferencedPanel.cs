/*
 * Stands for a panel held by id and plug-in id together with the name it is expected to have. It
 * has no children of its own, and Name and Children are read through GetReference. It cannot be
 * renamed or edited.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class ReferencedPanel : IToolbarOrPanel, IPluginDerivedNode, IReferencedNode<IToolbarOrPanel>, IEquatable<ReferencedPanel>
{
    /// <inheritdoc />
    public Icon? GetIconOrChildIcon(int size, bool darkMode) => null;

    /// <summary>
    /// Visible only while the container has this panel's Id selected.
    /// </summary>
    public bool IsVisible(ContainerData data) => data.SelectedId == Id;

    public Guid PlugInId { get; }
    public bool PlugInLoaded => false;
    public Guid Id { get; }
    public string ExpectedName { get; }
    /// <summary>
    /// The setter ignores its value, and the getter falls back to LocaleText.Empty.
    /// </summary>
    public LocaleText Name
    {
        get => GetReference()?.Name ?? LocaleText.Empty;
        set { }
    }
    public IReadOnlyList<IToolbarNode> Children => GetReference()?.Children ?? Array.Empty<IToolbarNode>();

    public IToolbarOrPanel? GetReference()
    {
        return null;
    }

    /// <summary>
    /// The parent of this toolbar or panel, never <c>null</c>.
    /// </summary>
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    public ReferencedPanel(Guid id, Guid pluginId, string expectedName)
    {
        Id = id;
        PlugInId = pluginId;
        ExpectedName = expectedName;
    }

    public bool TryRemove(IToolbarNode node) => false;

    public bool TryAdd(IToolbarNode node) => false;
    public bool TryInsertAt(IToolbarNode node, int index) => false;

    /// <summary>
    /// Both flags are ignored; the copy always keeps the same Id and PlugInId.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        return new ReferencedPanel(Id, PlugInId, ExpectedName);
    }


    /// <summary>
    /// Identity is the pair of PlugInId and Id; ExpectedName is not compared.
    /// </summary>
    public bool Equals(ReferencedPanel? data)
    {
        if (ReferenceEquals(this, data)) return true;
        if (data is null) return false;

        if (PlugInId != data.PlugInId) return false;
        if (Id != data.Id) return false;
        return true;
    }

    /// <summary>
    /// The equality mode is ignored; this always uses the plain id comparison.
    /// </summary>
    public bool Equals(IToolbarNode node, ToolbarEquality equality) => 
        node is ReferencedPanel panel && Equals(panel);

    public override bool Equals(object? other) => other is ReferencedPanel item && Equals(item);
    public bool Equals(IToolbarNode? other) => other is ReferencedPanel item && Equals(item);

    public override int GetHashCode() => this.GetIdHashCode();

    public override string ToString() => string.Format(Localization.LocalizeString("RefPanel {0}", 2202), ExpectedName);
}
