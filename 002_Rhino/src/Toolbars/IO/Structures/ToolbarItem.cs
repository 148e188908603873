/*
 * Represents a single toolbar entry that owns one ToolbarIcon, created with the item and never
 * replaced, which is its only child. ReturnCopy builds a new item with the same id and a fresh
 * icon.
 */
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO.Structures
{
  internal class ToolbarItem : IToolbarNode
  {
    #region Constructors
    public ToolbarItem() : this(Guid.NewGuid()) { }
    public ToolbarItem(Guid id)
    {
      Id = id;
    }
    #endregion

    #region Public Properties

    public Guid PlugInId { get; }
    public bool PlugInLoaded { get; }
    public Guid Id { get; }
    public bool Visible { get; set; }

    /// <summary>
    /// Builds a new one-element array on each read.
    /// </summary>
    public IReadOnlyCollection<IToolbarNode> Children => new [] {  Icon };

    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public ToolbarIcon Icon { get; } = new ();

    #endregion

    #region Methods


    public override string ToString() => $"Toolbar {Name}";

    public IToolbarNode ReturnCopy(bool recursive) => new ToolbarItem(Id);

    #endregion

  }
}
