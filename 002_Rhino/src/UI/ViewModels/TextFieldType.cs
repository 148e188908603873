/*
 * Kinds of text field an annotation can hold. None is listed first, so it is the value 0 of an
 * uninitialized TextFieldType.
 */
namespace Rhino.UI.ViewModels;

enum TextFieldType
{
  None,
  Area,
  BlockAttributeText,
  BlockDescription,
  BlockInstanceCount,
  BlockInsertionCoordinate,
  BlockName,
  CurveLength,
  Date,
  DateModified,
  DetailScale,
  DimValue,
  DocumentText,
  FileName,
  LayerName,
  LayoutUserText,
  ModelUnits,
  Notes,
  NumPages,
  ObjectLayer,
  ObjectName,
  ObjectPageName,
  ObjectPageNumber,
  PageName,
  PageNumber,
  PageHeight,
  PageWidth,
  PaperName,
  PointCoordinate,
  UserText,
  Volume
}
