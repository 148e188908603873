using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall;

/// <summary>
/// Replicates the id of an <see cref="IToolbarNode"/>.
/// </summary>
internal sealed class UnchangedNode
    : IRecallNode
{
    /// <inheritdoc/>
    public Guid Id { get; }
    /// <inheritdoc/>
    public IRecallNode? Parent { get; }
    /// <inheritdoc/>
    public List<IRecallNode> Children { get; }

    /// <summary>
    /// Children start empty; only RecallRecord.CreateTree fills the first level below the root.
    /// </summary>
    public UnchangedNode( IToolbarNode node, IRecallNode? parent )
    {
        Id = node.Id;
        Parent = parent;
        Children = new List<IRecallNode>();
    }
}
