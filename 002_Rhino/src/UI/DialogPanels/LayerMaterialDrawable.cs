/*
 * Draws a small circular swatch, an outline-colored disc with a slightly smaller disc in the
 * material color on top. Setting MaterialColor repaints and raises PropertyChanged only when the
 * color differs.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Color = Eto.Drawing.Color;

namespace Rhino.UI.DialogPanels
{
  class LayerMaterialDrawable : Drawable
  {
    private Color m_material_color = Colors.Black;

    static readonly float Padding1 = 1f;

    public LayerMaterialDrawable()
    {
      Height = Width = HostUtils.RunningOnOSX ? 20 : 16;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Color MaterialColor
    {
      get => m_material_color;
      set
      {
        // Skipping equal values avoids a redundant repaint and notification.
        if (m_material_color != value)
        {
          m_material_color = value;
          Invalidate();
          OnPropertyChanged();
        }
      }
    }

    static Color OutlineColor => HostUtils.RunningOnOSX ? SystemColors.DisabledText : AppearanceSettings.GetPaintColor(PaintColor.TextDisabled).ToEto();

    protected override void OnPaint(PaintEventArgs args)
    {
      base.OnPaint(args);

      args.Graphics.AntiAlias = true;

      RectangleF r = new RectangleF((SizeF)Size);
      var d = r.Height;

      // Takes the largest square that fits, shrinks it by one unit and centres it vertically: a
      // 16x16 control gives 15x15 at Y 0.5.
      r.Width = r.Height = Math.Min(r.Width, r.Height);
      r.Size -= 1f;
      r.Y += (d - r.Height) / 2f;

      // Each inset removes one unit per side, so 15 becomes 13 for the outline and 11 for the
      // fill, leaving a one-unit ring.
      r.Inflate(-Padding1, -Padding1);
      args.Graphics.FillEllipse(OutlineColor, r);

      r.Inflate(-Padding1, -Padding1);
      args.Graphics.FillEllipse(MaterialColor, r);

    }

    void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }
  }
}
