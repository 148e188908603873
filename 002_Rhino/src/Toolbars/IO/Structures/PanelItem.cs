/*
 * Describes a docked panel: plug-in and factory ids, captions, an icon handle or resource id, and
 * a panel type. It has no children. Only the full constructor sets the descriptive fields; the
 * id-only constructors leave them at their defaults. ReturnCopy goes through a private constructor
 * that chains to the full one and then restores the source id.
 */
using System.Collections.ObjectModel;

using Rhino.UI;

namespace Rhino.Toolbars.IO.Structures
{
  internal class PanelItem : IToolbarOrPanel
  {

    #region Public Properties

    public bool UnManaged { get; set; } = false;
    public Guid PlugInId { get; }
    public Guid FactoryId { get; }
    public string EnglishCaption { get; } = string.Empty;
    public string LocalCaption { get; } = string.Empty;
    public nint IconHandle  {get;}
    public string IconResourceId { get; } = string.Empty;
    /// <summary>
    /// Has no setter and is never assigned here, so it always reads false.
    /// </summary>
    public bool PlugInLoaded { get; }
    public PanelType PanelType { get; }
    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public Guid Id { get; }

    public IReadOnlyCollection<IToolbarNode> Children { get; }

    #endregion

    #region Constructors
    public PanelItem() : this(Guid.NewGuid()) { }
    public PanelItem(Guid id)
    {
      Id = id;
      // An empty read-only list, so Children is never null.
      Children = new ReadOnlyCollection<IToolbarNode>(new List<IToolbarNode>());
    }


    /// <summary>
    /// This constructor gives each panel a new id.
    /// </summary>
    public PanelItem(Guid plugInId, Guid factoryId, string englishCaption, string localCaption, nint iconHandle, string iconResourceId, PanelType panelType)
    {
      // Every call through this constructor, including chained calls, first gets a fresh id.
      Id = Guid.NewGuid();
      PlugInId = plugInId;
      FactoryId = factoryId;
      EnglishCaption = englishCaption;
      LocalCaption = localCaption;
      IconHandle = iconHandle;
      IconResourceId = iconResourceId;
      PanelType = panelType;

      Children = new ReadOnlyCollection<IToolbarNode>(new List<IToolbarNode>());
    }

    private PanelItem(Guid id, PanelItem source)
      : this(source.PlugInId, source.FactoryId, source.EnglishCaption, source.LocalCaption, source.IconHandle, source.IconResourceId, source.PanelType)
    {
      // Runs after the chained constructor and replaces its new id, so the copy and the source
      // share an id.
      Id = id;
    }

    #endregion
    #region Methods
    /// <summary>
    /// The id, captions, plug-in ids, icon and panel type are carried over.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive)
    { 
      return new PanelItem(this.Id, this);
    }
    public override string ToString() => $"Panel {Id}";
    #endregion
  }
}
