/*
 * Declares an internal text panel subclass that adds no members of its own. Its constructor passes
 * the focus-on-show, in-panel and running-text-object flags unchanged to RTextPanel and keeps the
 * same defaults.
 */
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

using Eto.Drawing;
using Eto.Forms;
using Rhino.UI;
using Rhino.UI.Forms;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.Collections;

namespace Rhino.UI.Controls
{
  internal class RTextObjectPanel : RTextPanel
  {
    public RTextObjectPanel(bool focusOnShow, bool inPanel = false, bool runningTextObject = false) : base(focusOnShow, inPanel, runningTextObject)
    {
    }
  }
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member
