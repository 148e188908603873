/*
 * Builds a padded table with an optional title row above an inner table holding one row per
 * caption and control pair.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

static class SvgLayouts
{
  private static Padding InnerPadding => new Padding(6, 6, 6, 6);

  private static Size InnerSpacing => new Size(0, 6);

  public static TableLayout GetTableLayout(string title, params (string, Control)[] controls)
  {
    var layout = new TableLayout
    {
      Padding = InnerPadding,
      Spacing = InnerSpacing
    };

    // A null or empty title adds no title row.
    if (!string.IsNullOrEmpty(title))
    {
      var label = new Label
      {
        Text = title,
        TextAlignment = TextAlignment.Left
      };
      layout.Rows.Add(
        new TableRow(label)
        {
          ScaleHeight = false
        });
    }

    var innerLayout = new TableLayout
    {
      Padding = InnerPadding,
      Spacing = InnerSpacing,
    };

    foreach (var (str, control) in controls)
    {
      var label = new Label
      {
        Text = str
      };

      // The empty middle cell scales its width, pushing each control to the right edge while its
      // caption stays at the left.
      innerLayout.Rows.Add(
        new TableRow(
          label,
          new TableCell(null, true),
          control));
    }

    layout.Rows.Add(innerLayout);
    return layout;
  }
}
