/*
 * Represents a row of bands, each a ContainerData, stored in a PercentageContainer whose entries
 * are Item wrappers around their values. Bands are meant to enter through TryAdd, which checks the
 * index and then sets the band's Parent to this row. ReturnCopy builds a row with the same id and
 * appends copied bands one at a time.
 */
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Helpers;

namespace Rhino.Toolbars.IO.Structures
{
  internal class BandRow : IToolbarNode
  {
    #region Constructors
    public BandRow() : this(Guid.NewGuid()) { }
    public BandRow(Guid id)
    {
      Id = id;
    }
    #endregion

    #region Public Properties

    public Guid Id { get; }
    public LocaleText Name { get; set; } = LocaleText.Empty;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();
    public PercentageContainer<ContainerData> Bands { get; } = new PercentageContainer<ContainerData>();
    /// <summary>
    /// Builds a new list on every read, so a list already returned does not reflect later changes
    /// to Bands.
    /// </summary>
    public IReadOnlyCollection<IToolbarNode> Children => Bands.Select(b => b.Value).ToList();

    #endregion

    #region Methods

    public IToolbarNode ReturnCopy(bool recursive)
    {

      var cpy = new BandRow(Id);

      // Takes an array snapshot of the bands so the loop walks a fixed sequence.
      Item<ContainerData>[] cpBands = Bands.ToArray();

      for (int i = 0; i < cpBands.Length; i++)
      {
        var band = cpBands[i];

        // A band whose copy fails is skipped, so the copy can hold fewer bands than the source.
        // Each kept band is appended at index Count with DivideEvenly.
        if (!Copier.TryReturnCopy(band.Value, recursive, out ContainerData containerData))
          continue;

        cpy.TryAdd(containerData, cpy.Bands.Count, BandFillOption.DivideEvenly);
      }

      return cpy;
    }

    public bool TryAdd(ContainerData data, int index, BandFillOption fill = BandFillOption.DivideEvenly)
    {
      // The index may equal Count, which appends: with 2 bands, indices 0 to 2 are accepted and 3
      // is rejected. Parent is set only after Bands.TryAdd succeeds.
      if (data is null)
        return false;

      if (index < 0)
        return false;

      if (index > Bands.Count)
        return false;

      if (!Bands.TryAdd(data, index, fill))
        return false;

      data.Parent = this;
      return true;
    }

    public override string ToString()
    {
      if (Name.IsEmpty())
      {
        return $"BandRow : {Bands.Count}";
      }
      else
      {
        // A named row shows only its US English text.
        return Name.GetText(Locale.English_US);
      }
    }

    #endregion
  }
}
