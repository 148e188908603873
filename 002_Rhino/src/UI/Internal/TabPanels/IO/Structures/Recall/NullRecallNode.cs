using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall;

/// <summary>
/// Helps a node pattern recognize that the <see cref="IToolbarNode"/> to be replicated is null.
/// </summary>
internal sealed class NullRecallNode
    : IRecallNode
{
    /// <summary>
    /// A null source has no id of its own, so this placeholder always reports the empty id.
    /// </summary>
    public Guid Id => Guid.Empty;

    public IRecallNode? Parent { get; }

    public List<IRecallNode> Children { get; }

    /// <summary>
    /// The parent is kept so a changed node found below this one can still be swapped into the
    /// tree.
    /// </summary>
    public NullRecallNode( IRecallNode? node = null )
    {
        Children = new List<IRecallNode>();
        Parent = node;
    }
}
