/*
 * Draws a clickable three-state icon and provides it as a grid cell. ImageToggle paints the image
 * for its Checked state, centred in the control, and flips between Checked and UnChecked on each
 * mouse release. It raises PropertyChanged on every assignment. ImageToggleCell builds one
 * VisibilityToggle per cell and hands it three shared icons. It binds the toggle's Checked two-way
 * to the row's SvgVisibility property named in the constructor, and OnConfigureCell points each
 * control at the current row.
 */
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class ImageToggle : Drawable, INotifyPropertyChanged
{
  private const float IconSize = 16f;
  public Image? CheckedImage { get; set; }
  public Image? HalfCheckedImage { get; set; }
  public Image? UnCheckedImage { get; set; }

  private CheckedState _checked { get; set; }

  /// <summary>
  /// Every assignment repaints and notifies, even when the value is unchanged. The constructor's
  /// first assignment leaves a new toggle in the Checked state.
  /// </summary>
  public CheckedState Checked
  {
    get => _checked;
    set
    {
      _checked = value;
      Invalidate(true);
      PropertyChanged?.Invoke(this, new(nameof(Checked)));
    }
  }

  public event PropertyChangedEventHandler? PropertyChanged;

  public ImageToggle() : base()
  {
    Checked = CheckedState.Checked;
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);

    Image? i = Checked switch
    {
      CheckedState.Checked => CheckedImage,
      CheckedState.UnChecked => UnCheckedImage,
      CheckedState.HalfChecked => HalfCheckedImage,
      _ => null
    };

    if (i is null)
    {
      return;
    }

    // The icon is always drawn at 16x16, centred, whatever the image's own size. In a 24x20
    // control it lands at (4, 2).
    e.Graphics.DrawImage(i, (Width - IconSize) / 2f, (Height - IconSize) / 2f, IconSize, IconSize);
  }
  protected override void OnMouseDown(MouseEventArgs e)
  {
    // The press is marked handled and changes nothing; the state flips only in OnMouseUp.
    e.Handled = true;
    base.OnMouseDown(e);
  }
  protected override void OnMouseUp(MouseEventArgs e)
  {
    // HalfChecked has no click transition: the default arm keeps it HalfChecked, so clicks only
    // cycle between Checked and UnChecked.
    Checked = Checked switch
    {
      CheckedState.Checked => CheckedState.UnChecked,
      CheckedState.UnChecked => CheckedState.Checked,
      _ => CheckedState.HalfChecked,
    };
    e.Handled = true;
    base.OnMouseUp(e);
  }

  internal enum CheckedState
  {
    Checked,
    UnChecked,
    HalfChecked
  }
}

internal sealed class ImageToggleCell : CustomCell
{
  private PropertyBinding<InteractiveItem.SvgVisibility> Bind { get; }

  public ImageToggleCell(string propertyName)
  {
    Bind = (PropertyBinding<InteractiveItem.SvgVisibility>)Binding.Property<InteractiveItem.SvgVisibility>(propertyName);
  }

  protected override Control OnCreateCell(CellEventArgs args)
  {
    VisibilityToggle t = new(Bind)
    {
      CheckedImage = CheckedImage,
      UnCheckedImage = UnCheckedImage,
      HalfCheckedImage = HalfCheckedImage,
    };
    // Visible is the fallback value on both the control side and the data side.
    t.BindDataContext(tog => tog.Checked, Bind, DualBindingMode.TwoWay, InteractiveItem.SvgVisibility.Visible, InteractiveItem.SvgVisibility.Visible);
    return t;
  }

  protected override void OnConfigureCell(CellEventArgs args, Control control)
  {
    control.DataContext = args.Item;
  }
  /// <summary>
  /// These icons are loaded once per type at 24x24 and shared by every toggle the cell creates.
  /// </summary>
  private static Image CheckedImage { get; } = ImageResources.CreateEtoIcon("Rhino.UI.Resources.svg.ObjectManager_Layer_visible.svg", typeof(ImageToggleButton).Assembly, 24, 24, adjustForDarkMode: false);
  private static Image UnCheckedImage { get; } = ImageResources.CreateEtoIcon("Rhino.UI.Resources.svg.ObjectManager_Layer_hidden.svg", typeof(ImageToggleButton).Assembly, 24, 24, adjustForDarkMode: false);
  private static Image HalfCheckedImage { get; } = ImageResources.CreateEtoIcon("Rhino.UI.Resources.svg.HideShow_varies.svg", typeof(ImageToggleButton).Assembly, 24, 24, adjustForDarkMode: false);
}
