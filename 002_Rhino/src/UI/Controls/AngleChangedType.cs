/*
 * Names the kinds of angle change: none, begin, editing, end.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls;

internal enum AngleChangedType
{
  None,
  Editing,
  BeginEdit,
  EndEdit,
}
