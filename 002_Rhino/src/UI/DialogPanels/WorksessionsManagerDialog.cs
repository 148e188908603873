/*
 * Declares an internal class with no members or behavior.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI;
using Rhino.UI.Controls;

using Eto.Forms;
using Eto.Drawing;



namespace Rhino.UI.DialogPanels
{
  internal class WorksessionsManagerDialog
  {
  }
}
