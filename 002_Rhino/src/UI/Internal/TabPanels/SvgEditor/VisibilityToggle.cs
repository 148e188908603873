/*
 * Draws a centered 16-pixel icon for an item's visibility state, which it reads and writes through
 * a property binding on the data context. A mouse release cycles that state, and the control
 * repaints whenever the binding reports a change.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.UI.Internal.TabPanels.SvgEditor;

using SvgVisibility = Rhino.UI.Internal.TabPanels.SvgEditor.InteractiveItem.SvgVisibility;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class VisibilityToggle : Drawable
  {
    const float IconSize = 16;
    public Image CheckedImage { get; set; }
    public Image HalfCheckedImage { get; set; }
    public Image UnCheckedImage { get; set; }

    public SvgVisibility Checked
    {
      get
      {
        return PropertyBinding.GetValue(DataContext);
      }
      set
      {
        PropertyBinding.SetValue(DataContext, value);
      }
    }

    public PropertyBinding<SvgVisibility> PropertyBinding { get; }

    public VisibilityToggle(PropertyBinding<SvgVisibility> propertyBinding)
    {
      PropertyBinding = propertyBinding;
      PropertyBinding.Changed += (s, e) => Invalidate(true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Any state other than Visible or Invisible, such as HiddenByParent, uses the half-checked
      // image. If the chosen image is null, nothing is drawn. On a 24-pixel-wide control the icon
      // starts at (24 - 16) / 2 = 4.
      var image = Checked switch
      {
        SvgVisibility.Visible => CheckedImage,
        SvgVisibility.Invisible => UnCheckedImage,
        _ => HalfCheckedImage
      };
      if (image is null)
        return;
      e.Graphics.DrawImage(image,
        (Width - IconSize) / 2f, (Height - IconSize) / 2f, IconSize, IconSize);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      e.Handled = true;
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // Visible and Invisible swap with each other, HiddenByParent is written back unchanged, and
      // any other state becomes Visible.
      Checked = Checked switch
      {
        SvgVisibility.Visible => SvgVisibility.Invisible,
        SvgVisibility.Invisible => SvgVisibility.Visible,
        SvgVisibility.HiddenByParent => SvgVisibility.HiddenByParent,
        _ => SvgVisibility.Visible
      };

      e.Handled = true;
      base.OnMouseUp(e);
    }
  }
}
