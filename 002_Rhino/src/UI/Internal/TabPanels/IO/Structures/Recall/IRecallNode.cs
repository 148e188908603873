/*
 * Tree node with an Id, a parent and a mutable list of children.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Structures.Recall
{
  interface IRecallNode
  {
    Guid Id { get; }
    IRecallNode Parent { get; }
    List<IRecallNode> Children { get; }
  }
}
