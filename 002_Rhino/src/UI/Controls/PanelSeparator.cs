/*
 * Builds a section separator from a label and a horizontal divider. On macOS, unless the style is
 * ForceSameRow, the line sits above a fixed-height label, and the Top style leaves the line out.
 * On other systems, and for ForceSameRow, the label and the scaling line share one row.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class PanelSeparator : Panel
  {
    public PanelSeparator(string text, SeparatorStyle style = SeparatorStyle.Normal)
    {
      Label = RhinoLayout.NewLabelSeparator(text);
      Label.Wrap = WrapMode.None;
      Label.VerticalAlignment = VerticalAlignment.Center;
      Line = new Divider { ForceHorizontalLine = true };
      Padding = 0; // fix border

      bool use9Style= Rhino.Runtime.HostUtils.RunningOnOSX;
      var layout = new TableLayout{ Padding = 0, Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel) };
      TableCell acellLineSeparator = new TableCell(Line, false) { ScaleWidth = true }; 
      if (use9Style && style!=SeparatorStyle.ForceSameRow)
      {
        Line.Size = new Size(20, 2);
        Label.Height = 16;
        if (style != SeparatorStyle.Top )
          layout.Rows.Add(new TableRow(acellLineSeparator));
        layout.Rows.Add(Label);
      }
      else
      {
        Line.Size = new Size(20, 20);
        layout.Rows.Add(new TableRow(Label, acellLineSeparator));
      }
      // The trailing null row takes up extra height, which keeps the separator at the top.
      layout.Rows.Add(null);

      Content = layout;
    }

    public enum SeparatorStyle
    {
      Normal = 0,
      Top = 1,
      ForceSameRow = 2
    }

    public Label Label { get; }
    public Divider Line { get; }

  }
}
