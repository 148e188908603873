using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// Merges two <see cref="CompareNode"/> trees into a single <see cref="MergedNode"/>
  /// tree. Children are paired per level:
  ///
  ///   1. <b>Key wins.</b> For any two siblings of the same kind with the same
  ///      non-empty key the relationship is trusted even if every other attribute
  ///      differs, so renames and text changes show as <c>Different</c> rather
  ///      than as removed + added.
  ///
  ///   2. <b>Fallbacks.</b> Keyless Menus pair by Label; Macros pair by their
  ///      "Slot" property.
  /// </summary>
  internal static class CompareTreeBuilder
  {
    public const string OrderProperty = "Order";

    /// <summary>
    /// <paramref name="includeOrder"/> = false strips the <c>Order</c> property
    /// from both sides before the per-property diff.
    /// </summary>
    public static MergedNode Merge(CompareNode oldRoot, CompareNode newRoot, bool includeOrder)
      => MergePair(oldRoot, newRoot, includeOrder);

    private static MergedNode MergePair(CompareNode oldNode, CompareNode newNode, bool includeOrder)
    {
      // The new side wins for kind, key and label, falling back to the old side for nodes that
      // exist only there.
      var kind = newNode?.Kind ?? oldNode?.Kind ?? CompareNodeKind.File;
      var key = newNode?.Key ?? oldNode?.Key ?? Guid.Empty;
      // An empty new label falls back to the old one so removed or blanked items keep a readable
      // name.
      var label = !string.IsNullOrEmpty(newNode?.Label) ? newNode.Label : (oldNode?.Label ?? string.Empty);

      // Property diffs and children are built before RollUp because the status depends on both.
      var props = BuildPropertyDiffs(oldNode, newNode, includeOrder);
      var children = MergeChildren(oldNode, newNode, includeOrder);
      var status = RollUp(oldNode, newNode, props, children);

      return new MergedNode(kind, key, label, oldNode, newNode, status, props, children);
    }

    /// <summary>
    /// Bubble-up rule:
    ///
    ///   - Only in new → <c>OnlyNew</c>
    ///   - Only in old → <c>OnlyOld</c>
    ///   - Both present:
    ///       * No diff anywhere          → <c>Same</c>
    ///       * Diffs exist but every diff is a "better data in new" signal
    ///         (e.g. Name / ButtonText Old=empty New=filled) AND no child
    ///         is Different / OnlyOld / OnlyNew → <c>BetterDataInNew</c>
    ///       * Otherwise                 → <c>Different</c>
    /// </summary>
    private static DiffStatus RollUp(
      CompareNode oldNode,
      CompareNode newNode,
      IReadOnlyList<PropertyDiff> propertyDiffs,
      IReadOnlyList<MergedNode> children)
    {
      if (newNode == null) return DiffStatus.OnlyOld;
      if (oldNode == null) return DiffStatus.OnlyNew;

      bool anyPropDiff = propertyDiffs.Any(p => !p.Equal);
      // BetterDataInNew children count here, so such a parent cannot be Same, though it can still
      // roll up to BetterDataInNew.
      bool anyChildDiff = children.Any(c => c.Status != DiffStatus.Same);

      if (!anyPropDiff && !anyChildDiff)
        return DiffStatus.Same;

      // "Better data in new": every differing property is a known text-fill signal,
      // and no child is Different / OnlyOld / OnlyNew.
      bool propsAllBetter = propertyDiffs.Where(p => !p.Equal).All(p => p.BetterDataInNew);
      bool childrenAllSame = children.All(c => c.Status == DiffStatus.Same || c.Status == DiffStatus.BetterDataInNew);
      if (propsAllBetter && childrenAllSame)
        return DiffStatus.BetterDataInNew;

      return DiffStatus.Different;
    }

    private static IReadOnlyList<PropertyDiff> BuildPropertyDiffs(CompareNode oldNode, CompareNode newNode, bool includeOrder)
    {
      var oldList = FilterOrder(oldNode?.Properties, includeOrder);
      var newList = FilterOrder(newNode?.Properties, includeOrder);

      // First-wins index per side so duplicate attribute names don't blow
      // up the merge. Both sides use the same rule.
      var oldMap = ToFirstWinsMap(oldList);
      var newMap = ToFirstWinsMap(newList);

      // Union of names preserving old-then-new ordering for stable rendering.
      var orderedNames = new List<string>();
      var seen = new HashSet<string>(StringComparer.Ordinal);
      // Old names come first and new-only names follow, so the display order is stable between
      // runs.
      foreach (var p in oldList) if (seen.Add(p.Name)) orderedNames.Add(p.Name);
      foreach (var p in newList) if (seen.Add(p.Name)) orderedNames.Add(p.Name);

      var diffs = new List<PropertyDiff>(orderedNames.Count);
      foreach (var name in orderedNames)
      {
        var oldValue = oldMap.TryGetValue(name, out var ov) ? ov : null;
        var newValue = newMap.TryGetValue(name, out var nv) ? nv : null;
        diffs.Add(new PropertyDiff(name, oldValue, newValue));
      }
      return diffs;
    }

    private static Dictionary<string, string> ToFirstWinsMap(IReadOnlyList<CompareProperty> props)
    {
      // When a name repeats on one side, the first value is kept and later ones are ignored.
      var map = new Dictionary<string, string>(StringComparer.Ordinal);
      foreach (var p in props)
        if (!map.ContainsKey(p.Name))
          map[p.Name] = p.Value;
      return map;
    }

    private static IReadOnlyList<CompareProperty> FilterOrder(IReadOnlyList<CompareProperty> props, bool includeOrder)
    {
      if (props == null) return Array.Empty<CompareProperty>();
      if (includeOrder) return props;
      // Removing Order on both sides means a pure reorder reports Same when includeOrder is false.
      return props.Where(p => !string.Equals(p.Name, OrderProperty, StringComparison.Ordinal)).ToList();
    }

    /// <summary>
    /// Pairs each old child with an unused new child (see <see cref="FindNewMatch"/>).
    /// Unmatched old children are returned as OnlyOld; unmatched new children
    /// are returned as OnlyNew.
    /// </summary>
    private static IReadOnlyList<MergedNode> MergeChildren(CompareNode oldNode, CompareNode newNode, bool includeOrder)
    {
      var oldChildren = oldNode?.Children ?? Array.Empty<CompareNode>();
      var newChildren = newNode?.Children ?? Array.Empty<CompareNode>();
      if (oldChildren.Count == 0 && newChildren.Count == 0)
        return Array.Empty<MergedNode>();

      // Each new child pairs at most once; old children are matched greedily in their order, so
      // the earliest old child takes the first fitting candidate.
      var consumed = new bool[newChildren.Count];
      var merged = new List<MergedNode>();

      foreach (var oldChild in oldChildren)
      {
        int matchIdx = FindNewMatch(oldChild, newChildren, consumed);
        if (matchIdx >= 0)
        {
          consumed[matchIdx] = true;
          merged.Add(MergePair(oldChild, newChildren[matchIdx], includeOrder));
        }
        else
        {
          merged.Add(MergePair(oldChild, null, includeOrder));
        }
      }

      // New-only children are appended after all old ones, so they appear at the end, not where
      // they sit in the new tree.
      for (int j = 0; j < newChildren.Count; j++)
      {
        if (!consumed[j])
          merged.Add(MergePair(null, newChildren[j], includeOrder));
      }

      return merged;
    }

    /// <summary>
    /// Find the new child to pair with an old child:
    ///   1. Strict Kind + non-empty Key match.
    ///   2. Keyless Menu pair with the same Label.
    ///   3. Macro slot pair (same "Slot" property value).
    /// </summary>
    private static int FindNewMatch(CompareNode oldChild, IReadOnlyList<CompareNode> newChildren, bool[] consumed)
    {
      // Pass 1: key match
      if (oldChild.Key != Guid.Empty)
      {
        for (int j = 0; j < newChildren.Count; j++)
        {
          // Every pass skips consumed slots, so an earlier pairing is never stolen.
          if (consumed[j]) continue;
          var n = newChildren[j];
          // Kind must also match, so the same key on different kinds never pairs.
          if (n.Kind == oldChild.Kind && n.Key == oldChild.Key)
            return j;
        }
      }

      // Pass 2: keyless Menu pairing by Label.
      if (oldChild.Kind == CompareNodeKind.Menu && oldChild.Key == Guid.Empty)
      {
        for (int j = 0; j < newChildren.Count; j++)
        {
          if (consumed[j]) continue;
          var n = newChildren[j];
          // Both sides must be keyless; a keyed menu never pairs by label.
          if (n.Kind == CompareNodeKind.Menu && n.Key == Guid.Empty && string.Equals(n.Label, oldChild.Label, StringComparison.Ordinal))
            return j;
        }
      }

      // Pass 3: Macro slot pairing — covers both keyed and keyless Macros, so a
      // keyed Macro whose key changed still pairs by its slot instead of
      // showing as a false add + remove.
      if (oldChild.Kind == CompareNodeKind.Macro)
      {
        var slot = SlotOf(oldChild);
        // A macro without a Slot property cannot pair by slot and ends up as removed or added.
        if (slot != null)
        {
          for (int j = 0; j < newChildren.Count; j++)
          {
            if (consumed[j]) continue;
            var n = newChildren[j];
            if (n.Kind == CompareNodeKind.Macro && string.Equals(SlotOf(n), slot, StringComparison.Ordinal))
              return j;
          }
        }
      }

      return -1;
    }

    /// <summary>Returns the "Slot" property value of a Macro child, or null when absent.</summary>
    private static string SlotOf(CompareNode node)
    {
      foreach (var p in node.Properties)
        if (string.Equals(p.Name, "Slot", StringComparison.Ordinal))
          return p.Value;
      return null;
    }
  }
}
