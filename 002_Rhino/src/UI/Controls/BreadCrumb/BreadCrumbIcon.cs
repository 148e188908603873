/*
 * A panel that hosts a single ImageView in a horizontal stack, centered vertically, and passes its
 * Image property straight through. When the panel resizes, the image view is made square using the
 * panel's width.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.BreadCrumb
{
  class BreadCrumbIcon : Panel
  {
    ImageView m_icon;

    public Image Image
    {
      get
      {
        return m_icon.Image;
      }
      set
      {
        m_icon.Image = value;
      }
    }

    public BreadCrumbIcon()
    {
      m_icon = new ImageView();
      var item1 = new StackLayoutItem()
      {
        Control = m_icon,
        Expand = false
      };
      var layout = new StackLayout()
      {
        Orientation = Orientation.Horizontal,
        VerticalContentAlignment = VerticalAlignment.Center,
        Items = { item1 }
      };

      Content = layout;
    }
    protected override void OnSizeChanged(System.EventArgs e)
    {
      base.OnSizeChanged(e);
      // Height is ignored. A panel 20 wide and 30 tall gives the image a 20 by 20 size. A width of
      // zero is skipped.
      if (Width > 0 && m_icon.Width != Width)
        m_icon.Size = new Size(Width, Width);
    }
  }
}
