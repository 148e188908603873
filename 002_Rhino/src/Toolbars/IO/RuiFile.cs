/*
 * Holds the top level of a loaded toolbar file: its path, display name and id, plus the containers
 * it owns, keyed by id. Containers enter only through TryAdd, which turns away a container whose
 * id is already present. Children and Containers both read the same dictionary values, so they
 * always list the same containers. Parent starts as a NonExistantNode placeholder rather than
 * null.
 */
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO
{
  internal sealed class RuiFile : IToolbarNode
  {
    #region Constructor

    public RuiFile(string filePath)
    {
      FilePath = filePath;
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Set once by the initializer and has no setter, so every instance reports the same fixed
    /// version.
    /// </summary>
    public Version Version { get; } = new Version(6,0,0);

    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public string FilePath { get; set; }
    public Guid Id { get; set; }

    public IReadOnlyCollection<IToolbarNode> Children => InternalContainers.Values;
    public IReadOnlyCollection<ContainerData> Containers => InternalContainers.Values;

    #endregion


    #region Private Props
    private Dictionary<Guid, ContainerData> InternalContainers { get; } = new ();

    #endregion
    #region Methods

    /// <summary>
    /// A duplicate id returns false and keeps the entry already stored. This method does not change
    /// data.Parent.
    /// </summary>
    public bool TryAdd(ContainerData data)
    {
      if (InternalContainers.ContainsKey(data.Id))
        return false;

      InternalContainers.Add(data.Id, data);
      return true;
    }

    public IToolbarNode ReturnCopy(bool recursive)
    {
      throw new NotImplementedException("whoops");
    }

    public override string ToString() => "RuiFile : " + FilePath;

    #endregion

    #region Static Ids
    /// <summary>
    /// These ids are fixed values shared by all instances and exposed for callers to compare
    /// against.
    /// </summary>
    public static Guid DefaultRuiId { get; } = new Guid("c7da84fc-2991-4824-832a-4f2509bd0ede");
    public static Guid MRUId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");
    public static Guid StandardMainToolBarId { get; } = new Guid("5a336463-f602-418e-a8eb-93f62a40c502");
    public static Guid StandardToolBarId { get; } = new Guid("4bb9c817-d19f-45fd-8af2-39e9805f3e9f");
    public static Guid MainToolBarId { get; } = new Guid("971fdb61-b9c6-4080-b38f-d5c72ce7a577");
    public static Guid MainToolBarGroupId { get; } = new Guid("42b36785-e767-4c66-8704-4d828bcb0225");
    public static Guid StandardToolBarGroupId { get; } = new Guid("ac3566f9-fe75-4258-9210-b1e9c05a5881");

    #endregion
  }
}
