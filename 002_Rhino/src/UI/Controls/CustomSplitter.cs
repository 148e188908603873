/*
 * Splitter whose second pane is wrapped in a layout that puts a drawn grip line beside the
 * caller's content. Panel2 reads and writes the inner panel's content, so callers never replace
 * the wrapper. The Orientation setter shows only the line matching the orientation, and only on
 * Windows. Panel2MinimumSize adds SplitterWidth to the requested value.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class CustomSplitter : Splitter
  {
    private readonly Panel m_panel2 = new Panel();
    private readonly SplitterLine m_line_vertical = new SplitterLine(true);
    private readonly SplitterLine m_line_horizontal = new SplitterLine(false);

    new public Eto.Forms.Control Panel2 { get => m_panel2.Content; set => m_panel2.Content = value; }

    /// <summary>
    /// The getter returns the stored base value, which already includes the added SplitterWidth.
    /// </summary>
    new public int Panel2MinimumSize { get => base.Panel2MinimumSize; set => base.Panel2MinimumSize = value + RhinoLayout.SplitterWidth; }
    new public Eto.Forms.Orientation Orientation
    {
      get => base.Orientation;
      set
      {
        base.Orientation = value;
        switch (value)
        {
          case Orientation.Horizontal:
            m_line_horizontal.Visible = Rhino.Runtime.HostUtils.RunningOnWindows;
            m_line_vertical.Visible = false;
            break;
          case Orientation.Vertical:
            m_line_vertical.Visible = Rhino.Runtime.HostUtils.RunningOnWindows;
            m_line_horizontal.Visible = false;
            break;
        }
      }
    }

    public CustomSplitter()
    {
      TableLayout vertical = new TableLayout
      {
        Rows =
            {
                new TableRow(m_line_vertical),
            }
      };

      TableLayout horiz = new TableLayout
      {
        Rows =
            {
                new TableRow(
                    cells: new TableCell[] { m_line_horizontal, m_panel2 })
            }
      };

      // The first row holds the line shown in vertical orientation. The second row places the line
      // for horizontal orientation to the left of the content panel.
      TableLayout layout = new TableLayout
      {
        Rows =
            {
                new TableRow(vertical),
                new TableRow(horiz)
            }
      };

      // Goes through the overriding setter, so the base minimum becomes 2*SplitterWidth.
      Panel2MinimumSize = RhinoLayout.SplitterWidth;
      base.Panel2 = layout;
      // Assigning the current orientation back runs the overriding setter, which sets the initial
      // visibility of both lines.
      Orientation = base.Orientation;
    }
  }
}
