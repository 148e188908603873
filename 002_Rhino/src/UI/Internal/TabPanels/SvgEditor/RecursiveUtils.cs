/*
 * Walks a document's relationship tree depth first from its root, visiting each node before its
 * children and acting on elements of the requested type. One overload visits every match and can
 * skip a match's children; the other stops at the first element whose action returns true.
 */
using System;

using Rhino.UI.Internal.TabPanels.SvgEditor.Data;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  static class RecursiveUtils
  {
    public static void PerformRecursive<TElement>(ISvgDocument doc, Action<TElement> action, Func<TElement, bool> filter = null)
      where TElement : InteractiveSvgObject
    {
      if (doc == null)
      {
        return;
      }

      if (action == null)
      {
        return;
      }

      PerformRecursive(doc.Tree, doc.TreeRoot, action, filter);
    }

    private static void PerformRecursive<TElement>(SvgRelationshipTree tree, SvgNode node, Action<TElement> action, Func<TElement, bool> filter = null)
      where TElement : InteractiveSvgObject
    {
      // A node whose id has no element is skipped along with its whole subtree.
      if (!tree.TryGetElementById(node.Id, out InteractiveSvgObject parent))
      {
        return;
      }

      if (parent is TElement bg)
      {
        action(bg);
        // The filter runs after the action, so a match is still processed, but its children are
        // skipped when the filter returns true.
        if (filter != null)
        {
          if (filter(bg))
          {
            return;
          }
        }
      }

      // Elements of other types are not acted on, but their children are still searched.
      foreach (var child in node.Children)
      {
        PerformRecursive(tree, child, action, filter);
      }
    }

    public static bool PerformRecursive<TElement>(ISvgDocument doc, Func<TElement, bool> action)
      where TElement : InteractiveSvgObject
    {
      if (doc == null)
      {
        return false;
      }

      if (action == null)
      {
        return false;
      }

      return PerformRecursive(doc.Tree, doc.TreeRoot, action);
    }

    private static bool PerformRecursive<TElement>(SvgRelationshipTree tree, SvgNode node, Func<TElement, bool> action)
      where TElement : InteractiveSvgObject
    {
      if (!tree.TryGetElementById(node.Id, out InteractiveSvgObject parent))
      {
        return false;
      }

      if (parent is TElement bg)
      {
        // A true result ends the search and is passed back up through every caller.
        if (action(bg))
        {
          return true;
        }
      }

      foreach (var child in node.Children)
      {
        if (PerformRecursive(tree, child, action))
        {
          return true;
        }
      }

      return false;
    }
  }
}
