/*
 * Draws and drives one toolbar button inside a flex layout. Its size comes from the item's display
 * style (bitmap, text, both, or separator) and the toolbar settings, and measured text widths are
 * cached in a static dictionary shared by every instance. OnPaint draws the separator line or the
 * icon and text, then the hover fill, the link triangle, the drag overlay and the outline. Clicks
 * either run the item's left or right macro, open the editor, or show the linked toolbar as a
 * cascade, using a context menu or a panel depending on settings. Drag effects depend on the
 * operating system, the mouse button and the modifier keys.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels.Models;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  class ToolbarIconControl : InteractiveFlexControl
  {
    /// <summary>
    /// Used both to measure text in TryGetSizing and to draw it in OnPaint, so sizes and drawn text
    /// agree.
    /// </summary>
    internal static float FontSize { get; } = HostUtils.RunningOnOSX ? 12 : 8.5f;
    static Font Font { get; } = ToolbarStyles.Font(FontSize);

    /// <summary>
    /// Keyed by button text and never cleared. It stores the raw measured size; the 4-unit padding
    /// is added after the lookup on every call.
    /// </summary>
    static readonly Dictionary<string, SizeF> TextSizeCache = new Dictionary<string, SizeF>();

    public ItemIconViewModel Model => DataModel as ItemIconViewModel;
    public ToolbarItem Item => Model?.Item;

    /// <summary>
    /// Keyed by the triangle's side length and shared by all icons.
    /// </summary>
    static Dictionary<int, GraphicsPath> TrianglePaths { get; } = new Dictionary<int, GraphicsPath>();
    static Dictionary<int, GraphicsPath> CorneredPaths { get; } = new Dictionary<int, GraphicsPath>();

    /// <summary>
    /// OSX does not automatically draw modifier indicator in drag cursor
    /// </summary>
    const Keys OSModifier = Keys.Control;

#pragma warning disable CA1031
    /// <summary>
    /// False when there is no item, so callers can test for a link without checking Item first.
    /// </summary>
    public bool HasLink()
    {
      if (Item == null) return false;
      return !Item.Link.IsEmpty();
    }
#pragma warning restore CA1031

    /// <summary>
    /// Falls back to None when there is no item, which OnPaint draws as a dot with a "?"
    /// placeholder.
    /// </summary>
    ButtonDisplayMode ItemDisplayStyle => Item?.ActualDisplayStyle ?? ButtonDisplayMode.None;

    /// <summary>
    /// The model is built with a null parent. Sizing is computed here, but OriginalSizing is left
    /// unset until SetSizing or ForceSizing runs.
    /// </summary>
    public ToolbarIconControl(ToolbarItem item, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      DataModel = DataNodeViewModel.NodeToModel(item, null);
      Sizing = GetSizing(item);
    }

    SizeF TextSize { get; set; }

    /// <summary>
    /// Recomputes the size and also resets OriginalSizing. ConditionalElements calls this after the
    /// separator orientation may have changed.
    /// </summary>
    public void SetSizing()
    {
      if (Item == null) return;
      Sizing = GetSizing(Item);
      OriginalSizing = Sizing;
    }

    /// <summary>
    /// Records the measured text size in TextSize as a side effect. Separators keep their thin
    /// size, while every other style is raised to at least a TotalButtonSize square when the
    /// computed size is not larger.
    /// </summary>
    FSize GetSizing(ToolbarItem item)
    {
      bool space = Parent is ToolbarTabContents parent && parent.ShowSeparatorsAsHorizontal;
      TryGetSizing(item, Settings, space, out SizeF textSize, out FSize controlSize);
      TextSize = textSize;

      if (item.Style == ButtonStyle.Separator)
      {
        return controlSize;
      }

      // our minimum size is the same as the icon size + button padding
      FSize minSize = FSize.Fixed(Settings.Buttons.TotalButtonSize, Settings.Buttons.TotalButtonSize);
      if (controlSize <= minSize)
      {
        return minSize;
      }
      else
      {
        return controlSize;
      }
    }

    /// <summary>
    /// Get the size of a toolbar item based on the settings
    /// </summary>
    public static FSize GetSizing(ToolbarItem item, IToolbarSettings settings, bool showSeparatorsAsHorizontal)
    {
      TryGetSizing(item, settings, showSeparatorsAsHorizontal, out _, out FSize size);
      return size;
    }

    /// <summary>
    /// Returns false only for a null item, leaving an empty text size and a zero control size.
    /// Every other item yields true with a fixed size.
    /// </summary>
    static bool TryGetSizing(ToolbarItem item, IToolbarSettings settings, bool showSeparatorsAsHorizontal, out SizeF textSize, out FSize controlSize)
    {
      textSize = SizeF.Empty;
      controlSize = FSize.Fixed(0, 0);
      if (item == null) return false;

      if (item.Style == ButtonStyle.Separator)
      {
        int smallAxis = settings.Buttons.SpacerSize;
        int bigAxis = settings.Buttons.TotalButtonSize;
        // A horizontal separator is wide and short. For example, SpacerSize 6 and TotalButtonSize
        // 32 give 32x6, while a vertical separator is 6x32.
        controlSize = showSeparatorsAsHorizontal ? FSize.Fixed(bigAxis, smallAxis) : FSize.Fixed(smallAxis, bigAxis);
        return true;
      }

      var controlHeight = FDimension.Fixed(settings.Buttons.TotalButtonSize);
      if (item.ActualDisplayStyle == ButtonDisplayMode.Bitmap)
      {
        controlSize = new FSize(FDimension.Fixed(settings.Buttons.TotalButtonSize), controlHeight);
        return true;
      }

      var text = item.GetButtonText();
      // Measuring text is done once per distinct string. Buttons with the same text share one
      // entry.
      if (!TextSizeCache.TryGetValue(text, out textSize))
      {
        textSize = Font.MeasureString(text);
        TextSizeCache[text] = textSize;
      }

      // so that we avoid overlapping with the cascade arrow
      textSize.Width += 4;

      // Worked example: a measured width of 37.2 becomes 41.2 after padding and 42 after Ceiling.
      // With ButtonPadding 4 and TotalButtonSize 32, Text gives 46 and BitmapAndText gives 78,
      // both 32 high.
      int width = (int)Math.Ceiling(textSize.Width);
      switch (item.ActualDisplayStyle)
      {
      case ButtonDisplayMode.Text:
        controlSize = new FSize(FDimension.Fixed(width + settings.Buttons.ButtonPadding), controlHeight);
        break;
      case ButtonDisplayMode.BitmapAndText:
        controlSize = new FSize(FDimension.Fixed(width + settings.Buttons.ButtonPadding + settings.Buttons.TotalButtonSize), controlHeight);
        break;
      // Any other display style, including None, gets a square one button wide.
      default:
        controlSize = new FSize(FDimension.Fixed(settings.Buttons.TotalButtonSize), controlHeight);
        break;

      }
      return true;
    }

    /// <summary>
    /// Replaces the computed size outright; GetSizing's minimum square is not applied here.
    /// </summary>
    public void ForceSizing(FSize size)
    {
      Sizing = size;
      OriginalSizing = size;
    }

    /// <summary>
    /// The icon has no child controls to build; everything is painted in OnPaint.
    /// </summary>
    protected override bool CreateChildren()
    {
      return false;
    }

    /// <summary>
    /// Picks the light or dark icon variant for the current theme, at the size chosen by
    /// TrueButtonSize.
    /// </summary>
    Icon GetIcon()
    {
      if (Item == null) return null;
      var (iicon, dark) = Item.GetIIcon(HostUtils.RunningInDarkMode);
      return iicon.GetIcon(TrueButtonSize(), dark);
    }

    /// <summary>
    /// When the host's window has no usable logical pixel size (missing host or window, giving 0),
    /// the configured ButtonSize is used unchanged. Otherwise ImageCache picks the size for that
    /// scale.
    /// </summary>
    int TrueButtonSize()
    {
      // attempt to seem fun to the resolution gods
      float pixels = ((Host as Control)?.ParentWindow?.LogicalPixelSize) ?? 0;
      if (pixels < 0.1f) return Settings.Buttons.ButtonSize;
      return ImageCache.GetPerfectSize(pixels, Settings.Buttons.ButtonSize);
    }

    void DrawHighlightAndSelect(PaintEventArgs e, RectangleF rect)
    {
      // No outline is drawn while a drag is in progress.
      if (State.DragStarted) return;
      if (Item == null) return;
      var highlight = Settings.Style.EnabledHoverBorder;

      var pencolor = IsSelected switch
      {
        true => highlight,
        _ when MouseIsOver => highlight,
        _ => Colors.Transparent,
      };

      // Ab is the byte alpha, so an unselected item that is not hovered (Transparent, alpha 0)
      // draws nothing.
      if (pencolor.Ab <= 0) return;

      // The 15-unit triangle matches the hit area OnClick uses. While the mouse is over it, the
      // button outline is left off so only the link indicator reacts.
      var link = GetTrianglePath(15);
      var corners = GetCorneredPath((int)rect.Width);
      if (MouseInLink(link, MouseIsOver)) return;
      e.Graphics.DrawPath(pencolor.GetPen(), corners);
    }

    /// <summary>
    /// Alpha is a float from 0 to 1 and replaces the color's own alpha.
    /// </summary>
    Color WithAlpha(Color col, float alpha) => new Color(col.R, col.G, col.B, alpha);

    /// <summary>
    /// Paint order matters: later layers cover earlier ones. The outline from
    /// DrawHighlightAndSelect is drawn last so it stays on top.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      if (Item == null) return;
      if (Data == null) return;
      if (Host == null) return;

      GraphicsPath link;
      bool mouseInLink;
      var width = Bounds.Width;
      var clipBounds = e.ClipRectangle;
      var corners = GetCorneredPath(Settings.Buttons.TotalButtonSize);

      if (Item.Style == ButtonStyle.Separator)
      {
        bool horizontal = Parent is ToolbarTabContents parent && parent.ShowSeparatorsAsHorizontal;
        if (horizontal)
        {
          // fit width to the first icon in parent
          width = Parent.Children.FirstOrDefault(c => c is ToolbarIconControl icon && icon.Item?.IsSeparator() == false)?.Sizing.WidthValue ?? width;
        }

        // A horizontal line runs across the middle of the spacer's height, inset by the padding on
        // both ends. A vertical line runs down the center, spanning the icon's height.
        PointF start = horizontal
          ? new PointF(Settings.Buttons.ButtonPadding, Settings.Buttons.SpacerSize / 2)
          : new PointF(width / 2, Settings.Buttons.ButtonPadding);

        PointF to = horizontal
          ? new PointF(width - Settings.Buttons.ButtonPadding, start.Y)
          : new PointF(start.X, Settings.Buttons.ButtonPadding + TrueButtonSize());

        e.Graphics.DrawLine(Settings.Style.FrameEdge.GetPen(), start, to);
        DrawHighlightAndSelect(e, clipBounds);
        return;
      }

      // The placeholder dot is inset 4 units on every side. Painting continues afterwards, so
      // hover and link layers still appear on top of it.
      if (ItemDisplayStyle == ButtonDisplayMode.None)
      {
        var dotBounds = new RectangleF(0, 0, Bounds.Width, Bounds.Height);
        dotBounds.Inset(new PaddingF(4));
        e.Graphics.FillEllipse(Settings.Style.Border.GetBrush(), dotBounds);
        e.Graphics.DrawCenteredText(Bounds, "?", Settings.Style.DisabledText, Font.Size);
      }

      // The default 8-unit triangle is the hit area used to suppress the hover fill.
      link = GetTrianglePath();
      mouseInLink = MouseInLink(link, MouseIsOver);

      // The hover fill is drawn only for bitmap-style buttons and not while the pointer is over
      // the link triangle. When items can be selected, a translucent fill and a 2-unit border are
      // used instead of the plain hover background.
      if (MouseIsOver && Item.Style == ButtonStyle.Bitmap && !mouseInLink)
      {
        if (Options.AllowSelectItems)
        {
          var backgroundColor = Settings.Style.EnabledHoverBorder;
          backgroundColor.Ab = 120;
          e.Graphics.FillPath(WithAlpha(backgroundColor, 0.2f).GetBrush(), corners);
          var borderColor = Settings.Style.EnabledHoverBorder;
          borderColor.Ab = 120;
          e.Graphics.DrawPath(borderColor.GetPen(2), corners);
        }
        else
        {
          e.Graphics.FillPath(Settings.Style.EnabledHoverBackground.GetBrush(), corners);
        }
      }

      switch (ItemDisplayStyle)
      {
      case ButtonDisplayMode.Bitmap:
      case ButtonDisplayMode.BitmapAndText:
        if (GetIcon() is Icon icon)
        {
          // The icon is placed at the padding offset from the top-left corner, which matches the
          // TotalButtonSize square reserved for it in the size calculation.
          PointF point = new PointF(Settings.Buttons.ButtonPadding, Settings.Buttons.ButtonPadding);
          e.Graphics.DrawPixelPerfectImage(Host?.ParentWindow.LogicalPixelSize, icon, point);
        }
        break;
      }

      switch (ItemDisplayStyle)
      {
      case ButtonDisplayMode.BitmapAndText:
      case ButtonDisplayMode.Text:
        {
          // Text starts after the icon square for BitmapAndText, or after the padding for Text,
          // and the right padding is also removed. For example, a width of 78 with TotalButtonSize
          // 32 and padding 4 leaves a text area 42 wide starting at X+32.
          int offsetX = ItemDisplayStyle == ButtonDisplayMode.BitmapAndText
                    ? Settings.Buttons.TotalButtonSize
                    : Settings.Buttons.ButtonPadding;

          RectangleF boundsNoIcon = this.GetTrueBoundsInsideHost();
          boundsNoIcon.X += offsetX;
          boundsNoIcon.Width -= (offsetX + Settings.Buttons.ButtonPadding);
          var text = Item.GetButtonText();
          e.Graphics.DrawCenteredText(boundsNoIcon,
            text,
            Settings.Style.Text,
            Font.Size);
          break;
        }
      }


      // When not hovered, the link triangle shrinks to 4 units; when hovered it keeps the 8-unit
      // path. A dead link is tinted red in both fill and border.
      if (Item.Link.Id != Guid.Empty)
      {
        if (!MouseIsOver)
          link = GetTrianglePath(4);

        var backgroundColor = MouseIsOver ? WithAlpha(Settings.Style.EnabledHoverBorder, 0.4f) : Colors.Gray;
        if (Item.IsLinkDead)
        {
          backgroundColor.Rb = 255;
        }

        var borderColor = MouseIsOver ? Settings.Style.EnabledHoverBorder : Colors.SlateGray;
        if (Item.IsLinkDead)
        {
          borderColor.Gb = 40;
          borderColor.Bb = 0;
          borderColor.Rb = 255;
        }

        // The translation that moves the triangle into the bottom-right corner is undone when the
        // using block ends.
        using (e.Graphics.SaveTransformState())
        {
          if (MouseIsOver)
          {
            var offsetX = Bounds.Width - link.Bounds.Width;
            var offsetY = Bounds.Height - link.Bounds.Height;
            e.Graphics.TranslateTransform(offsetX, offsetY);
            e.Graphics.DrawPath(borderColor.GetPen(), link);
            e.Graphics.FillPath(backgroundColor.GetBrush(), link);
          }
          else
          {
            // When not hovered, the triangle sits 1 unit inside the corner and is filled before
            // its border is drawn. The hovered case draws the border first and then the fill.
            var offsetX = Bounds.Width - link.Bounds.Width - 1;
            var offsetY = Bounds.Height - link.Bounds.Height - 1;
            e.Graphics.TranslateTransform(offsetX, offsetY);
            e.Graphics.FillPath(backgroundColor.GetBrush(), link);
            e.Graphics.DrawPath(borderColor.GetPen(), link);
          }
        }
      }

      // Dims the button while it is the item being dragged.
      if (State.DraggingId == Data?.Id)
      {
        var transparentWhite = Settings.Style.FrameBackground;
        transparentWhite.A = 0.5f;
        e.Graphics.FillPath(transparentWhite.GetBrush(), corners);
      }


      DrawHighlightAndSelect(e, clipBounds);
    }

    PointF GetMouseLocationInControlSpace()
    {
      // Converts the shared screen mouse position into host coordinates and then subtracts this
      // control's location. It yields an empty point when there is no host.
      var mousePosition = Host is null ? PointF.Empty : State.CurrentMouseLocation.ToLocal(Host) - Location;
      return mousePosition;
    }

    /// <summary>
    /// Hit-tests the triangle drawn at the bottom-right corner. Subtracting the control size and
    /// adding the triangle size maps that corner into the triangle's own coordinates. For example,
    /// with bounds 32x32 and an 8-unit triangle, the mouse at (30,30) maps to (6,6), which is
    /// inside because 6+6 ≥ 8.
    /// </summary>
    bool MouseInLink(GraphicsPath link, bool mouseIsOver)
    {
      if (!HasLink()) return false;
      if (State.InMouseLongHold) return false;
      if (!Options.AllowActions) return false;
      if (!mouseIsOver) return false;
      var mousePosition = GetMouseLocationInControlSpace();
      mousePosition -= Bounds.Size;
      mousePosition += link.Bounds.Size;
      return link.FillContains(mousePosition);
    }

    /// <summary>
    /// Builds a right triangle whose right angle is at (size,size), so placed at a corner it fills
    /// the bottom-right area. Paths are created once per size and reused.
    /// </summary>
    static GraphicsPath GetTrianglePath(int size = 8)
    {
      if (!TrianglePaths.TryGetValue(size, out var path) || path == null)
      {
        path = new GraphicsPath();
        path.MoveTo(size, size);
        path.LineTo(new PointF(0, size));
        path.LineTo(new PointF(size, 0));
        path.CloseFigure();
        TrianglePaths.Add(size, path);
      }
      return path;
    }

    IGraphicsPath GetCorneredPath(int size)
    {
      // An item without a link gets a plain rounded rectangle of its current bounds, and size is
      // ignored.
      if (Item?.Link.IsEmpty() ?? false)
      {
        return GraphicsPath.GetRoundRect(new RectangleF(0, 0, Bounds.Width, Bounds.Height), 2);
      }

      // Linked items get a path with rounded corners except at the bottom right, where the link
      // triangle sits. The geometry comes from Bounds, not from size.
      if (!CorneredPaths.TryGetValue(size, out var path) || path == null)
      {
        path = new GraphicsPath();
        var cornerRadius = 2f;
        var diameter = cornerRadius * 2;
        path.AddLine(cornerRadius, 0, Bounds.Width - cornerRadius, 0);
        path.AddArc(new RectangleF(Bounds.Width - diameter, 0, diameter, diameter), 270, 90);
        path.AddLine(Bounds.Width, cornerRadius, Bounds.Width, Bounds.Height);
        path.AddLine(Bounds.Width, Bounds.Height, cornerRadius, Bounds.Height);
        path.AddArc(new RectangleF(0, Bounds.Height - diameter, diameter, diameter), 90, 90);
        path.AddLine(0, Bounds.Height - cornerRadius, 0, cornerRadius);
        path.AddArc(new RectangleF(0, 0, diameter, diameter), 180, 90);
        path.CloseFigure();
      }

      return path;
    }

    public override DragEffects GetEffects(Keys modifiers, MouseButtons buttons) => GetIconEffects(modifiers, buttons);

    /// <summary>
    /// Only the primary button can drag. Shift moves, and Copy needs exactly Application on macOS
    /// and Linux or Control on Windows. Any other combination, or another OS, gives None.
    /// </summary>
    public static DragEffects GetIconEffects(Keys modifiers, MouseButtons buttons)
    {
      return Current.OS switch
      {
        OS.OSX or OS.Linux => buttons == MouseButtons.Primary
          ? modifiers switch
          {
            Keys.Shift => DragEffects.Move,
            Keys.Application => DragEffects.Copy,
            _ => DragEffects.None,
          }
          : DragEffects.None,
        OS.Windows => buttons == MouseButtons.Primary
          ? modifiers switch
          {
            Keys.Shift => DragEffects.Move,
            Keys.Control => DragEffects.Copy,
            _ => DragEffects.None,
          }
          : DragEffects.None,
        _ => DragEffects.None,
      };
    }

    /// <summary>
    /// Clicks on separators, clicks with no button, and clicks when actions are disabled are
    /// ignored. The tooltip is hidden before any action runs.
    /// </summary>
    public override bool OnClick(MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.None) return false;
      if (Item == null) return false;
      if (!Options.AllowActions) return false;
      if (Item.Style == ButtonStyle.Separator) return false; // disabled because this conflicts with the workspace splitter
      if (Host == null) return false;
      Host.Instance.ToolTip.SetVisibility(false);

      // A click inside the 15-unit link triangle opens the cascade. Any other click closes an open
      // cascade panel before continuing.
      if (Item.Link.Id != Guid.Empty && MouseInLink(GetTrianglePath(15), true))
      {
        ShowCascade(e);
        e.Handled = true;
        return true;
      }
      else
      {
        CascadePanel.Hide();
      }

      // Modifiers must match exactly. Shift with right-click edits, Shift with any other button is
      // consumed, and Shift+Control with primary or middle edits. Control alone is consumed.
      // Everything else, including Shift+Control with right-click, runs the macro. Items from the
      // most-recently-used toolbar always run.
      bool fromMru = Item.Parent.Id == NewToolBar.MostRecentlyUsedId;
      var result = (e.Modifiers, e.Buttons) switch
      {
        (Keys.Shift, MouseButtons.Alternate) when !fromMru => Edit(Host),
        (Keys.Shift, _) when !fromMru => true,
        (Keys.Shift | Keys.Control, MouseButtons.Primary) when !fromMru => Edit(Host),
        (Keys.Shift | Keys.Control, MouseButtons.Middle) when !fromMru => Edit(Host),
        (OSModifier, _) when !fromMru => true,
        _ => Run(Host, e),
      };

      return result;
    }

    /// <summary>
    /// A long hold hides the tooltip and opens the cascade with longHold set, so the menu's close
    /// handler can finish the pending click.
    /// </summary>
    public override bool OnMouseLongHold(MouseEventArgs e)
    {
      Host?.Instance.ToolTip.SetVisibility(false);
      return ShowCascade(e, true);
    }

    /// <summary>
    /// Needs no modifier keys, actions and menus enabled, and a link. Resolving the link updates
    /// IsLinkDead, which OnPaint uses to draw the triangle in red.
    /// </summary>
    bool ShowCascade(MouseEventArgs e, bool longHold = false)
    {
      if (Host == null) return false;
      if (Item == null) return false;
      if (e.Modifiers != Keys.None) return false;
      if (!Host.Options.AllowActions) return false;
      if (!Options.AllowMenus) return false;
      if (Item.Link.Id == Guid.Empty) return false;

      if (!TryGetToolbar(out var file, out var toolbar))
      {
        Item.IsLinkDead = true;
        return false;
      }
      else
      {
        Item.IsLinkDead = false;
      }

      if (Settings.Buttons.Cascade == CascadeStyle.AsMenu)
      {
        // The primary button builds the left-click menu from the linked toolbar's items; any other
        // button builds the right-click menu.
        var cascade = e.Buttons == MouseButtons.Primary
            ? ToolbarContextMenu.CreateLeftClickMenu(Host, toolbar.Items)
            : ToolbarContextMenu.CreateRightClickMenu(Host, toolbar.Items);
        // Tooltips are turned off while the menu is open and restored to their earlier setting
        // when it closes. After a long hold, the click handler is also given the current mouse
        // position and a synthetic primary MouseUp.
        bool allowToolTipsOriginal = Host.Options.AllowToolTips;
        cascade.Closed += (_, __) =>
        {
          Host.Options.AllowToolTips = allowToolTipsOriginal;
          if (longHold)
          {
            Host.Instance.UIState.CurrentMouseLocation = new ScreenPointF(Mouse.Position.X, Mouse.Position.Y);
            Host.Instance.UIState.ClickHandler.Update(Host, new MouseEventArgs(MouseButtons.Primary, Keys.None, PointF.Empty, null), "MouseUp");
          }

          return;
        };
        // The menu is shown asynchronously, so this method returns true before the menu appears.
        Application.Instance.AsyncInvoke(() =>
        {
          cascade.Show(Host);
          Host.Options.AllowToolTips = false;
          return;
        });
      }
      else
      {
        PointF showAt;
        // The panel opens beside the button away from the docking edge: to the right when docked
        // left, at the top-left when docked right or bottom, and below the button otherwise. Its
        // size reuses the toolbar's last torn-off size.
        showAt = Host.Orientation switch
        {
          RhinoWorkspacePosition.Left => Bounds.TopRight,
          RhinoWorkspacePosition.Right => Bounds.TopLeft,
          RhinoWorkspacePosition.Bottom => Bounds.TopLeft,
          _ => Bounds.BottomLeft,
        };
        var size = OldCodeExtensions.GetLastTornOffSize(file, toolbar);

        CascadePanel.Show(Host.Instance, Host, file, toolbar, showAt, size);
      }
      return true;
    }

    bool Run(FlexiContainer host, MouseEventArgs e)
    {
      if (Item == null) return false;
      var button = e.Buttons;

      // When the pressed side has no script and the item has a link, the click opens the cascade
      // instead. Middle and primary clicks count as the left side.
      bool checkLink = Item.HasNoDefinedScript(left: e.Buttons != MouseButtons.Alternate);
      if (checkLink && !Item.Link.IsEmpty())
      {
        ShowCascade(e);
        return true;
      }

      // Middle click runs the left macro, right click runs the right macro, and any other button
      // runs nothing.
      var macro = button switch
      {
        MouseButtons.Primary => Model?.Item?.Left,
        MouseButtons.Middle => Model?.Item?.Left,
        MouseButtons.Alternate => Model?.Item?.Right,
        _ => null,
      };

      if (macro == null) return false;
      string script = macro.Script;
      // The placeholder is replaced with the quoted path of the macro's RUI file.
      if (!string.IsNullOrEmpty(script) && macro.TryGetParent(out RuiFile rui))
        script = script.Replace("%RUIFILE%", "\"" + rui.FilePath + "\"");
      string description = macro.GetTooltip();

      // Unless the macro already belongs to the most-recently-used toolbar, its parent item is
      // added to that list asynchronously. If the click came from a cascade panel, the item is
      // also floated to the top of the panel's owner.
      if (macro.Parent.Id != NewToolBar.MostRecentlyUsedId)
      {
        Application.Instance.AsyncInvoke(() =>
            {
              if (macro.Parent is not ToolbarItem parent) return;
              parent.AddToMRU();
            });

        if (((Control)host).ParentWindow is CascadePanel panel)
        {
          if (panel.PseudoOwner is FlexiContainer container)
          {
            Item.HandleFloatToTop(container);
          }
        }
      }

      RhinoApp.SetFocusToMainWindow(host.Instance.Doc);
      // When the side has no script, nothing is run, but the method still returns true. The main
      // window gets focus first either way.
      if (!checkLink) SecretMethods.RunToolbarScript(script, description);

      Mouse.SetCursor(Cursors.Default);

      return true;
    }

    /// <summary>
    /// Returns false when actions are disabled or the item has no owning RUI file. It returns true
    /// when there is no item.
    /// </summary>
    bool Edit(FlexiContainer host)
    {
      if (!Options.AllowActions) return false;

      if (Item != null)
      {
        if (!Item.TryGetParent<RuiFile>(out var file))
        {
          return false;
        }

        // A cascade container is a transient panel, so the dialog is parented to the document's
        // main window instead.
        var uiParent = host is CascadePanel.CascadeContainer ? RhinoEtoApp.MainWindowForDocument(host.Instance.Doc) : host as Control;

        AssembledSerialization.ObtainUserPermissionToEdit(host, file);

        // UI interaction state is cleared before and after the modal dialog, so no press or hover
        // state survives across it.
        host.Instance.UIState.Clear();
        RuiExplorerDialog.OpenAt(host.Instance, Item).ShowModal(uiParent);
        host.Instance.UIState.Clear();
      }

      return true;
    }

    /// <summary>
    /// Follows the link to a toolbar and then to the RUI file that owns it. A failure at any step
    /// returns false with both outputs at their defaults.
    /// </summary>
    bool TryGetToolbar(out RuiFile file, out NewToolBar toolBar)
    {
      toolBar = default;
      file = default;
      if (Item == default) return false;
      if (!Item.Link.TryGetToolbar(out toolBar)) return false;
      if (!toolBar.TryGetParent(out file)) return false;
      return true;
    }

    /// <summary>
    /// Same rules as GetIconEffects, plus the AllowDrag option, and items on the most-recently-used
    /// toolbar cannot be dragged.
    /// </summary>
    public override DragEffects CanDrag(MouseEventArgs e)
    {
      if (!Options.AllowDrag) return DragEffects.None;
      if (e.Buttons != MouseButtons.Primary) return DragEffects.None; // Can only drag with left mouse button
      if (Item?.Parent.Id == NewToolBar.MostRecentlyUsedId) return DragEffects.None;
      return e.Modifiers switch
      {
        Keys.Shift => DragEffects.Move,
        Keys.Application /* mac command key */ when OS.Unix.HasFlag(Current.OS) => DragEffects.Copy,
        Keys.Control when Current.OS == OS.Windows => DragEffects.Copy,
        _ => DragEffects.None
      };
    }

    /// <summary>
    /// Applies only to separators inside a ToolbarTabContents when HideSeparatorsOnMultipleRows is
    /// set. With TotalButtonSize 32, the limit is 48. A parent at most 48 wide makes separators
    /// horizontal, and a parent at most 48 high, or one that has not wrapped, keeps the separator.
    /// </summary>
    protected override void ConditionalElements()
    {
      if (Parent is not ToolbarTabContents parent) return;

      if (Item?.Style != ButtonStyle.Separator) return;

      if (!Options.HideSeparatorsOnMultipleRows) return;

      bool wrapped = parent.TrulyWrapped();
      bool shouldReplaceWithHorizontalSpace = parent.Sizing.WidthValue <= Settings.Buttons.TotalButtonSize * 1.5;
      bool hide = (parent.Sizing.HeightValue <= Settings.Buttons.TotalButtonSize * 1.5) || !wrapped;
      if (parent.RenderAsOneItemPerRow())
      {
        // In one-item-per-row layout, separators become horizontal when the parent is exactly as
        // wide as its first child.
        shouldReplaceWithHorizontalSpace = parent.Sizing.WidthValue == parent.Children.First().Sizing.WidthValue;
      }

      if (shouldReplaceWithHorizontalSpace)
        parent.ShowSeparatorsAsHorizontal = true;

      // A kept separator clears the parent's wrap indices and is resized for its new orientation.
      // Otherwise the separator is hidden.
      if (hide || shouldReplaceWithHorizontalSpace)
      {
        Parent.WrapIndicies.Clear();
        SetSizing();
      }
      else
      {
        HideElement();
      }
    }

    public override bool ShowCustomToolTip()
    {
      // With no host, custom tooltips default to allowed.
      return Host?.Options.AllowToolTips ?? true;
    }

#pragma warning restore CA1031

    /// <summary>
    /// Gives a short label: "err" with no item, "Spacer " for separators, and "Icon" otherwise.
    /// </summary>
    public override string ToString() => Item?.Style switch
    {
      null => "err",
      ButtonStyle.Separator => "Spacer ",
      _ => "Icon",
    };
  }

}
