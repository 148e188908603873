/*
 * A per-document panel that hosts a linetype grid for the given document and writes the name of
 * each newly selected linetype to the command line. Register lists it under "Linetype" with its
 * icon.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using Rhino;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System.Runtime.InteropServices;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Represents a linetype panel in the panels dialog.
  /// </summary>
  [System.Runtime.InteropServices.Guid("92FDF25B-965E-4770-BC60-CDBDBE3C3061")]
  public class LinetypePanel : Panel
  {
    private uint m_doc_runtime_serial_number;
    /// <summary>
    /// Register this dialog panel with Rhino.
    /// </summary>
    public static void Register()
    {
      Core.Register(typeof(LinetypePanel), "Linetype", Rhino.Resources.ResourceIds.DocPropsLinetypesPng, PanelType.PerDoc);
    }

    public LinetypePanel(Rhino.RhinoDoc doc)
    {
      m_doc_runtime_serial_number = doc != null ? doc.RuntimeSerialNumber : 0;
      var grid = new LineTypeGridView(doc);
      grid.SelectionChanged += delegate
      {
        // This is null when nothing is selected or the item is not a LineTypeItem, and the message
        // then ends without a name.
        var selected = grid.SelectedItem as LineTypeItem;

        Rhino.RhinoApp.WriteLine("Slected linetype: " + selected?.Name);
      };

      Content = grid;
    }
  }
}
