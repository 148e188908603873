/*
 * Serves as the default Parent for the nodes here. Its id is Guid.Empty, its name is fixed, it has
 * no children, and its setters discard any value assigned.
 */
namespace Rhino.Toolbars.IO.Structures
{
  internal record NonExistantNode : IToolbarNode
  {
    #region Constructors

    #endregion

    #region Public Properties 
    public Guid Id => Guid.Empty;

    public LocaleText Name { get => "NonExistantNode"; set => _ = value; }
    public IToolbarNode Parent { get => default!; set => _ = value; }
    public IReadOnlyCollection<IToolbarNode> Children => Array.Empty<IToolbarNode>();

    #endregion

    #region Methods

    public IToolbarNode ReturnCopy(bool recursive) => new NonExistantNode();

    #endregion
  }
}
