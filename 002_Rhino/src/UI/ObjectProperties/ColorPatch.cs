/*
 * Draws a clickable swatch that shows one of three things: a source icon (layer, block, material,
 * or display for print colors), a filled color square, or a crossed gray box when the values
 * differ. IsPrintColor rebuilds the icon list, and OnPaint looks up SelectedIconIndex in that
 * list, so the same index can mean a different icon. The mouse overrides record hover and press
 * state, and OnPaint reads that state to pick background and border colors from the application
 * paint settings. The Color and SelectedIconIndex setters repaint and raise PropertyChanged, while
 * the other flags only take effect on the next paint.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Rhino.ApplicationSettings;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.ObjectProperties
{
  public class ColorPatch : ImageButton
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the caller's name when no argument is given, but the setters here
    /// pass it explicitly with nameof.
    /// </summary>
    private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }

    public bool Varies
    {
      get => m_varies;
      set
      {
        m_varies = value;
      }
    }

    int m_selected_icon_index ;

    private List<Icon> Icons = new List<Icon>();

    readonly Icon m_layers = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LayerSvg, new Size(16, 16));
    readonly Icon m_blocks = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.BlockSvg, new Size(16, 16));
    readonly Icon m_material = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_ObjectManagerMaterialsSvg, new Size(16, 16));
    readonly Icon m_display = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DisplayDisplayPanelSvg, new Size(16, 16));

    private bool m_is_print_color;
    private bool m_varies;
    Icon ico;

    /// <summary>
    /// Rebuilds the list in index order: display, layer, block for print colors, and layer, block,
    /// material otherwise. For example, index 2 gives block in the first case and material in the
    /// second.
    /// </summary>
    private void GetIcons()
    {
      Icons.Clear();
      if (IsPrintColor)
      {
        Icons.Add(m_display);
      }
      Icons.Add(m_layers);
      Icons.Add(m_blocks);
      if (!IsPrintColor)
      {
        Icons.Add(m_material);
      }
    }

    public ColorPatch()
    {
      GetIcons();
    }

    public bool IsPerFace { get => m_is_per_face; set => m_is_per_face = value; }

    bool m_is_per_face;

    public int SelectedIconIndex
    {
      get => m_selected_icon_index;
      set
      {
        m_selected_icon_index = value;
        Invalidate();
        OnPropertyChanged(nameof(SelectedIconIndex));
      }
    }

    public bool IsPrintColor
    {
      get => m_is_print_color;
      set
      {
        m_is_print_color = value;
        // There is no Invalidate here, so the new icon set appears only at the next repaint.
        GetIcons();
      }
    }

    Color m_color = Colors.Black;
    bool m_is_custom;

    public Color Color
    {
      get => m_color;
      set
      {
        // Assigning an equal color returns early, so no repaint or PropertyChanged event happens.
        if (value == m_color)
        {
          return;
        }
        m_color = value;
        Invalidate();
        OnPropertyChanged(nameof(Color));
      }
    }
    private bool MouseOver { get; set; }
    private bool IsMouseDown { get; set; }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      MouseOver = true;
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      MouseOver = false;
      base.OnMouseLeave(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      IsMouseDown = true;
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      IsMouseDown = false;
      base.OnMouseUp(e);
    }

    public bool IsCustom
    {
      get => m_is_custom;
      set => m_is_custom = value;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      var center = e.ClipRectangle.Center;
      // The icon rectangle is centered on the clip rectangle, 14x14 by default and 16x16 on
      // Windows.
      var tpoint = new PointF(center.X - 7, center.Y - 7);
      var tRect = new RectangleF(tpoint, new SizeF(14, 14));

      var CellBounds = e.ClipRectangle;
      if (HostUtils.RunningOnWindows)
      {
        tpoint = new PointF(center.X - 8, center.Y - 8);
        tRect = new RectangleF(tpoint, new SizeF(16, 16));
      }
      var cell = new RectangleF(new SizeF(CellBounds.Width, CellBounds.Height));
      var x = 0;
      var y = 0;

      // ico is a field, so a per-face patch that is not a print color keeps whichever icon the
      // previous paint left. ElementAtOrDefault yields null for an out-of-range index, which falls
      // through to the color square.
      if (!IsPerFace)
      {
        ico = Icons.ElementAtOrDefault(SelectedIconIndex);
      }
      // A print color always looks up its icon and clears IsCustom, so it never takes the
      // custom-square branch.
      if (IsPrintColor)
      {
        ico = Icons.ElementAtOrDefault(SelectedIconIndex);
        IsCustom = false;
      }

      var d = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.PanelsGeneralBackground).ToEto();
      var border = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.NormalEnd).ToEto();
      if (MouseOver)
      {
        d = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.MouseOverControlEnd).ToEto();
        border = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.PressedEnd).ToEto();
      }
      // This check comes after the hover check, so the pressed colors override the hover colors.
      if (IsMouseDown)
      {
        d = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.PressedEnd).ToEto();
        border = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(PaintColor.HotBorder).ToEto();
      }
      // The rectangle is shrunk by 8 and drawn at offset 4, leaving a 4-pixel margin. For example,
      // a 30x24 cell gives a 22x16 rectangle at (4,4).
      var colorRect = new Rectangle(cell);
      colorRect.Width -= 8;
      colorRect.Height -= 8;
      e.Graphics.FillRectangle(d, e.ClipRectangle);
      if (Varies)
      {
        e.Graphics.FillRectangle(Colors.DarkGray, 4, 4, colorRect.Width, colorRect.Height);
        e.Graphics.DrawRectangle(Colors.Gray, 4, 4, colorRect.Width, colorRect.Height);
        // Draws a diagonal from the bottom-left to the top-right, then returns before any icon or
        // color is drawn.
        e.Graphics.DrawLine(Colors.Gray, 4, (4 + colorRect.Height), (4 + colorRect.Width), 4);
        return;
      }

      if (ico != null && !IsCustom)
      {
        e.Graphics.DrawImage(ico, tRect);
        e.Graphics.DrawRectangle(border, x, y, cell.Width - 1, cell.Height - 2);
      }
      else
      {
        var s = new Size(Convert.ToInt16(colorRect.Width), Convert.ToInt16(colorRect.Height));
        // A cell 8 pixels or smaller in either dimension gives a non-positive size, so nothing is
        // drawn over the background.
        if (s.Width > 0 && s.Height > 0)
        {
          var b = BitmapHelpers.DrawSquare(s, Color, border);
          e.Graphics.DrawImage(b, (RectangleF)colorRect, new PointF(4, 4));
        }
      }
    }
  }
}
