/*
 * Builds a dialog for composing a custom linetype and draws a live preview of it. Each control
 * binds through the data context to a LinetypeDialogCustomViewmodel, and most of them repaint the
 * preview drawable when their value changes. The preview goes through DrawLinetypePreviewCore. It
 * normalizes a copy of the linetype, picks a length scale, and then draws three kinds of geometry
 * from DrawingUtilities (fills, lines and shapes) along a static preview curve that is cached by
 * size. When the dialog closes, the view model handles a cancel, may add the linetype to the
 * document and disposes its previews.
 */
#pragma warning disable 618
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.Resources;

namespace Rhino.UI.Forms
{
  class LinetypeDialogCustom : CommandDialog
  {
    private RhinoDoc m_doc;
    /// <summary>
    /// Serves as the data context for every binding in the dialog, and the close handler calls into
    /// it.
    /// </summary>
    public LinetypeDialogCustomViewmodel ViewModel;

    /// <summary>
    /// Cache for the preview curve, keyed by the preview width and height.
    /// </summary>
    private static Tuple<Curve, int, int> _cachedPreviewCurve;

    /// <summary>
    /// Draws a preview of a linetype along a small curve. Nothing is drawn unless the
    /// linetype is part of the document.
    /// </summary>
    /// <param name="lt">Linetype to draw the preview for.</param>
    /// <param name="width">Preview width in destination pixels.</param>
    /// <param name="height">Preview height in destination pixels.</param>
    /// <param name="gfx">Graphics to draw into. Callers are responsible for filling any
    /// background before calling.</param>
    /// <param name="color">Foreground color for the linetype fill, stroke, and shapes.</param>
    /// <param name="maxShapeExtent">
    /// When &gt; 0, used as the maximum shape extent instead of the linetype's own, so the
    /// largest shape draws at 60% of the preview height.
    /// </param>
    public static void DrawLinetypePreview(RhinoDoc doc, Linetype lt, int width, int height, Eto.Drawing.Graphics gfx, Eto.Drawing.Color color, double maxShapeExtent = 0.0)
    {
      if (lt == null)
        return;

      // The linetype is looked up by name only, so a linetype that is not found under its name in
      // the document draws nothing.
      if (doc == null || doc.Linetypes.FindName(lt.Name) == null)
        return;

      DrawLinetypePreviewCore(lt, width, height, gfx, color, maxShapeExtent);
    }

