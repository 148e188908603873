/*
 * Represents a docked strip at one workspace position that stacks BandRow entries in a
 * PercentageContainer and carries AutoHide and Height settings. The public constructor takes the
 * owning WorkspaceData and assigns a fresh id, while the private one keeps a given id for copying.
 * Rows enter through TryAdd, which checks the index and sets the row's Parent. ReturnCopy rebuilds
 * the strip with the same id, position and settings, then re-appends the copied rows.
 */
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures
{
  internal sealed class HorizontalContainerData : IOrientatedContainerData
  {
    #region Constructors
    public HorizontalContainerData(WorkspaceData parent, RhinoWorkspacePosition position) : this(Guid.NewGuid(), position)
    {
      Parent = parent;
    }

    private HorizontalContainerData(Guid id, RhinoWorkspacePosition position)
    {
      Position = position;
      Id = id;
    }
    #endregion

    #region Public Properties
    public Guid Id { get; }
    public IReadOnlyCollection<IToolbarNode> Children => Bands.Select(b => b.Value).ToList();
    public RhinoWorkspacePosition Position { get; }
    public bool AutoHide { get; set; } = false;
    public int Height { get; set; } = 0;
    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    #endregion

    #region Private Props

    /// <summary>
    /// Adding through Bands directly skips TryAdd, so the row's Parent is not set.
    /// </summary>
    public PercentageContainer<BandRow> Bands { get; } = new PercentageContainer<BandRow>();
    #endregion

    #region Methods

    public bool TryAdd(BandRow row, int index, BandFillOption fill = BandFillOption.DivideEvenly)
    {
      // Valid indices run from 0 to Bands.Count inclusive: with 3 rows, index 3 appends and index
      // 4 returns false.
      if (row is null)
        return false;

      if (index < 0)
        return false;

      if (index > Bands.Count)
        return false;

      if (!Bands.TryAdd(row, index, fill))
        return false;

      row.Parent = this;

      return true;
    }

    /// <summary>
    /// Position, id, AutoHide, Height and Name are kept.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new HorizontalContainerData(Id, Position) { Name = Name, Height = Height, AutoHide = AutoHide };

      Item<BandRow>[] cpBands = Bands.ToArray();

      for (int i = 0; i < cpBands.Length; i++)
      {
        var band = cpBands[i];

        // A row whose copy fails is dropped, and each kept row is appended at the end with
        // DivideEvenly.
        if (!Copier.TryReturnCopy(band.Value, recursive, out BandRow bandRow))
          continue;

        cpy.TryAdd(bandRow, cpy.Bands.Count, BandFillOption.DivideEvenly);
      }

      return cpy;
    }

    public override string ToString() => $"H. {Name} {Bands.Count}";
    #endregion

  }
}
