/*
 * Flag bits 1, 2 and 4, with kAny combining all three into 7.
 */
using System;

namespace Rhino.UI.Controls.NewContentControl
{
  [Flags]
  internal enum Usage : uint
  {
    kBackground = 1,
    kReflection = 2,
    kSkylighting = 4,
    kAny = kBackground | kReflection | kSkylighting,
  }
}