    /// <summary>
    /// Body of <see cref="DrawLinetypePreview"/> that doesn't need a document.
    /// </summary>
    internal static void DrawLinetypePreviewCore(Linetype lt, int width, int height, Eto.Drawing.Graphics gfx, Eto.Drawing.Color color, double maxShapeExtent = 0.0)
    {
      if (lt == null || gfx == null)
        return;

      // The returned curve is the static cached instance shared by every preview of this size, so
      // it is only read here and never disposed.
      var curve = CreatePreviewCurve(width, height);

      // Width units are cleared on a new Linetype built from lt, so the passed-in object is not
      // changed by the preview.
      if (lt.WidthUnits != UnitSystem.None)
      {
        lt = new Linetype(lt);
        lt.WidthUnits = UnitSystem.None;
      }

      // Scale very short or very long patterns.
      double lengthScaleLt = 1.0;
      var nSegs = lt.SegmentCount;
      if (nSegs > 1)
      {
        var tot = lt.PatternLength;
        if (tot > 0)
        {
          // The preview curve is scaled to length 50, so this is the number of pattern repeats
          // along it. For example, a pattern length of 20 gives 2.5 repeats, which is below 5, so
          // the scale becomes 10/20 = 0.5 and the pattern repeats 5 times. A pattern length of 0.5
          // gives 100 repeats, so the scale becomes 1/0.5 = 2 and it repeats 50 times.
          var total = 50.0 / tot;
          if (total < 5.0 || total > 50.0)
          {
            lengthScaleLt = (total < 5.0 ? 10.0 : 1.0) / tot;
            var tmp = new Linetype(lt);
            // Segments are read from lt and written scaled into the copy, keeping each gap flag,
            // so only the segment lengths change.
            for (var i = 0; i < nSegs; i++)
            {
              double length;
              bool gap;
              lt.GetSegment(i, out length, out gap);
              tmp.SetSegment(i, lengthScaleLt * length, gap);
            }
            lt = tmp;
          }
        }
      }
      // The pattern scale is the default length scale, which is replaced below only when there are
      // shapes to fit.
      double lengthScale = lengthScaleLt;

      double maxShape = maxShapeExtent > 0.0
        ? maxShapeExtent
        : DrawingUtilities.LinetypeMaxShapeExtent(lt);
      if (maxShape > 0)
      {
        var bbox = curve.GetBoundingBox(false);
        double pimgWidth = bbox.Max.X - bbox.Min.X;
        // The image height is the curve width stretched to the control's aspect ratio. With a
        // 200x60 control and a curve 50 wide this gives 50*60/200 = 15, and a maximum shape extent
        // of 3 then gives a length scale of 15*0.6/3 = 3, so the largest shape is 9 units tall.
        double imgHeight = width > 0 ? pimgWidth * height / width : bbox.Max.Y - bbox.Min.Y;
        if (imgHeight > 0)
          lengthScale = imgHeight * 0.6 / maxShape;
      }

      // fills
      var fillPolys = DrawingUtilities.CreateLinetypePreviewGeometryEx(curve, lt, width, height, lengthScale, 0);

      // Fills are drawn without antialiasing on macOS.
      bool antialiasingOn = false;
      // On macOS the flag records that antialiasing was switched off for the fills and must be
      // switched back on after them.
      if (HostUtils.RunningOnOSX)
      {
        gfx.AntiAlias = false;
        antialiasingOn = true;
      }

      foreach (var poly in fillPolys)
      {
        var pts = new List<Eto.Drawing.PointF>();
        foreach (var p in poly)
        {
          var pp = new Eto.Drawing.PointF(p.X, p.Y);
          pts.Add(pp);
        }

        var etoPts = pts.ToArray();
        // Empty polygons are skipped rather than passed to FillPolygon.
        if (etoPts.Length > 0)
          gfx.FillPolygon(color, etoPts);
      }

      if (antialiasingOn)
        gfx.AntiAlias = true;

      // Pen with explicit 1px width.
      var linesPen = new Eto.Drawing.Pen(color, 1f);
      // lines
      var bandLines = DrawingUtilities.CreateLinetypePreviewGeometryEx(curve, lt, width, height, lengthScale, 1);
      foreach (var bandLine in bandLines)
      {
        // A polyline needs at least two points to draw a line, so shorter band lines are skipped.
        if (bandLine.Length < 2)
          continue;

        var etoPts = new Eto.Drawing.PointF[bandLine.Length];
        for (var i = 0; i < bandLine.Length; i++)
          etoPts[i] = new Eto.Drawing.PointF(bandLine[i].X, bandLine[i].Y);

        gfx.DrawLines(linesPen, etoPts);
      }

      // Shapes are filled as closed figures of one path with the alternate fill mode.
      var shapePolys = DrawingUtilities.CreateLinetypePreviewGeometryEx(curve, lt, width, height, lengthScale, 2);
      // The shape path is built only when there are shape polygons, so linetypes without shapes
      // skip the path fill.
      if (shapePolys.Count > 0)
      {
        var shapePath = new Eto.Drawing.GraphicsPath { FillMode = Eto.Drawing.FillMode.Alternate };
        foreach (var poly in shapePolys)
        {
          if (poly.Length < 2)
            continue;

          var etoPts = new Eto.Drawing.PointF[poly.Length];
          for (var i = 0; i < poly.Length; i++)
            etoPts[i] = new Eto.Drawing.PointF(poly[i].X, poly[i].Y);
          shapePath.AddLines(etoPts);
          // Each polygon is closed as its own figure, so the alternate fill mode can leave the
          // regions where figures overlap unfilled.
          shapePath.CloseFigure();
        }
        gfx.FillPath(color, shapePath);
      }

    }

    /// <summary>
    /// Builds the dialog from the selected objects. Apart from how the view model is seeded, this
    /// constructor matches the one below.
    /// </summary>
    public LinetypeDialogCustom(RhinoDoc doc, RhinoObject[] selectedObjects)
    {
      m_doc = doc;
      Title = Localization.LocalizeString("Custom Linetype", 1097);

      ViewModel = new LinetypeDialogCustomViewmodel(doc, selectedObjects);

      CreateUi();
    }

    /// <summary>
    /// Builds the dialog from a given linetype, with the same layout as the constructor that takes
    /// selected objects.
    /// </summary>
    public LinetypeDialogCustom(RhinoDoc doc, Linetype startingLinetype)
    {
      m_doc = doc;
      Title = Localization.LocalizeString("Custom Linetype", 1097);

      ViewModel = new LinetypeDialogCustomViewmodel(doc, startingLinetype);

      CreateUi();
    }

