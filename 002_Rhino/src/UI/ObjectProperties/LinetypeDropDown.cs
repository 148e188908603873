/*
 * Drop-down that lists linetype choices for the document whose runtime serial number it holds. The
 * list is rebuilt whenever LinetypeVaries is set and whenever a nonzero serial number is assigned.
 */
#pragma warning disable 1591

using Rhino.Runtime.InteropWrappers;
using Eto.Forms;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Provides a linetype drop down list
  /// </summary>
  public class LinetypeDropDown : DropDown
  {
    bool m_linetype_varies;
    uint m_document_serial_number;

    public bool LinetypeVaries
    {
      get { return m_linetype_varies; }
      set
      {
        m_linetype_varies = value;
        RefreshLinetypeList();
      }
    }

    public uint DocumentSerialNumber
    {
      get
      {
        return m_document_serial_number;
      }
      set
      {
        m_document_serial_number = value;
        // A serial number of zero is stored without rebuilding the list.
        if (value > 0)
          RefreshLinetypeList();
      }
    }

    /// <summary>
    /// Leaves the existing items untouched when no document matches the serial number. Otherwise it
    /// lists an optional "(varies)" entry, selected at index 0, then By Layer, By Parent and each
    /// linetype name in table order. For example, with varies set and two linetypes there are 5
    /// items.
    /// </summary>
    public void RefreshLinetypeList()
    {
      var rhdoc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
      if (rhdoc == null)
        return;

      this.Items.Clear();

      if (LinetypeVaries)
      {
        Items.Add(LOC.STR("(varies)"));
        SelectedIndex = 0;
      }

      Items.Add(LOC.STR("By Layer"));
      Items.Add(LOC.STR("By Parent"));
      foreach (var linetype in rhdoc.Linetypes)
        Items.Add(linetype.Name);
    }
  }
}
