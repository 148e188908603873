using System.Collections.ObjectModel;

using Rhino.UI;

namespace Rhino.Toolbars.IO.Structures
{
  /// <summary>
  /// A docked panel entry; its plug-in, factory and caption fields are fixed at construction.
  /// </summary>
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
      Children = new ReadOnlyCollection<IToolbarNode>(new List<IToolbarNode>());
    }


    /// <summary>
    /// This constructor leaves Id as Guid.Empty, so panels built through it share one id.
    /// </summary>
    public PanelItem(Guid plugInId, Guid factoryId, string englishCaption, string localCaption, nint iconHandle, string iconResourceId, PanelType panelType)
    {
      PlugInId = plugInId;
      FactoryId = factoryId;
      EnglishCaption = englishCaption;
      LocalCaption = localCaption;
      IconHandle = iconHandle;
      IconResourceId = iconResourceId;
      PanelType = panelType;

      Children = new ReadOnlyCollection<IToolbarNode>(new List<IToolbarNode>());
    }

    #endregion
    #region Methods
    /// <summary>
    /// Only the id is carried over; captions, plug-in ids, icon and panel type come back at
    /// defaults.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive)
    { 
      return new PanelItem(this.Id);
    }
    public override string ToString() => $"Panel {Id}";
    #endregion
  }
}
