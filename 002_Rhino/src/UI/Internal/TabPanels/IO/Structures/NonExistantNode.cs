/*
 * A placeholder node used as the parent of detached toolbars, items and groups. It has an empty id
 * and name, no parent and no children, ignores assignments to Name and Parent, and rejects every
 * add, insert and remove. Any two instances compare equal.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed record NonExistantNode :
    IToolbarNode,
    IToolbarEquatable<IToolbarNode>
{
    private readonly LocaleText _localeText;

    public NonExistantNode()
    {
        _localeText = LocaleText.Empty;
    }

    /// <summary>
    /// Copy constructor used by record with-expressions; it keeps the name.
    /// </summary>
    private NonExistantNode(NonExistantNode original)
    {
        _localeText = original._localeText;
    }

    public Guid Id => Guid.Empty;

    private LocaleText PrivateName => _localeText;

    public LocaleText Name
    {
        get => PrivateName;
        set { }
    }

    public IToolbarNode? Parent { get => null; set { } }

    public IReadOnlyList<IToolbarNode> Children => Array.Empty<IToolbarNode>();

    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
        => new NonExistantNode();

    public bool TryRemove(IToolbarNode node)
        => false;

    public bool TryAdd(IToolbarNode node)
        => false;

    public bool TryInsertAt(IToolbarNode node, int index)
        => false;

    /// <summary>
    /// Any non-null placeholder counts as equal, whatever its fields.
    /// </summary>
    public bool Equals(NonExistantNode? data)
        => data is not null;

    public bool Equals(IToolbarNode? node, ToolbarEquality equality)
        => node is NonExistantNode;

    public bool Equals(NonExistantNode? data, ToolbarEquality equality = ToolbarEquality.Deep)
        => data is not null;

    public bool Equals(IToolbarNode? other)
        => other is NonExistantNode;

    /// <summary>
    /// Every placeholder has the empty id, so all of them produce the same hash.
    /// </summary>
    public override int GetHashCode()
        => this.GetIdHashCode();
}
