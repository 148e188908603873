/*
 * Stands for a toolbar that lives in another RUI file, named by the source file's id and the
 * toolbar's id. Each time Name or Children is read, GetReference looks the file up in the global
 * RUI cache and then finds the toolbar inside it, so the results track whatever the cache holds.
 * The reference has no plug-in and cannot be edited.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class ReferencedToolbar : IToolbarOrPanel, IPluginDerivedNode, IReferencedNode<IToolbarOrPanel>, IEquatable<ReferencedToolbar>
{
    /// <inheritdoc />
    public Icon? GetIconOrChildIcon(int size, bool darkMode) => null;

    /// <summary>
    /// Visible only while the container has this toolbar's Id selected.
    /// </summary>
    public bool IsVisible(ContainerData data) => data.SelectedId == Id;

    public Guid PlugInId => Guid.Empty;
    public bool PlugInLoaded => false;
    public Guid SourceFileId { get; }
    public Guid Id { get; }
    public LocaleText Name
    {
        get => GetReference()?.Name ?? LocaleText.Empty;
        set { }
    }

    /// <summary>
    /// Always empty, because no constructor sets it.
    /// </summary>
    public string ExpectedName { get; } = string.Empty;
    /// <summary>
    /// The parent of this toolbar or panel, never <c>null</c>.
    /// </summary>
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public IReadOnlyList<IToolbarNode> Children => GetReference()?.Children ?? Array.Empty<IToolbarNode>();

    /// <summary>
    /// Returns null when the source file is not cached, or when it has no NewToolBar with this Id.
    /// </summary>
    public IToolbarOrPanel? GetReference()
    {
        if (!RuiCache.GlobalInstance.TryGetRuiFile(SourceFileId, out var file)) return null;
        return file.TryGetChild(Id, out NewToolBar? toolbar) ? toolbar : null;
    }

    public ReferencedToolbar(Guid toolbarId, Guid sourceFileId)
    {
        Id = toolbarId;
        SourceFileId = sourceFileId;
    }

    public bool TryRemove(IToolbarNode node) => false;
    public bool TryAdd(IToolbarNode node) => false;
    public bool TryInsertAt(IToolbarNode node, int index) => false;

    /// <summary>
    /// Both flags are ignored; the copy points at the same toolbar and file.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        return new ReferencedToolbar(Id, SourceFileId);
    }

    public bool Equals(ReferencedToolbar toolbar) => Equals(toolbar, ToolbarEquality.Deep);
    public bool Equals(IToolbarNode node, ToolbarEquality equality) =>
        node is ReferencedToolbar toolbar && Equals(toolbar, equality);

    public bool Equals(ReferencedToolbar toolbar, ToolbarEquality equality)
    {
        if (ReferenceEquals(this, toolbar)) return true;
        if (toolbar is null) return false;

        // References to different source files are never equal.
        if (SourceFileId != toolbar.SourceFileId) return false;

        if (!equality.HasFlag(ToolbarEquality.Id) && Id != toolbar.Id)
            return false;

        return true;
    }

    public override bool Equals(object? other) => other is ReferencedToolbar item && Equals(item);
    public bool Equals(IToolbarNode? other) => other is ReferencedToolbar item && Equals(item);

    public override int GetHashCode() => this.GetIdHashCode();

    /// <summary>
    /// Name resolves through the cache, so an unresolved reference prints an empty name.
    /// </summary>
    public override string ToString() => string.Format(Localization.LocalizeString("RefToolbar {0}", 2203), Name);
}
