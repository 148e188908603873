/*
 * Info pane modes, each a distinct power of two from 1 up to 1073741824, so values can be tested
 * as bits even though the enum carries no Flags attribute.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  enum StatusBarInfoPaneMode
  {
    dimension_style = 1,
    cplane_uplane = 2,
    cplane_name = 4,
    absolute_tolerance = 8,
    angle_tolerance = 16,
    minutes_from_save = 32,
    current_linetype = 64,
    current_font = 128,
    memory_use = 256,
    available_memory = 512,
    cpu_use = 1024,
    lens_length_view_size = 2048,
    notes = 4096,
    selected_object_count = 8192,
    selected_object_layer = 16384,
    off_layer_count = 32768,
    relative_coordinates = 65536,
    parameter_value = 131072,
    current_layer = 262144,
    /// <summary>
    /// reserved_00 through reserved_11 fill the bits from 2^19 to 2^30.
    /// </summary>
    reserved_00 = 524288,
    reserved_01 = 1048576,
    reserved_02 = 2097152,
    reserved_03 = 4194304,
    reserved_04 = 8388608,
    reserved_05 = 16777216,
    reserved_06 = 33554432,
    reserved_07 = 67108864,
    reserved_08 = 134217728,
    reserved_09 = 268435456,
    reserved_10 = 536870912,
    reserved_11 = 1073741824
  }
}
