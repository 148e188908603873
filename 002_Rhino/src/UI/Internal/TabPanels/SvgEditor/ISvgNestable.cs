namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// An object that can hold child elements in the document tree (document, group, defs, unknown
  /// element).
  /// </summary>
  interface ISvgNestable : ISvgObject
  {
  }
}
