/*
 * Draws one tab header and turns clicks on it into selection of its toolbar or panel in the
 * container. Its size comes from the display style chosen by the dock side and, for text styles,
 * the measured name; side tabs are painted rotated by 90 degrees. Two static caches are shared by
 * all tabs: text sizes keyed by name and rounded paths keyed by bounds. Paint picks its fill by
 * state, with dragging ahead of selection and selection ahead of hover.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class TabIcon : InteractiveFlexControl
  {
    private static Dictionary<string, Size> TextSizing { get; } = new Dictionary<string, Size>();
    private static Dictionary<RectangleF, IGraphicsPath> PathCache { get; } = new Dictionary<RectangleF, IGraphicsPath>();

    public IToolbarOrPanel ContentOfTab { get; }
    public IToolbarContainer Container { get; }
    public bool IsDragging { get; set; }

    /// <summary>
    /// Falls back to the localized Unknown label when the content, its name or the text is null or
    /// empty, so measuring and drawing get a label.
    /// </summary>
    public string Name
    {
      get
      {
        var result = ContentOfTab?.Name?.GetText();
        if (string.IsNullOrEmpty(result))
        {
          result = Localization.LocalizeString("Unknown", 4525);
        }

        return result;
      }
    }
    public Lazy<Size> NameLength { get; }

    /// <summary>
    /// Selection lives in the container, so tabs of one container share one selected id; assigning
    /// false is ignored.
    /// </summary>
    public bool Selected
    {
      get => Container.SelectedId == ContentOfTab.Id;
      set
      {
        if (!value)
        {
          // Cannot unselect a tab, can only select one tab
          return;
        }

        Container.SelectedId = ContentOfTab.Id;
      }
    }

    public FlexExtensions.TabRenderSide TabSide { get; set; }
    public TabDisplayStyle Style => TabSide switch
      {
        FlexExtensions.TabRenderSide.Top or
          FlexExtensions.TabRenderSide.Bottom => Settings.Tabs.DockedTopBottomTabStyle,
        FlexExtensions.TabRenderSide.Left or
          FlexExtensions.TabRenderSide.Right => Settings.Tabs.DockedSideTabStyle,
        _ => Settings.Tabs.FloatingTabStyle
      };

    public TabIcon(IToolbarOrPanel data, IToolbarContainer container, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      DataModel = DataNodeViewModel.NodeToModel(data);
      ContentOfTab = data;
      Container = container;
      TabSide = data.ResolveTabSide();
      // Measurement is deferred, but the width switch below forces it for text styles;
      // ContentOfTab and TabSide must already be set because Name and Style read them.
      NameLength = new Lazy<Size>(GetNameLength, LazyThreadSafetyMode.None);

      // Worked example with TabRadius 4 and TabExtraSpacing 2: spacing is 6, so a text-only tab
      // with a 60-wide name gets height 30 + 12 = 42 and width 60 + 12 = 72.
      var spacing = Settings.Tabs.TabRadius + Settings.Tabs.TabExtraSpacing;
      var height = Style switch
        {
          TabDisplayStyle.TextOnly => 30,
          TabDisplayStyle.ImageOnly => Settings.Tabs.TabIconSize,
          TabDisplayStyle.ImageAndText => 30 + Settings.Tabs.TabIconSize,
          _ => 10
        };
      height += 2 * spacing;

      int width = Style switch
        {
          TabDisplayStyle.TextOnly => NameLength.Value.Width,
          TabDisplayStyle.ImageOnly => Settings.Tabs.TabIconSize,
          TabDisplayStyle.ImageAndText => NameLength.Value.Width + Settings.Tabs.TabIconSize,
          _ => 10
        };
      width += 2 * spacing;

      // Side tabs take the fixed TabHeight across and grow along their length; all other sides
      // swap the two dimensions.
      Sizing = TabSide switch
        {
          FlexExtensions.TabRenderSide.Left or
            FlexExtensions.TabRenderSide.Right => new FSize(
            FDimension.Fixed(Settings.Tabs.TabHeight),
            FDimension.Grow(height, width)),

          _ => new FSize(FDimension.Grow(height, width), FDimension.Fixed(Settings.Tabs.TabHeight)),
        };
    }

    private Size GetNameLength()
    {
      if (TextSizing.TryGetValue(Name, out var value))
      {
        return value;
      }

      // Measured once per distinct name at the tab font size, then served from the shared cache.
      value = (Size)ToolbarStyles.Font(FontSize(), FontStyle.None).MeasureString(Name);
      TextSizing[Name] = value;
      return value;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var bounds = new RectangleF(0, 0, Sizing.WidthValue, Sizing.HeightValue);
      // NaN marks no rotation; left tabs turn -90 and right tabs 90 degrees about the centre, and
      // bounds are transformed so the path matches the rotated space.
      var rotation = TabSide switch
        {
          FlexExtensions.TabRenderSide.Left => -90,
          FlexExtensions.TabRenderSide.Right => 90,
          _ => float.NaN
        };
      if (!float.IsNaN(rotation))
      {
        var matrix = Matrix.FromRotationAt(rotation, bounds.Center);
        e.Graphics.MultiplyTransform(matrix);
        bounds = Eto.Drawing.Matrix.TransformRectangle(matrix, bounds);
      }
      // Paths are cached per rectangle and never removed here, so tabs with identical bounds share
      // one path object.
      if (!PathCache.TryGetValue(bounds, out var path))
      {
        path = bounds.CreateAttachedRoundedRectanglePath(Settings.Tabs.TabRadius);
        PathCache.Add(bounds, path);
      }

      Pen pen = Settings.Style.Border.GetPen(1);
      if (IsDragging)
      {
        e.Graphics.FillPath(Settings.Style.HighlightBackground.GetBrush(), path);
        pen = Settings.Style.HighlightBorder.GetPen(1);
        e.Graphics.DrawPath(pen, path);
      }
      else if (Selected)
      {
        e.Graphics.FillPath(Settings.Style.Background.GetBrush(), path);
        e.Graphics.DrawPath(pen, path);
      }
      else if (MouseIsOver)
      {
        e.Graphics.FillPath(Settings.Style.EditBackground.GetBrush(), path);
        e.Graphics.DrawPath(pen, path);
      }
      else
      {
        // Draw others lower
        var backgroundColor = Settings.Style.Background;

        e.Graphics.FillPath(backgroundColor.GetBrush(), path);

        var frameBg = Settings.Style.FrameBackground;

        // The frame overlay fades with ZIndex: in dark mode alpha starts at 140, so ZIndex 5 gives
        // 125; in light mode ZIndex 5 takes 15 off the style's alpha. The border alpha then
        // follows the overlay.
        if (HostUtils.RunningInDarkMode)
        {
          frameBg.Ab = 140 - ZIndex * 3;
        }
        else
        {
          frameBg.Ab -= ZIndex * 3;
        }

        e.Graphics.FillPath(frameBg.GetBrush(), path);

        var borderColor = Settings.Style.Border;
        borderColor.Ab = frameBg.Ab;

        e.Graphics.DrawPath(borderColor.GetPen(1), path);
      }

      // Icon and text are drawn only for top and bottom tabs; side tabs get just the tab shape.
      if (TabSide is FlexExtensions.TabRenderSide.Top or FlexExtensions.TabRenderSide.Bottom)
      {
        var spacing = Settings.Tabs.TabRadius / 2f + Settings.Tabs.TabExtraSpacing;
        // Centres the icon vertically, e.g. TabHeight 24 and TabIconSize 16 give iconY 4.
        var iconY = (Settings.Tabs.TabHeight - Settings.Tabs.TabIconSize) / 2f;
        var iconBounds = new RectangleF(0, iconY, Settings.Tabs.TabIconSize, Settings.Tabs.TabIconSize);
        var textBounds = new RectangleF(0, iconY, Bounds.Width - spacing, Bounds.Height);
        var rect = new RectangleF(0f, 0f, Bounds.Width, Bounds.Height);
        // Text-only tabs inset the text by spacing; other styles inset the icon instead, and
        // image-only later recentres it in the whole tab.
        if (Style == TabDisplayStyle.TextOnly)
        {
          textBounds.X += spacing;
          textBounds.Width -= spacing;
        }
        else
        {
          iconBounds.X += spacing;
        }

        if (Style != TabDisplayStyle.TextOnly)
        {
          if (Style == TabDisplayStyle.ImageOnly)
          {
            iconBounds = RectangleF.FromCenter(rect.Center, new SizeF(Settings.Tabs.TabIconSize, Settings.Tabs.TabIconSize));
          }

          e.Graphics.DrawImage(
            ContentOfTab?.GetIconOrChildIcon(Settings.Tabs.TabIconSize, HostUtils.RunningInDarkMode),
            iconBounds);
        }

        if (Style == TabDisplayStyle.ImageAndText)
        {
          var bump = iconBounds.Width + spacing;
          textBounds.X += bump;
          textBounds.Width -= bump;
        }

        if (Style != TabDisplayStyle.ImageOnly)
        {
          var textColor = Selected ? Settings.Style.Text : Settings.Style.DisabledText;
          if (IsDragging)
          {
            textColor = Settings.Style.TextLight;
          }
          textColor = Settings.Style.Text;

          e.Graphics.DrawCenteredText2(textBounds, Name, textColor, FontSize());
        }
      }
    }

    /// <summary>
    /// Half the tab height minus one, truncated: a TabHeight of 24 gives 11.
    /// </summary>
    private int FontSize() => (int) (Settings.Tabs.TabHeight / 2f - 1f);

    public override bool OnClick(MouseEventArgs e)
    {
      if (Host == null)
      {
        return false;
      }
      // A secondary click on a tab inside a ContainerData opens the contents list at the click's
      // screen position.
      if (e.Buttons == MouseButtons.Alternate && Data?.Parent is ContainerData belongsTo)
      {
        var pos = Host.PointToScreen(e.Location);
        ContainerContentsList.Show(Host.Instance, (Point)pos, new Some<ContainerData>(belongsTo));
        return true;
      }
      if (e.Buttons is not MouseButtons.Primary)
      {
        return false;
      }
      if (e.Modifiers is not Keys.None)
      {
        return false;
      }
      Selected = true;
      return true;
    }

    protected override bool CreateChildren()
    {
      return false;
    }

    public override DragEffects CanDrag(MouseEventArgs e)
    {
      if (!Options.AllowDrag)
      {
        return DragEffects.None;
      }

      if (Settings.Tabs.LockLayout)
      {
        return DragEffects.None;
      }

      return DragEffects.Move;
    }
  }
}
