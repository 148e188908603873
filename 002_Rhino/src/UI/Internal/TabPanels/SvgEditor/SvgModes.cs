/*
 * Mode bits Light and Dark, where All is both, 3.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

[Flags]
enum SvgModes
{
  Light = 1 << 0,
  Dark = 1 << 1,
  All = Light | Dark
}