    /// <summary>
    /// Creates and binds every control, arranges them in a property panel and wires up the resize
    /// and close handlers. The data context is set last, after the content is in place.
    /// </summary>
    void CreateUi()
    {
      var preview = new Drawable
      {
        Size = new Size(200, 60)
      };
      // The paint handler fills white and then the panel background color, and draws in the
      // enabled text color. It calls the core routine directly, so the edited linetype is drawn
      // whether or not it is in the document.
      preview.Paint += (sender, e) =>
      {
        //white background
        e.Graphics.FillRectangle(Colors.White, e.ClipRectangle);

        if (ViewModel.Linetype == null)
          return;

        var lt = ViewModel.Linetype;

        var graphics = e.Graphics;
        graphics.FillRectangle(Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.PanelBackground).ToEto(), graphics.ClipBounds);

        var color = Rhino.ApplicationSettings.AppearanceSettings.GetPaintColor(Rhino.ApplicationSettings.PaintColor.TextEnabled).ToEto();
        var bounds = preview.Bounds;

        DrawLinetypePreviewCore(lt, bounds.Width, bounds.Height, graphics, color);
      };

      var copyCommand = new Button { Text = Localization.LocalizeString("Copy from existing", 2321) };
      copyCommand.Click += (s, e) =>
      {
        ViewModel.CopyLinetype(this);
      };

      var nameTextBox = new TextBox();
      // The name is pushed to the view model only after half a second without typing.
      nameTextBox.BindDataContext(Binding.Property((TextBox c) => c.Text).AfterDelay(0.5, true), Binding.Property((LinetypeDialogCustomViewmodel m) => m.Name), DualBindingMode.TwoWay);
      var patternTextBox = new TextBox();
      patternTextBox.BindDataContext(c => c.Text, (LinetypeDialogCustomViewmodel m) => m.PatternString, DualBindingMode.TwoWay);
      // Presses of the G key are marked handled, so the pattern text box doesn't receive them.
      patternTextBox.KeyDown += (sender, args) =>
      {
        if (args.Key == Keys.G)
          args.Handled = true;
      };
      patternTextBox.TextChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      // The radio named inchRadio carries the Millimeter label and is the one bound to
      // PatternUseMm. The second radio joins its group, so checking either one unchecks the other.
      var inchRadio = new RadioButton { Text = Localization.LocalizeString("Millimeter", 1786) };
      inchRadio.BindDataContext(c => c.Checked, (LinetypeDialogCustomViewmodel m) => m.PatternUseMm);
      var mmRadio = new RadioButton(inchRadio) { Text = Localization.LocalizeString("Inch", 1529) };

      var capCombo = new DropDown();
      capCombo.Items.Add(Localization.LocalizeString("Round", 2353));
      capCombo.Items.Add(Localization.LocalizeString("Flat", 2354));
      capCombo.Items.Add(Localization.LocalizeString("Square", 2355));
      // The combo binds by index, so the order of the three items must match the cap style indices
      // the view model uses.
      capCombo.BindDataContext(c => c.SelectedIndex, (LinetypeDialogCustomViewmodel m) => m.SelectedCapStyleIndex);
      capCombo.SelectedIndexChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      var joinCombo = new DropDown();
      joinCombo.Items.Add(Localization.LocalizeString("Round", 2357));
      joinCombo.Items.Add(Localization.LocalizeString("Miter", 2358));
      joinCombo.Items.Add(Localization.LocalizeString("Bevel", 2359));
      // As with caps, the join item order must match the join style indices in the view model.
      joinCombo.BindDataContext(c => c.SelectedIndex, (LinetypeDialogCustomViewmodel m) => m.SelectedJoinStyleIndex);
      joinCombo.SelectedIndexChanged += (sender, args) =>
      {
        preview.Invalidate();
      };
 
      // Width accepts no negative values, while the unit list and selection come from the view
      // model.
      var widthText = new NumericUpDownWithUnitParsing(true) { MinValue = 0, DecimalPlaces = 2, Increment = .1 };
      widthText.BindDataContext(c => c.Value, (LinetypeDialogCustomViewmodel m) => m.Width);
      widthText.ValueChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      var widthUnitCombo = new DropDown();
      // The item list is bound before the selected index, so the index has items to refer to when
      // it is first applied.
      widthUnitCombo.BindDataContext(c => c.DataStore, (LinetypeDialogCustomViewmodel m) => m.UnitList);
      widthUnitCombo.BindDataContext(c => c.SelectedIndex, (LinetypeDialogCustomViewmodel m) => m.SelectedWidthUnitIndex);

