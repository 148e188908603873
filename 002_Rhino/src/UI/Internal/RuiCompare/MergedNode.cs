using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// View-facing merged node. Carries the per-node <see cref="DiffStatus"/>
  /// (already rolled up from descendants), the per-attribute <see cref="PropertyDiff"/>
  /// cells, and the back-references to the originating <see cref="CompareNode"/>s.
  /// </summary>
  internal sealed class MergedNode
  {
    /// <summary>
    /// Old or New is null for nodes that exist on only one side; Status is already rolled up from
    /// the children.
    /// </summary>
    public MergedNode(
      CompareNodeKind kind,
      Guid key,
      string label,
      CompareNode oldNode,
      CompareNode newNode,
      DiffStatus status,
      IReadOnlyList<PropertyDiff> propertyDiffs,
      IReadOnlyList<MergedNode> children)
    {
      Kind = kind;
      Key = key;
      Label = label ?? string.Empty;
      Old = oldNode;
      New = newNode;
      Status = status;
      PropertyDiffs = propertyDiffs ?? Array.Empty<PropertyDiff>();
      Children = children ?? Array.Empty<MergedNode>();
    }

    public CompareNodeKind Kind { get; }
    public Guid Key { get; }
    public string Label { get; }
    public CompareNode Old { get; }
    public CompareNode New { get; }
    public DiffStatus Status { get; }
    public IReadOnlyList<PropertyDiff> PropertyDiffs { get; }
    public IReadOnlyList<MergedNode> Children { get; }

    public override string ToString()
      => $"{Status} {Kind} '{Label}' ({Key})";
  }
}
