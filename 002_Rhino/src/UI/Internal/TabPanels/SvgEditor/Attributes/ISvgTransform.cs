/*
 * One SVG transform, identified by Key and written out by ToSvgString.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

interface ISvgTransform
{
  string Key { get; }
  string ToSvgString();
}
