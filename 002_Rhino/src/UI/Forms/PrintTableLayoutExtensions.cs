using Eto.Forms;

namespace Rhino.UI.Forms
{
  /// <summary>Row building for the print dialog's panels.</summary>
  internal static class PrintTableLayoutExtensions
  {
    /// <summary>Adds one row of the given cells (a null cell is empty space) and returns the layout, so rows chain.</summary>
    public static TableLayout WithRow(this TableLayout layout, params TableCell[] cells)
    {
      layout.Rows.Add(new TableRow(cells));
      return layout;
    }
  }
}
