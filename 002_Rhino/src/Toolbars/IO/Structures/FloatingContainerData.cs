/*
 * Represents a free-standing container whose toolbars and panels sit in an ordered list. The
 * public constructor always assigns a fresh id. The private id constructor serves ReturnCopy,
 * which keeps the same id and appends the copies produced by Copier.CopyMany.
 */
using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures
{
  internal sealed class FloatingContainerData : IToolbarNode
  {

    #region Constructors
    public FloatingContainerData() : this(Guid.NewGuid()) { }

    private FloatingContainerData(Guid id)
    {
      Id = id;
      InternalChildren = new ();
    }
    #endregion

    #region Public Properties

    public Guid Id { get; }
    public IReadOnlyCollection<IToolbarNode> Children => InternalChildren;
    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    /// <summary>
    /// Created once in the constructor and never replaced, so ReturnCopy can append to the copy's
    /// list.
    /// </summary>
    private List<IToolbarOrPanel> InternalChildren { get; }

    #endregion

    #region Methods

    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new FloatingContainerData(this.Id);
      var children = Copier.CopyMany(InternalChildren, recursive);
      cpy.InternalChildren.AddRange(children);

      return cpy;
    }

    public override string ToString() => $"Floating Container : {Children.Count}";

    #endregion
  }
}
