/*
 * The three row kinds an options list item can take.
 */
namespace Rhino.UI.Controls
{
  internal enum OptionsListItemType
  {
    SectionHeader,
    LabelAndControl,
    FullRow
  }
}