      var alwaysPrintModelUnitsCheckBox = new CheckBox { Text = Localization.LocalizeString("Print/display in model units", 3235) };
      alwaysPrintModelUnitsCheckBox.BindDataContext(c => c.Checked, (LinetypeDialogCustomViewmodel m) => m.AlwaysModelDistances);

      var taperCheckBox = new CheckBox();
      taperCheckBox.BindDataContext(c => c.Checked, (LinetypeDialogCustomViewmodel m) => m.TaperEnabled);
      taperCheckBox.CheckedChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      // The taper position is held between 0 and 1, and like the two taper widths it is enabled
      // only while tapering is on.
      var taperPosText = new NumericUpDownWithUnitParsing(true) { MinValue = 0, MaxValue = 1, DecimalPlaces = 2, Increment = .1 };
      taperPosText.BindDataContext(c => c.Value, (LinetypeDialogCustomViewmodel m) => m.TaperPosition);
      taperPosText.BindDataContext(c => c.Enabled, (LinetypeDialogCustomViewmodel m) => m.TaperEnabled);
      taperPosText.ValueChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      var taperWidthText = new NumericUpDownWithUnitParsing(true) { MinValue = 0, DecimalPlaces = 2, Increment = .1 };
      taperWidthText.BindDataContext(c => c.Value, (LinetypeDialogCustomViewmodel m) => m.TaperWidth);
      taperWidthText.BindDataContext(c => c.Enabled, (LinetypeDialogCustomViewmodel m) => m.TaperEnabled);
      taperWidthText.ValueChanged += (sender, args) =>
      {
        preview.Invalidate();
      };

      var taperEndWidthText = new NumericUpDownWithUnitParsing(true) { MinValue = 0, DecimalPlaces = 2, Increment = .1 };
      taperEndWidthText.BindDataContext(c => c.Value, (LinetypeDialogCustomViewmodel m) => m.TaperEndWidth);
      taperEndWidthText.BindDataContext(c => c.Enabled, (LinetypeDialogCustomViewmodel m) => m.TaperEnabled);
      taperEndWidthText.ValueChanged += (sender, args) =>
      {
        preview.Invalidate();
      };


      var panel = new PropertyPanelControl(false)
      {
        ShowGridLines = false,
        HeaderFont = EtoFonts.NormalFont,
      };
      panel.AddHeaderRow(Localization.LocalizeString("Preview", 1784));
      panel.AddFullRow(preview);

      panel.AddHeaderRow(Localization.LocalizeString("Pattern", 1785));
      panel.AddRow(Localization.LocalizeString("Copy linetype", 1100), copyCommand);
      panel.AddRow(Localization.LocalizeString("Name", 1098), nameTextBox);
      panel.AddRow(Localization.LocalizeString("Segments", 1103), patternTextBox);
      // The row labelled Segment units shows the radio with the Inch label, and inchRadio
      // (labelled Millimeter) sits in the unlabelled row beneath it.
      panel.AddRow(Localization.LocalizeString("Segment units", 1104), mmRadio);
      panel.AddRow(string.Empty, inchRadio);

      panel.AddHeaderRow(Localization.LocalizeString("Styling", 1105));
      panel.AddRow(Localization.LocalizeString("Cap style", 2352), capCombo);
      panel.AddRow(Localization.LocalizeString("Join style", 2356), joinCombo);

      panel.AddHeaderRow(Localization.LocalizeString("Width", 2468));
      panel.AddRow(Localization.LocalizeString("Width", 2468), widthText);
      panel.AddRow(Localization.LocalizeString("Width units", 1099), widthUnitCombo);

      panel.AddHeaderRow(Localization.LocalizeString("Taper", 2470));
      panel.AddRow(Localization.LocalizeString("Tapered", 2470), taperCheckBox);
      panel.AddRow(Localization.LocalizeString("Taper position", 2471), taperPosText);
      panel.AddRow(Localization.LocalizeString("Taper width", 2472), taperWidthText);
      panel.AddRow(Localization.LocalizeString("Taper end width", 2473), taperEndWidthText);

