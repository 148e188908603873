/*
 * Represents a container with no docking orientation that keeps toolbars and panels in an ordered
 * list, plus a placement rectangle. One constructor ties it to a WorkspaceData parent, another
 * keeps the placeholder parent, and the id constructor keeps a given id for copying. Children can
 * be appended, inserted at an index or removed by equality. ReturnCopy keeps the id and appends
 * the copies from Copier.CopyMany.
 */
using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures
{
  internal sealed class UnOrientatedContainerData : IToolbarNode
  {
    #region Constructors
    public UnOrientatedContainerData(WorkspaceData parent) : this(Guid.NewGuid()) { Parent = parent; }
    public UnOrientatedContainerData() : this(Guid.NewGuid()) { }

    public UnOrientatedContainerData(Guid id)
    {
      Id = id;
    }
    #endregion

    #region Public Properties

    public Guid Id { get; }
    public IReadOnlyCollection<IToolbarNode> Children => InternalChildren;
    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public Eto.Drawing.Rectangle Placement { get; set; } = new (0,0,0,0);

    private List<IToolbarOrPanel> InternalChildren { get; } = new ();

    #endregion

    #region Methods

    public bool TryAdd(IToolbarOrPanel node)
    {
      InternalChildren.Add(node);
      node.Parent = this;
      return true;
    }

    /// <summary>
    /// Accepts indices from 0 to Count inclusive: with 2 children, index 2 appends and index 3
    /// returns false.
    /// </summary>
    public bool TryAdd(IToolbarOrPanel node, int index)
    {
      if (index < 0)
        return false;

      if (index > InternalChildren.Count)
        return false;

      InternalChildren.Insert(index, node);
      return true;
    }

    public bool TryRemove(IToolbarOrPanel node)
    {
      if (node is null)
        return false;

      // Success is judged by the count dropping. Only the first equal match is removed.
      int preCnt = InternalChildren.Count;
      _ = InternalChildren.Remove(node);
      return preCnt != InternalChildren.Count;
    }

    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new UnOrientatedContainerData(Id);

      var children = Copier.CopyMany(InternalChildren, recursive);
      cpy.InternalChildren.AddRange(children);

      return cpy;
    }

    public override string ToString() => $"UnOrientated Container {Children.Count}";
    #endregion
  }
}
