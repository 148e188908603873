/*
 * Draws the floating preview that follows a toolbar button or a tab while it is being dragged. The
 * row constructor wraps a dragged toolbar or panel in a dragging TabIcon and copies its sizing.
 * OnPaint draws a ToolbarItem directly as a translucent rounded button holding its icon, its text
 * or both. IsReadOnly switches the fill, the outline, the icon and the cursor to a red cancel
 * look. GetDragPreviewSizing sizes the preview before any control exists.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.Runtime;
using RhinoResources = Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Flex;

class DropControl : InteractiveFlexControl
{
  private TabIcon Icon { get; }
  public float Scale { get; set; } = 1;
  public bool IsReadOnly { get; set; }

  /// <summary>
  /// ZIndex is set far above the FlexControl default of 0.
  /// </summary>
  public DropControl(FlexControl parent, FlexiContainer? flexi = null) : base(parent, flexi) => ZIndex = 1000000;


  public DropControl(TabRow row, FlexControl parent) : base(parent, parent.Host)
  {
    ZIndex = 1000000;
    // A drop control is part of the drag operation's data in the main window. Thus, we need to thread that in as an argument
    if (row.Container is { })
    {
      // Drag data that is not a toolbar or panel leaves Icon null, so Sizing stays as copied from
      // the parent by the base constructor.
      if (row.State.DragData is IToolbarOrPanel item)
      {
        this.Icon = new(item, row.Container, this, row.Host);
        Icon.SetWidthTo(Icon.Sizing.Width.Maximum);
        Icon.TabSide = FlexExtensions.TabRenderSide.Top;
        Icon.IsDragging = true;
        Sizing = Icon.Sizing;
      }
    }
  }

  protected override bool CreateChildren() => false;
  protected override void OnPaint(PaintEventArgs e)
  {
    if (State.DragData is ToolbarItem item)
    {
      // The button rectangle is centred in local bounds at the origin, trimmed by 1 on each side
      // and rounded with radius 6.
      var bounds = new RectangleF(0, 0, this.Bounds.Width, this.Bounds.Height);
      var trueCenter = bounds.Center;
      var buttonBounds = RectangleF.FromCenter(trueCenter, new SizeF(Sizing.WidthValue, Sizing.HeightValue));
      buttonBounds.Inset(new PaddingF(1));
      var path = GraphicsPath.GetRoundRect(buttonBounds, 6);

      var clr = IsReadOnly ? Colors.Red : Settings.Style.HoverBackground;
      // An alpha of 120 out of 255 makes the fill translucent.
      clr.Ab = 120;

      e.Graphics.FillPath(clr.GetBrush(), path);
      // Draw the bits inside
      var displayMode = IsReadOnly ? ButtonDisplayMode.Bitmap : item.ActualDisplayStyle;
      if (displayMode is ButtonDisplayMode.Bitmap or ButtonDisplayMode.BitmapAndText) DrawIcon(e, item);
      if (displayMode is ButtonDisplayMode.Text or ButtonDisplayMode.BitmapAndText) DrawText(e, item, displayMode);

      var clr2 = IsReadOnly ? Colors.Red : Settings.Style.HighlightBackground;
      e.Graphics.DrawPath(clr2.GetPen(1), path);
    }
    else if (Icon != null)
    {
      Icon?.Draw(e);
    }
  }

  private void DrawIcon(PaintEventArgs e, ToolbarItem item)
  {
    var padding = 3;
    // A padding of 3 on each side turns a ButtonSize of 24 into an 18-pixel square icon, drawn at
    // ButtonPadding + 3 from the top-left.
    var iSize = Settings.Buttons.ButtonSize - padding * 2;
    var icon = IsReadOnly ? ImageResources.CreateEtoIcon(RhinoResources.ResourceIds.Svg_CancelMarkupSvg, typeof(DropControl).Assembly, iSize, iSize, HostUtils.RunningInDarkMode) : item.Icon.GetIcon(iSize, HostUtils.RunningInDarkMode);
    if (icon == null) return;

    var iconPadding = Settings.Buttons.ButtonPadding + padding;
    e.Graphics.DrawImage(icon, new PointF(iconPadding, iconPadding));
  }

  private void DrawText(PaintEventArgs e, ToolbarItem item, ButtonDisplayMode display)
  {
    // The text starts after the icon slot for BitmapAndText and after ButtonPadding otherwise.
    // With TotalButtonSize 30 and ButtonPadding 2, that is an offset of 30 and a width loss of 32,
    // or 2 and 4 for Text.
    var dif = display == ButtonDisplayMode.BitmapAndText ? Settings.Buttons.TotalButtonSize : 0 + Settings.Buttons.ButtonPadding;

    var trueBounds = this.GetTrueBoundsInsideHost();
    trueBounds.X += dif;
    trueBounds.Width -= dif + Settings.Buttons.ButtonPadding;

    var font = ToolbarIconControl.FontSize * Scale;

    e.Graphics.DrawCenteredText(trueBounds, item.GetButtonText(), Settings.Style.Text, font, false, false, FormattedTextWrapMode.Character);
  }

  /// <summary>
  /// Width is the measured text plus 4 × scale, rounded up, plus ButtonPadding, plus
  /// TotalButtonSize for BitmapAndText, and never less than fallbackSquare. Height is
  /// fallbackSquare. Example: text 50.3 wide at scale 1, padding 2: 55 + 2 = 57 in Text mode, or 87
  /// with a TotalButtonSize of 30. Other nodes get a fallbackSquare square.
  /// </summary>
  public static FSize GetDragPreviewSizing(IToolbarNode node, IToolbarSettings settings, float scale, int fallbackSquare)
  {
    if (node is ToolbarItem ti)
    {
      var style = ti.ActualDisplayStyle;
      if (style is ButtonDisplayMode.Text or ButtonDisplayMode.BitmapAndText)
      {
        var res = ToolbarStyles.Font(ToolbarIconControl.FontSize * scale);
        var sizing = res.MeasureString(ti.GetButtonText());
        var width = sizing.Width + 4 * scale;
        return FSize.Fixed(Math.Max(style == ButtonDisplayMode.BitmapAndText ? (int)Math.Ceiling(width) + settings.Buttons.ButtonPadding + settings.Buttons.TotalButtonSize : (int)Math.Ceiling(width) + settings.Buttons.ButtonPadding, fallbackSquare), fallbackSquare);
      }
    }

    return FSize.Fixed(fallbackSquare, fallbackSquare);
  }

  public override Option<Cursor> GetCursor() => IsReadOnly ? Cursors.NotAllowed : Cursors.Pointer;
}
