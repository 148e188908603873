/*
 * Shows a borderless, non-activating window beside the mouse cursor that lists strings in two
 * aligned columns, opened and closed through named callbacks. SetNamedCallbacks registers
 * ShowGumballTooltip and HideGumballTooltip under fixed names and must run before callers can
 * reach them. The static g_Tooltip holds the one open window: showing a new tooltip first closes
 * the old one, and hiding closes it and clears the field.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;

namespace Rhino.UI.Forms.Internal
{
  class GumballTooltip : Form
  {
    /// <summary>
    /// The only open tooltip, shared by the static show and hide methods; null when none is shown.
    /// </summary>
    static GumballTooltip g_Tooltip;
    const int SpacingPadding = 2;

    string[] leftColumn;
    string[] rightColumn;

    /// <summary>
    /// One row is added for each index of leftColumn, so rightColumn must have at least as many
    /// entries. The height is then fitted to the content.
    /// </summary>
    public GumballTooltip(string[] leftColumn, string[] rightColumn)
    {
      ShowInTaskbar = false;
      WindowState = WindowState.Normal;
      WindowStyle = WindowStyle.None;
      ShowActivated = false;
      Maximizable = false;
      Minimizable = false;
      Padding = 0;
      Resizable = false;

      this.leftColumn = leftColumn;
      this.rightColumn = rightColumn;

      var layoutControl = new TableLayout()
      {
        Padding = SpacingPadding,
        Spacing = new Size(SpacingPadding, SpacingPadding)
      };

      var contentTextColor = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
      
      for (int i = 0; i < leftColumn.Length; i++)
      {
        // Each row is left text, a two-space spacer label, then right-aligned text, all drawn in
        // the enabled text color.
        layoutControl.Rows.Add(new TableRow(
          new Label()
          {
            Text = leftColumn[i],
            TextAlignment = TextAlignment.Left,
            TextColor = contentTextColor
          },
          new Label()
          {
            Text = "  "
          },
          new Label()
          {
            Text = rightColumn[i],
            TextAlignment = TextAlignment.Right,
            TextColor = contentTextColor
          }
        ));
      }

      layoutControl.Rows.Add(null);

      Content = new PanelWithBorder { Content = layoutControl, BorderThickness = 1 };

      // Only the height is fixed, rounded up from the preferred size, for example 57.2 becomes 58,
      // so the last row is not clipped.
      var preferedSize = Content.GetPreferredSize();
      Height = (int)Math.Ceiling(preferedSize.Height);
    }

    public static void SetNamedCallbacks()
    {
      HostUtils.RegisterNamedCallback("Rhino.UI.ShowGumballTooltip", ShowGumballTooltip);
      HostUtils.RegisterNamedCallback("Rhino.UI.HideGumballTooltip", HideGumballTooltip);
    }

    /// <summary>
    /// Both string arrays are required; if either is missing the method returns without changing
    /// any tooltip that is already shown.
    /// </summary>
    public static void ShowGumballTooltip(object sender, NamedParametersEventArgs args)
    {
      if (!args.TryGetStrings("leftColumn", out string[] leftColumn))
      {
        return;
      }
      if (!args.TryGetStrings("rightColumn", out string[] rightColumn))
      {
        return;
      }

      if (g_Tooltip != null)
      {
        HideGumballTooltip(null, null);
      }

      var offset = CursorTooltipSettings.Offset.ToEto();
      // create tooltip form, but do not show
      g_Tooltip = new GumballTooltip(leftColumn, rightColumn);
      // add the offset to the current mouse position
      g_Tooltip.Location = new Point(Mouse.Position) + offset;

      g_Tooltip.Show();
    }

    /// <summary>
    /// Does nothing when no tooltip is open; otherwise it closes the window and clears the field so
    /// the next show builds a new one.
    /// </summary>
    public static void HideGumballTooltip(object sender, NamedParametersEventArgs args)
    {
      if (g_Tooltip != null)
      {
        g_Tooltip.Close();
        g_Tooltip = null;
      }
    }
  }
}
