/*
 * A childless record that carries an id and an optional SourceId, which defaults to Guid.Empty.
 */
namespace Rhino.Toolbars.IO.Structures
{
  internal record UnresolvedNode : IToolbarNode
  {
    #region Constructors
    public UnresolvedNode(Guid id, Guid sourceId = default)
    {
      Id = id;
      SourceId = sourceId;
    }
    #endregion

    #region Public Properties

    public Guid Id { get; }
    public Guid SourceId { get; }
    public LocaleText Name { get; set; } = LocaleText.Empty;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public IReadOnlyCollection<IToolbarNode> Children => Array.Empty<IToolbarNode>();

    #endregion

    #region Methods

    /// <summary>
    /// The copy keeps both ids and points to the same Parent object, while the name is copied
    /// through LocaleText.ReturnCopy.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new UnresolvedNode(Id, SourceId)
      {
        Parent = Parent,
        Name = Name.ReturnCopy()
      };

      return cpy;
    }

    #endregion
  }
}
