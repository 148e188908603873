/*
 * Represents a toolbar holding an ordered list of ToolbarItem children and a Visible flag. TryAdd
 * appends any non-null item, duplicates included, and sets its Parent to this toolbar. ReturnCopy
 * returns a new Toolbar that carries only the id.
 */
namespace Rhino.Toolbars.IO.Structures
{
  internal class Toolbar : IToolbarOrPanel
  {
    #region Constructors
    public Toolbar() : this(Guid.NewGuid()) { }
    public Toolbar(Guid id)
    {
      Id = id;
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// PlugInId and PlugInLoaded have no setters and are not assigned here, so they keep their
    /// default values.
    /// </summary>
    public Guid PlugInId { get; }
    public bool PlugInLoaded { get; }
    public Guid Id { get; }
    public bool Visible { get; set; }

    public IReadOnlyCollection<IToolbarNode> Children => InternalChildren;

    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    private List<ToolbarItem> InternalChildren { get; } = new();

    #endregion

    #region Methods

    public bool TryAdd(ToolbarItem item)
    {
      if (item is null)
        return false;

      InternalChildren.Add(item);
      item.Parent = this; 
      return true;
    }

    public override string ToString() => $"Toolbar {Id}";

    public IToolbarNode ReturnCopy(bool recursive) => new Toolbar(Id);

    #endregion

  }
}
