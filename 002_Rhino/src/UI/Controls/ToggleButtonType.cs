/*
 * Toggle button kinds for text styling, alignment and script position, with NotSet as the default
 * 0.
 */
namespace Rhino.UI.Controls
{
  enum ToggleButtonType
  {
    NotSet,
    Bold,
    Italic,
    Underline,
    AlignLeft,
    AlignCenter,
    AlignRight,
    AlignTop,
    AlignMiddle,
    AlignBottom,
    AlignAuto,
    AlignJustify,
    Superscript,
    Subscript,
  }
}
