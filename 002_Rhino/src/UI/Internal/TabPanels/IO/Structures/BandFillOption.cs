namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  /// <summary>
  /// Values are spaced apart, so the stored byte does not match declaration position.
  /// </summary>
  enum BandFillOption : byte
  {
    /// <summary>
    /// A zero extent should be left empty.
    /// Signals that the wether buttons in a dockbar takes precedence over that you specify size in.
    /// </summary>
    None = 0,

    /// <summary>
    /// The entire extent should be filled if there is space available.
    /// </summary>
    Fill = 100,

    /// <summary>
    /// The extent should be divided evenly between all bands with this attribute.
    /// </summary>
    DivideEvenly = 200,

    /// <summary>
    /// The item keeps the fill it already has.
    /// </summary>
    Same = 250,
  }
}
