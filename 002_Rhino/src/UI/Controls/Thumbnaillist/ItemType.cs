/*
 * Eight enumerated values, Normal through NameLongItemWithIcicon, numbered zero to seven.
 */
namespace Rhino.UI.Controls.Thumbnaillist
{
  internal enum ItemType
  {
    Normal,
    SingleContent,
    DropDownItem,
    AddButtonItem,
    NoContentItem,
    VariesItem,
    NameLongItem,
    NameLongItemWithIcicon,
  }
}
