/*
 * Provides the structural equality, name comparison and Id-based hashing shared by the toolbar
 * node types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal static class ToolbarNodeExtensions
  {
    /// <summary>
    /// Ids are compared only when equality has the Id flag. Names then go through TextEquals with
    /// Ordinal by default, which overrides the case-insensitive default of TextEquals. Children are
    /// matched pairwise in order, and each pair recurses through the child's own Equals(node,
    /// equality). So two nodes with swapped children differ, and a null left child ends the walk
    /// with false.
    /// </summary>
    public static Boolean IsEqualTo(this IToolbarNode left, IToolbarNode right, ToolbarEquality equality, StringComparison comparison = StringComparison.Ordinal)
    {
      if (ReferenceEquals(objA: left, objB: right))
      {
        return true;
      }

      if (left is null)
      {
        return false;
      }

      if (right is null)
      {
        return false;
      }

      if (equality.HasFlag(ToolbarEquality.Id))
      {
        if (!left.Id.Equals(right.Id))
        {
          return false;
        }
      }

      if (!TextEquals(left.Name, right.Name, comparison))
      {
        return false;
      }

      IReadOnlyList<IToolbarNode> leftChildren = left.Children;
      IReadOnlyList<IToolbarNode> rightChildren = right.Children;

      if (leftChildren.Count != rightChildren.Count)
      {
        return false;
      }

      for (int i = 0; i < leftChildren.Count; ++i)
      {
        var leftChild = leftChildren[i];
        var rightChild = rightChildren[i];

        if (leftChild is null)
        {
          return false;
        }

        if (!leftChild.Equals(rightChild, equality: equality))
        {
          return false;
        }
      }

      return true;
    }

    public static Boolean TextEquals(this LocaleText left, LocaleText right, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
    {
      if (ReferenceEquals(objA: left, objB: right))
      {
        return true;
      }

      // A null name and an empty one count as the same, so null against empty returns true.
      var leftIsEmpty = left is null || left.IsEmpty();
      var rightIsEmpty = right is null || right.IsEmpty();

      if (leftIsEmpty && rightIsEmpty)
      {
        return true;
      }

      if (leftIsEmpty && !rightIsEmpty)
      {
        return false;
      }

      if (!leftIsEmpty && rightIsEmpty)
      {
        return false;
      }

      return left.Equals(right, comparison);
    }

    public static Int32 GetIdHashCode(this IToolbarNode node)
    {
      if (node is null)
      {
        return -1;
      }

      return node.Id.GetHashCode();
    }
  }
}
