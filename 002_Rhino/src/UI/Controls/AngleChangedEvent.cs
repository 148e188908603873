/*
 * Event data that tells AngleChanged listeners which stage of an angle edit took place.
 */
using System;

namespace Rhino.UI.Controls
{
  class AngleChangedEvent : EventArgs
  {
    public AngleChangedType Type;
  }
}
