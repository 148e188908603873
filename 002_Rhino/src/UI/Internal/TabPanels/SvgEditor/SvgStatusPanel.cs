/*
 * Draws the status bar under the SVG view, showing cursor coordinates, a three-state snapping
 * toggle, a zoom dropdown and a summary of the selection. Most values are bound to the
 * SvgViewModel in the DataContext, and the dropdown and the workspace's mouse wheel also talk to
 * each other through AvailableScales. The constructor sets the size first because InitLayout
 * copies Height into child controls, and InitBindings runs after InitLayout because it binds the
 * controls created there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// Describes a panel that contains the status of the current svg viewer.
/// Example: information about the pixel distance, zoom, and scaling options...
/// </summary>
class SvgStatusPanel : Panel
{
  private Label PixelLabel { get; set; }

  private StatusToggleButton SnappingButton { get; set; }

  private DropDown ScaleDropDown { get; set; }

  /// <summary>
  /// Slot 0 is the live entry that the mouse-wheel handler overwrites; the other entries are
  /// presets, parsed by dropping the percent sign and dividing by 100, so "250%" becomes 2.5.
  /// </summary>
  private ObservableCollection<string> AvailableScales { get; } =
  [
    "100%",
    "25%",
    "50%",
    "75%",
    "100%",
    "125%",
    "250%",
    "500%"
  ];

  private Label SelectionIndicator { get; set; }

  internal SvgStatusPanel(SvgView view)
  {
    SetSizing();
    InitLayout(view);
    InitBindings(view);
    this.UseRhinoStyle();
  }

  private void SetSizing()
  {
    Height = 28;
    Width = -1;
  }

  private void InitLayout(SvgView view)
  {
    PixelLabel = new Label
    {
      Width = 110,
      Height = 24,
      TextAlignment = TextAlignment.Center,
      VerticalAlignment = VerticalAlignment.Center
    };

    SnappingButton = new StatusToggleButton(LocalizeString("Snapping", 3280))
    {
      Width = 125,
      Tag = SvgSnappingStatus.FullPixel,
      Text = LocalizeString("Snap to 1.0 px", 3281)
    };

    ScaleDropDown = new DropDown
    {
      Width = 100,
      Height = 24,
      DataStore = AvailableScales,
      SelectedIndex = 0
    };

    SelectionIndicator = new Label
    {
      Height = Height,
      VerticalAlignment = VerticalAlignment.Center
    };

    var topLine = new Drawable
    {
      Height = 2,
      Width = -1
    };

    topLine.Paint += (_, e) =>
    {
      e.Graphics.FillRectangle(
        SvgStyles.Instance.FrameBackground, e.ClipRectangle);
    };

    var layout = new DynamicLayout
    {
      Height = Height,
      Padding = new Padding(2),
      Spacing = new Size(8, 2),
      Width = -1
    };

    layout.BeginHorizontal();
    layout.Add(PixelLabel);
    layout.Add(SnappingButton);
    layout.Add(ScaleDropDown);
    layout.AddSpace(false, false);
    layout.Add(SelectionIndicator);
    layout.AddSpace(true, true);
    layout.EndHorizontal();

    var frame = new DynamicLayout();
    frame.BeginVertical();
    frame.Add(topLine, true, false);
    frame.Add(layout, true, true);
    frame.EndVertical();

    Content = frame;
  }

  private string GetCoordinateString(PointF p)
  {
    var model = DataContext as SvgViewModel;
    if (model is null)
      return string.Empty;

    // SVG units keep factor 1; otherwise pixels are scaled by GetPixelTabSize over CanvasSize, so
    // a factor of 0.5 turns the point (10, 3) into "x 5.00, y 1.50", with invariant culture
    // keeping a dot as separator.
    var factor = 1d;
    if (model.PixelTabSize != SvgPixelEquivalent.Svg)
    {
      // if we are in a physical unit, we need to get factor to convert from pixel to cm, inches, mm...
      // ex 1px @ 150 ppi it would be 0.1692cm (2.54cm per 150 px -> 0.01692cm per px -> 0.1692cm per UserUnit (10 px))
      factor = model.GetPixelTabSize() / model.CanvasSize;

    }
    return FormattableString.Invariant($"x {p.X * factor:0.00}, y {p.Y * factor:0.00}");
  }

  private void InitBindings(SvgView view)
  {
    // Bind to pixel status of view model
    PixelLabel.BindDataContext(
      e => e.Text,
      Binding.Property((SvgViewModel vm) => vm.PixelLocation).Convert(pl => GetCoordinateString(pl)));

    ScaleDropDown.BindDataContext(
      s => s.Visible,
      Binding.Property((SvgViewModel m) => m.Options).Convert(o => o.IncludeZoom()));

    // Captured by the handler so reselecting the last handled index does nothing.
    var currentIndex = ScaleDropDown.SelectedIndex;
    ScaleDropDown.SelectedIndexChanged += (_, _) =>
    {
      if (!view.Model.Options.IncludeZoom())
        return;

      if (ScaleDropDown.SelectedIndex == currentIndex)
        return;

      currentIndex = ScaleDropDown.SelectedIndex;
      if (ScaleDropDown.SelectedValue is string scaleString)
      {
        // Unparsable text ends the handler early, skipping the selection buffer recalculation as
        // well.
        if (!float.TryParse(scaleString.Replace("%", ""), out var perfComp))
          return;

        var newScale = perfComp / 100f;
        view.ZoomTo(newScale);
        view.Workspace.Invalidate();
      }

      if (view.FindChild<SvgWorkspace>() is { } ws)
      {
        ws.RecalcSelectionBuffer();
      }
    };

    view.Workspace.ZoomHandler.OnMouseWheel += (_, e) =>
    {
      if (!view.Model.Options.IncludeZoom())
        return;

      // The wheel value times 100 is rounded to a whole percent, e.g. 1.374 becomes "137%"; if
      // another index was selected, the index handler then parses this rounded text and zooms to
      // it, and if slot 0 was already selected its same-index guard returns.
      AvailableScales[0] = $"{e * 100:0}%";
      ScaleDropDown.SelectedIndex = 0;
    };

    SnappingButton.BindDataContext(
      l => l.Tag,
      (SvgViewModel vm) => vm.SnapSize);

    SnappingButton.BindDataContext(
      l => l.Text,
      Binding.Property((SvgViewModel vm) => vm.SnapSize).Convert(s => SwitchPixelLabel(s)));

    // Active, and with it the bold highlighted look, is on only while snapping is off.
    SnappingButton.BindDataContext(
      l => l.Active,
      Binding.Property((SvgViewModel vm) => vm.SnapSize).Convert(s => s == SvgSnappingStatus.NoSnap));

    SelectionIndicator.BindDataContext(
      s => s.Text,
      Binding.Property((SvgViewModel vm) => vm.CurrentDocument)
        .Convert(GetSelectedText));

    SnappingButton.MouseDown += (s, e) =>
    {
      if (SnappingButton.Tag is SvgSnappingStatus status)
      {
        var model = SnappingButton.DataContext as SvgViewModel;
        // The current state comes from Tag, bound to SnapSize, and each press advances it: full
        // pixel to half pixel, half pixel to off, off to full pixel.
        switch (status)
        {
          case SvgSnappingStatus.NoSnap:
            model?.SetSnappingToFullPixel();
            break;
          case SvgSnappingStatus.HalfPixel:
            model?.DisableSnapping();
            break;
          case SvgSnappingStatus.FullPixel:
            model?.SetSnappingToHalfPixel();
            break;
        }

        SnappingButton.Invalidate();
      }
    };
  }

  string GetSelectedText(InteractiveSvgDocumentElement doc)
  {
    var items = doc
      .GetElementsWithoutDocument<InteractiveSvgObject>()
      .Where(d => d.Selected);

    // Deduplicating by runtime type lists each type once in the suffix, while count still counts
    // every selected object, so three selected objects of one type read "Selected 3 objects"
    // followed by a single name.
    var hashItems = items.ToHashSet(new UniqueType());
    var suffix = string.Join(", ", hashItems);
    suffix = suffix.Replace("Svg", "").Replace("Interactive", "");

    var count = items.Count();
    if (count == 0)
      return LocalizeString("Nothing selected", 4844);

    if (count == 1)
      return string.Format(LocalizeString("Selected 1 object : {0}", 5544), suffix);

    return string.Format(LocalizeString("Selected {0} objects : {1}", 5545), count, suffix);
  }

  string SwitchPixelLabel(SvgSnappingStatus status)
  {
    // Any status other than half or full pixel, NoSnap included, gets "No Snapping"; the
    // invalidate makes the button repaint with the new text.
    var str = status switch
    {
      SvgSnappingStatus.HalfPixel => LocalizeString("Snap to 0.5 px", 3283),
      SvgSnappingStatus.FullPixel => LocalizeString("Snap to 1.0 px", 3282),
      _ => LocalizeString("No Snapping", 3284)
    };

    SnappingButton.Invalidate();
    return str;
  }

  /// <summary>
  /// Toggle-style Drawable that fills a rounded rectangle with the tab highlight while hovered or
  /// active and draws its Text centered, in bold when active.
  /// </summary>
  internal class StatusToggleButton : Drawable
  {
    private bool Hover { get; set; }
    internal bool Active { get; set; }
    internal string Text { get; set; }
    internal StatusToggleButton(string text, bool active = false)
    {
      Text = text;
      Hover = false;
      Active = active;

      Width = 80;
      Height = 24;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var path = GraphicsUtils.CreateRoundedRectanglePath(e.ClipRectangle, 4);

      var backgroundColor = Colors.Transparent;
      var font = new Font("Arial", 10, FontStyle.None, FontDecoration.None);

      if (Hover || Active)
        backgroundColor = SvgStyles.Instance.TabHighlight;

      if (Active)
        font = new Font("Arial", 10, FontStyle.Bold, FontDecoration.None);

      e.Graphics.FillPath(backgroundColor, path);
      e.Graphics.DrawCenteredText(font, SvgStyles.Instance.TextColor, e.ClipRectangle, Text);

      base.OnPaint(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      e.Handled = true;
      Hover = true;
      Invalidate();
      base.OnMouseMove(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      Hover = false;
      Invalidate();
      base.OnMouseLeave(e);
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      e.Handled = true;
      // Active flips on every press before base.OnMouseDown raises the MouseDown event to
      // subscribers such as the snapping handler.
      Active = !Active;

      Invalidate();
      base.OnMouseDown(e);
    }
  }
}

/// <summary>
/// Treats objects as equal when their runtime types match, so a set built with it keeps one object
/// per type; a null on either side is never equal, and the type's hash keeps equal objects hashing
/// alike.
/// </summary>
class UniqueType : IEqualityComparer<InteractiveSvgObject>
{
  public bool Equals(InteractiveSvgObject x, InteractiveSvgObject y)
  {
    if (x is null || y is null)
      return false;

    return x.GetType().Equals(y.GetType());
  }

  public int GetHashCode(InteractiveSvgObject obj)
  {
    return obj.GetType().GetHashCode();
  }
}
