/*
 * A marker interface, plus records that carry SVG input as a string, a bitmap or a file path.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
	using Eto.Drawing;
	internal interface ISvgData
  {

  }

  internal record SvgStringData(string Svg) : ISvgData;

  internal record SvgImageData(Bitmap Image) : ISvgData;

  internal record SvgFileData(string FilePath ) : ISvgData;
}
