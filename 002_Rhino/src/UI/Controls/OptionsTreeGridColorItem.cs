/*
 * Tree-grid row holding a System.Drawing.Color, shown as a swatch next to a hex label.
 * NewPropertyCellType returns null, so the item's CellType is null. The view still registers the
 * nested cell type itself, and Eto picks that type by matching the row's runtime type. The label's
 * text colour and the panel's background come from the item, through one-way bindings.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridColorItem : OptionsTreeGridItemT<System.Drawing.Color>
  {
    public OptionsTreeGridColorItem(string text)
      : base(text)
    {
    }

    protected override PropertyCellType NewPropertyCellType()
    {
      return null;
    }

    internal class ItemPropertyCellType : OptionsTreeGridPropertyCellType
    {
      public ItemPropertyCellType()
        : base(typeof(OptionsTreeGridColorItem))
      {
      }

      public override Control OnCreate(CellEventArgs args)
      {
        var lbl = new Label();
  
        lbl.BindDataContext(c => c.TextColor, Binding.Property((OptionsTreeGridColorItem m) => m.ForegroundColor), DualBindingMode.OneWay);
        // Builds the label text in R, G, B, A order with alpha last, so R=255, G=128, B=0, A=255
        // gives "#FF8000FF". The back-conversion is null, so this binding only reads.
        lbl.BindDataContext(c => c.Text, Binding.Property((OptionsTreeGridColorItem m) => m.Value).Convert<string>(
          r => string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", r.R, r.G, r.B, r.A),
          null),
          DualBindingMode.OneWay
          );
        // The swatch's size is fixed at 16×16 and does not grow with the row.
        var rect = new ColorRect
        {
          Size = new Size(16, 16)
        };

        var panel = new StackLayout
        {
          Spacing = 5,
          Orientation = Orientation.Horizontal,
          Items = { rect, new StackLayoutItem(lbl, expand: true) }
        };
        panel.BindDataContext(c => c.BackgroundColor, Binding.Property((OptionsTreeGridColorItem m) => m.BackgroundColor), DualBindingMode.OneWay);
        return panel;
      }

      class ColorRect : Drawable
      {
        Color _Color;

        public Color Color
        {
          get { return _Color; }
          set
          {
            if (_Color != value)
            {
              _Color = value;
              Invalidate();
            }
          }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
          // OnPaint reads the swatch colour from the DataContext item, not from the Color
          // property.
          var c = DataContext as OptionsTreeGridColorItem;

          e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
          // If the data context is not a colour item, it falls back to the system control colour.
          var color = c == null ? System.Drawing.SystemColors.Control : c.Value;
          // ToArgb and FromArgb carry the colour from System.Drawing over to Eto.Drawing.
          e.Graphics.FillRectangle(Color.FromArgb(color.ToArgb()), e.ClipRectangle);
          // Half pixel offset, set above, keeps this one-pixel outline sharp on the edge of the
          // rectangle.
          e.Graphics.DrawRectangle(Colors.Black, new Rectangle(Size));
        }

      }
    }

  }
}
