namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Element and attribute names of the placement file (containers.xml), each constant spelled as
  /// it is written in the file.
  /// </summary>
  internal static class keys
  {
    public const string Item1 = "Item1";
    public const string Item2 = "Item2";
    public const string auto_hide = "auto_hide";
    public const string band = "band";
    public const string can_be_empty = "can_be_empty";
    public const string display_style = "display_style";
    public const string display_style_from_parent = "display_style_from_parent";
    public const string dock_bar = "dock_bar";
    public const string file = "file";
    public const string guid = "guid";
    public const string localized_name = "localized_name";
    public const string location = "location";
    public const string name = "name";
    public const string panel = "panel";
    public const string plug_in = "plug_in";
    public const string removed_item = "removed_item";
    public const string selected_item = "selected_item";
    public const string side_bar = "side_bar";
    public const string side_bar_colletion = "side_bar_colletion";
    public const string side_bar_file = "side_bar_file";
    public const string size = "size";
    public const string tool_bar = "tool_bar";
    public const string torn_off = "torn_off";
  }
}
