/*
 * Four value kinds, Command, String, Number and Point, numbered 0 to 3.
 */
using System;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  enum CommandValueKind
  {
    Command,
    String,
    Number,
    Point,
  }
}
