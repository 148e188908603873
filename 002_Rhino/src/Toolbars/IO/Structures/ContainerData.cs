/*
 * Holds toolbars and panels keyed by id, with a Selected id that starts as Guid.Empty. TryAdd
 * refuses a duplicate id and otherwise takes the item by setting its Parent. ReturnCopy builds a
 * container with the same id and fills its dictionary directly with the copies returned by
 * Copier.CopyMany.
 */
using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures
{
  internal class ContainerData : IToolbarNode
  {
    #region Constructors

    public ContainerData(Guid id)
    {
      Id = id;
    }

    public Guid Id { get; }

    #endregion

    #region Public Properties
    public IReadOnlyCollection<IToolbarNode> Children => InternalChildren.Values;

    public LocaleText Name { get; set; } = LocaleText.Default;

    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    #endregion

    #region Private Props
    private Dictionary<Guid, IToolbarOrPanel> InternalChildren { get; } = new();

    #endregion

    #region Public Methods
    public Guid Selected { get; set; } = Guid.Empty;

    /// <summary>
    /// A duplicate id returns false, and the item's Parent is left untouched.
    /// </summary>
    public bool TryAdd(IToolbarOrPanel item)
    {
      if (InternalChildren.ContainsKey(item.Id))
        return false;

      InternalChildren.Add(item.Id, item);
      item.Parent = this;
      return true;
    }

    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new ContainerData(Id);

      var chixCopy = Copier.CopyMany(InternalChildren.Values, recursive);

      foreach (var child in chixCopy)
        cpy.InternalChildren.Add(child.Id, child);

      return cpy;
    }

    public override string ToString() => $"Container {Name}";

    #endregion

  }
}
