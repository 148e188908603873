/*
 * Indexes the editable light properties. field_count follows the last real field, so its value of
 * 6 equals their count.
 */
using Eto.Drawing;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Display;
using Eto.Forms;
using Rhino.Geometry;

namespace Rhino.UI.ObjectProperties;

enum LightField
{
  on_field,
  color_field,
  shadow_intensity_field,
  spotlight_hardness_field,
  intensity_field,
  fall_off_field,
  field_count
}
