/*
 * Callback for a grip drag from one point to another, with modifiers defaulting to none.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

delegate void ModifyViaGrip(PointF from, PointF to, Keys modifiers = Keys.None);
