/*
 * Tree node for toolbar structures: it is named and parented, its read-only children change only
 * through Try methods that report success, and it can be copied with or without children, keeping
 * Ids by default.
 */
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  interface IToolbarNode   : IToolbarEquatable<IToolbarNode>, IGuid
  {
    LocaleText Name { get; set; }
    IToolbarNode Parent { get; set; }
    IReadOnlyList<IToolbarNode> Children { get; }

    bool TryRemove(IToolbarNode node);
    bool TryAdd(IToolbarNode node);
    bool TryInsertAt(IToolbarNode node, int index);

    IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true);
  };
}
