using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls;

/// <summary>
/// Whether the picker edits one color or a linked display/print pair.
/// </summary>
public enum DisplayAndPrintColorPickerMode
{
  Single,
  Dual
}

/// <summary>
/// Which colour of a display/print pair a picker button edits.
/// </summary>
internal enum ColorPickerButtonRole
{
  Display,
  Print
}