      // ThreeState is off, so the checkbox reports only checked or unchecked to AddToDocument.
      var addToDocumentCheckBox = new CheckBox { Text = Localization.LocalizeString("Add to document linetypes", 1102) };
      addToDocumentCheckBox.ThreeState = false;
      addToDocumentCheckBox.BindDataContext(c => c.Checked, (LinetypeDialogCustomViewmodel m) => m.AddToDocument);

      var mainLayout = new TableLayout { Spacing = new Size(8, 4) };
      mainLayout.Rows.Add(new TableRow(new TableCell(panel)));

      // Spacer
      mainLayout.Rows.Add(new TableRow(new TableCell(new Label { })));

      // checkboxes with small padding
      mainLayout.Rows.Add(
        new TableLayout
        {
          Padding = new Padding(11, 0, 0, 0),
          Spacing = new Size(0, 4),
          Rows =
          {
#pragma warning disable 618
            alwaysPrintModelUnitsCheckBox,
            addToDocumentCheckBox
#pragma warning restore 618
          }
        });

      // Fit the dialog height to the content whenever the panel layout changes.
      panel.LayoutChanged += (object _, EventArgs _) =>
      {
        // Resizing is deferred to a later UI pass and skipped if the dialog has been disposed or
        // has no content by then.
        Application.Instance.AsyncInvoke(() =>
        {
          if (IsDisposed || Content == null)
            return;

          Content.UpdateLayout();

          // When the client area has no usable width yet, the preferred size is measured without a
          // width limit.
          var availableWidth = ClientSize.Width - Padding.Horizontal;

          var prefSize = availableWidth > 0
            ? Content.GetPreferredSize(new SizeF(availableWidth, float.MaxValue))
            : Content.GetPreferredSize();

          // The default button's height, the vertical padding and 10 more pixels are added on top
          // of the content height. For example, content 300.2 high with a 24-pixel button and 20
          // pixels of padding gives 301 + 54 = 355.
          var padding = DefaultButton.Height + Padding.Vertical + 10;
          var newHeight = (int)Math.Ceiling(prefSize.Height) + padding;

          if (newHeight > 0)
          {
            if (ClientSize.Height != newHeight)
              ClientSize = new Size(ClientSize.Width, newHeight);
          }
        });
      };

      // The steps run in order: a cancelled result first calls CancelButton, then the linetype is
      // added when AddToDocument is true, and the previews are always disposed last.
      Closed += (object sender, EventArgs args) =>
      {
        if (Result == Result.Cancel)
          ViewModel.CancelButton();

        if (ViewModel.AddToDocument == true)
          ViewModel.AddLinetypeToDocument();

        ViewModel.DisposeLinetypePreviews();
      };

      Content = mainLayout;

      DataContext = ViewModel;
    }

    /// <summary>
    /// Returns a straight curve from x = 0 to x = width along the x axis, scaled to length 50, and
    /// rebuilds it only when width or height differs from the cached pair. The thirds use integer
    /// division, so a width of 200 gives points at 0, 66, 133 and 200, and a scale of 50/200 =
    /// 0.25.
    /// </summary>
    static Curve CreatePreviewCurve(int width, int height)
    {
      bool needAdjust =
        _cachedPreviewCurve == null ||
        _cachedPreviewCurve.Item2 != width ||
        _cachedPreviewCurve.Item3 != height;
      if (needAdjust)
      {
        var pts = new List<Point3d>
        {
          new Point3d(0, 0, 0),
          new Point3d(width / 3, 0, 0),
          new Point3d(2 * width / 3, 0, 0),
          new Point3d(width, 0, 0),
        };
        // All four points lie on y = 0, so the interpolated cubic is a straight segment.
        var c = Curve.CreateInterpolatedCurve(pts, 3);

        double len = c.GetLength();
        // The target length of 50 matches the 50.0 that the preview core uses to count pattern
        // repeats.
        c.Scale(50.0 / len);

        // Dispose the outgoing curve when replacing it.
        var prevCurve = _cachedPreviewCurve?.Item1;
        // The new curve is cached before the old one is disposed, and the new one is registered
        // with HostUtils.RegisterStaticIDisposable.
        _cachedPreviewCurve = Tuple.Create(c, width, height);
        prevCurve?.Dispose();
        HostUtils.RegisterStaticIDisposable(c);
      }

      return _cachedPreviewCurve.Item1;
    }
  }
}
