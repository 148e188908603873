namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// The stroke-linecap values, named as SVG writes them, since the name is written straight into
  /// the attribute.
  /// </summary>
  internal enum SvgStrokeLinecap
  {
    butt,
    round,
    square,
  }
}
