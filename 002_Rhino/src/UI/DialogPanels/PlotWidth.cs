/*
 * Registers a per-document panel titled "Plot width" with a print icon and builds its content, a
 * single button labeled with the class's full type name.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Eto.Drawing;
using Rhino.Render;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
  [Guid("51914114-e32a-4d20-9786-46fc49aeee13")]
  public class PlotWidth : Panel
  {
    public static void Register()
    {
      Core.Register(typeof(PlotWidth), "Plot width", ResourceIds.PrintPng, PanelType.PerDoc);
    }

    #region members
    uint m_doc_runtime_serial_number;
    #endregion

    public PlotWidth(RhinoDoc doc)
    {
      // Records the document's runtime serial number, or 0 when no document is given.
      m_doc_runtime_serial_number = doc?.RuntimeSerialNumber ?? 0;

      Content = new Eto.Forms.Button { Text = GetType().FullName ?? "" };
    }
  }
}
