namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  interface ISvgObject
  {
    // Protocols
    // https://www.w3.org/TR/SVG11/DataTypes.html#ValueTypeReference
    string Name { get; }

    /// <summary>
    /// Never use this as a spec value!
    /// </summary>
    int UniqueId { get; set; }

    /// <summary>
    /// Use this as the spec value in order to reference in clip-path, and filter-effects, etc.
    /// </summary>
    string Id { get; set; }
  }
}
