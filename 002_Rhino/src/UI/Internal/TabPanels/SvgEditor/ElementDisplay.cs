/*
 * Draws interactive SVG elements onto an Eto Graphics in separate passes. The normal pass draws
 * shapes and then the overlays of selected elements. The selection pass redraws visible elements
 * in caller-chosen colors and then draws the grips of the selected ones. Other passes draw grips
 * and a snapping cursor. Pens and brushes come from the inherited stroke and fill via Inheritance
 * and are fetched through SvgStyles.Instance. While an element's transform is active, their alpha
 * is lowered. Errors while drawing a single element are caught and ignored, so the pass goes on
 * with the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class ElementDisplay
  {
    /// <summary>
    /// Outline width of grip circles, in the current drawing units.
    /// </summary>
    private static float GripPenSize { get; } = 0.2f;

    /// <summary>
    /// Paints a background-colored square first, then a slightly larger outline and a cross, so
    /// whatever lies under the cursor center is hidden. The fill (0.278) sits inside the outline
    /// (0.333), and each arm reaches 0.444 from the center. Sizes are in drawing units, so they
    /// follow the Graphics transform.
    /// </summary>
    internal void DrawSnppingCursorPass(PaintEventArgs e, PointF cursor)
    {
      const float armLength = 0.44444445f;
      const float armThickness = 0.055555556f;
      const float size = 0.33333334f;
      const float fillSize = 0.2777778f;
      var pen = SvgStyles.Instance.GetPen(SvgStyles.Instance.WorkspaceForeground, armThickness);
      e.Graphics.FillRectangle(SvgStyles.Instance.WorkspaceBackground, cursor.X - fillSize/2f, cursor.Y - fillSize/2f, fillSize, fillSize);
      e.Graphics.DrawRectangle(pen, cursor.X - size / 2f, cursor.Y - size / 2f, size, size);
      e.Graphics.DrawLine(pen, cursor.X - armLength, cursor.Y, cursor.X + armLength, cursor.Y);
      e.Graphics.DrawLine(pen, cursor.X, cursor.Y - armLength, cursor.X, cursor.Y + armLength);
    }

    /// <summary>
    /// Only a ColorFill with alpha at or below zero counts as transparent; gradient fills, other
    /// fill types and null give false.
    /// </summary>
    internal static Boolean IsTransparent(ISFill fill)
    {
      if ( fill is ColorFill colorFill)
        return colorFill.Color.Ab <= 0;

      return false;
    }

    /// <summary>
    /// Each element is drawn with its pen or brush in the selection color, but a stroke or fill
    /// that would be transparent stays transparent. This way only the parts that normally paint get
    /// the selection color. Embedded SVG documents are skipped.
    /// </summary>
    internal void DrawSelectionPass(ISvgDocument doc, Graphics g, Func<InteractiveSvgElement, Color> getSelectionColor, Func<InteractiveSvgGrip, Color> getGripSelectionColor)
    {
      var darkMode = SvgStyles.Instance.Mode == SvgStyles.CurrentMode.DarkMode;
      List<InteractiveSvgElement> selected = new List<InteractiveSvgElement>();

      RecursiveUtils.PerformRecursive<InteractiveSvgElement>(doc, DrawElement, e => { return !e.Visible; });

      void DrawElement(InteractiveSvgElement element)
      {
        if ( element is null )
          return;

        if ( !element.Visible )
          return;

        if ( element is EmbeddedSvgElement )
          return;

        // Selected elements are gathered during traversal so their grips can be drawn afterwards,
        // above every element shape.
        if ( element.Selected )
          selected.Add(element);

        var selectionColor = getSelectionColor.Invoke(element);
        var strk = Inheritance.GetCurrentTrueStroke(doc, element, darkMode);
        var fill = Inheritance.GetCurrentTrueFill(doc, element, darkMode);

        // Width comes from the element's own StrokeWidth, not the inherited value that GetPen
        // uses.
        var pen = SvgStyles.Instance.GetPen(IsTransparent(strk)? Colors.Transparent : selectionColor, (float)(double)element.StrokeWidth);

        var brush = SvgStyles.Instance.GetBrush(IsTransparent(fill) ? Colors.Transparent : selectionColor);

        // Selected is cleared for the Render call, so the element renders as unselected here. The
        // finally block restores it even if Render throws or the image branch returns early.
        var wasSelected = element.Selected;
        element.Selected = false;
        try
        {
          // Images get a solid selection-color brush whether or not their inherited fill is
          // transparent.
          if (element is InteractiveSvgImageElement)
          {
            element.Render(g, pen, SvgStyles.Instance.GetBrush(selectionColor));
            return;
          }

          element.Render(g, pen, brush);
        }
        catch
        {
          // ignore.
        }
        finally
        {
          element.Selected = wasSelected;
        }
      }

      foreach (InteractiveSvgElement element in selected)
      {
        // Grips are de-duplicated by location, so grips that share a spot are drawn once. Border
        // and fill both use the grip's selection color.
        foreach (InteractiveSvgGrip grip in element.Grips.ToHashSet(new HashGripByLocation()))
        {

          try
          {
            var strokeColor = getGripSelectionColor.Invoke(grip);
            DrawGrip(g, grip, strokeColor, strokeColor);
          }
          catch
          {
            // ignore.
          }

        }
      }

    }

    /// <summary>
    /// Shapes are drawn in one traversal and overlays in a second, so selection overlays lie above
    /// all shapes. multiSelect is computed once, before the overlay traversal.
    /// </summary>
    internal void DrawElementsPass(InteractiveSvgDocumentElement doc, Graphics g, float scale = 1.0f)
    {
      RecursiveUtils.PerformRecursive<InteractiveSvgElement>(doc, DrawElement, e => { return !e.Visible; });

      void DrawElement(InteractiveSvgElement element)
      {
        try
        {
          if (element is null)
            return;

          if (!element.Visible)
            return;

          var pen = GetPen(doc, element);
          var fillBrush = GetFillBrush(doc, element);
          element.Render(g, pen, fillBrush, scale);
        }
        catch
        {
          // ignore
        }

      }
      bool multiSelect = AreMultipleElementsSelected(doc);
      RecursiveUtils.PerformRecursive<InteractiveSvgElement>(doc, e => DrawElementOverlayPass(doc, g, e, multiSelect), e => { return !e.Visible; });


    }

    /// <summary>
    /// Checks to see if multiple selections exists. This should be used with containers.
    /// </summary>
    public bool AreMultipleElementsSelected(InteractiveSvgDocumentElement doc)
    { 
      int selected = 0;
      // The result is PerformRecursive's result for this callback, which returns true once a
      // second selected element is counted. For example, with selected A and B, A gives false
      // (count 1) and B gives true (count 2).
      return RecursiveUtils.PerformRecursive<InteractiveSvgElement>(doc, element =>
        {
          if (!element.Selected)
            return false;

          selected += 1;
          return selected > 1;
        });
    }

    /// <summary>
    /// Draws only the given elements. Each element's overlay is drawn right after the element
    /// itself, so a later element in the list can cover an earlier overlay. The multi-select test
    /// looks at the whole list, not just the elements drawn so far.
    /// </summary>
    internal void DrawElementsPass(ISvgDocument doc, Graphics g, IEnumerable<InteractiveSvgElement> elements, float scale = 1.0f)
    {
      foreach (InteractiveSvgElement element in elements)
      {
        try
        {
          if (element is null)
            continue;

          if (!element.Visible)
            continue;

          var pen = GetPen(doc, element);
          var fillBrush = GetFillBrush(doc, element);
          element.Render(g, pen, fillBrush, scale);
          DrawElementOverlayPass(doc, g, element, IsMultiSelect(elements));
        }
        catch
        {
          // Trying to continue without crashing.
        }
      }
    }

    /// <summary>
    /// Checks if multiple elements are selected.
    /// </summary>
    private bool IsMultiSelect(IEnumerable<InteractiveSvgElement> elements)
    {
      var count = 0;
      foreach (InteractiveSvgElement item in elements)
      {
        // count is only incremented for selected items because of short-circuiting. An empty list
        // or one with a single selected item gives false.
        if (item.Selected && ++count > 1)
          return true;
      }

      return false;
    }

    /// <summary>
    /// This should only be called from within the DrawElementsPass due to the Try/Catch within the pass. Generally speaking it is not safe to call GetPen or GetFill Brush without try/catches.
    /// </summary>
    internal void DrawElementOverlayPass(ISvgDocument doc, Graphics g, InteractiveSvgElement element, Boolean multiSelect)
    {
      // Null, hidden and unselected elements draw nothing. The local try/catch also swallows
      // errors from resolving the pen and brush.
      if (element is null)
        return;

      if (!element.Visible)
        return;

      if ( !element.Selected)
        return;

      try
      {
        var pen = GetPen(doc, element);
        var fillBrush = GetFillBrush(doc, element);
        element.RenderOverlays(g, pen, fillBrush, multiSelect);
      }
      catch
      {
        // ignore.
      }

    }

    /// <summary>
    /// Selected grips get the SvgSelected border and the others SvgEdit, all with a white fill.
    /// Unlike the selection pass, grips at the same location are not merged here.
    /// </summary>
    internal void DrawGripsPass(Graphics g, InteractiveSvgElement element)
    {
      if (!element.Visible)
        return;

      if (!element.Selected)
        return;

      foreach (var grip in element.Grips)
      {
        var gripStroke = grip.Selected.HasFlag(SvgGripSelectState.Selected)
          ? SvgStyles.Instance.SvgSelected
          : SvgStyles.Instance.SvgEdit;
        DrawGrip(g, grip, gripStroke, Colors.White);
      }

    }

    private static void DrawGrip(Graphics g, InteractiveSvgGrip grip, Color border, Color fill)
    {
      var loc = grip.GetGripBounds();
      g.FillEllipse(SvgStyles.Instance.GetBrush(fill), loc);
      g.DrawEllipse(SvgStyles.Instance.GetPen(border, GripPenSize), loc);
    }

    /// <summary>
    /// Transparent brush returned whenever a fill cannot be resolved to a brush.
    /// </summary>
    private static Brush FailureBrush => SvgStyles.Instance.GetBrush(Colors.Transparent);

    internal static Brush GetFillBrush(ISvgDocument doc, InteractiveSvgElement element)
    {
      var darkMode = SvgStyles.Instance.Mode == SvgStyles.CurrentMode.DarkMode;
      var fill = Inheritance.GetCurrentTrueFill(doc, element, darkMode);
      return GetBrush(doc, element, fill);
    }

    internal static Brush GetStrokeBrush(ISvgDocument doc, InteractiveSvgElement element)
    {
      var darkMode = SvgStyles.Instance.Mode == SvgStyles.CurrentMode.DarkMode;
      var stroke = Inheritance.GetCurrentTrueStroke(doc, element, darkMode);
      return GetBrush(doc, element, stroke);
    }

    internal static Brush GetBrush(ISvgDocument doc, InteractiveSvgElement element, ISFill fill)
    {
      // When Gradients are not being used, this has trivial performance impact.

      // It appears bounding box is not used unless gradients are used.
      var unused = element.GetBoundingBox();
      // A ColorFill becomes a solid brush. A GradientFill is looked up by Id in the document and
      // must wrap an ISvgGradient. Anything else falls through to the transparent brush.
      switch (fill)
      {
        case ColorFill colorFill:
          {
            var fillColor = colorFill.Color;
            // While the transform is active, alpha above 120 is lowered by 120: 255 becomes 135,
            // 121 becomes 1, and 120 or less stays as is.
            if ( element.IsTransformActive && fillColor.Ab > 120 )
              fillColor.Ab = Math.Abs((fillColor.Ab - 120));
            return SvgStyles.Instance.GetBrush(fillColor);
          }
        case GradientFill gradientFill:
          if (!doc.TryGetDefinition(gradientFill.Id, out ISvgObject defElement))
            return FailureBrush;

          if (!(defElement is InteractiveSvgGradientElement gradientElement))
            return FailureBrush;

          if (gradientElement.InternalObject is ISvgGradient gradient)
            return GetGradientBrush(gradient, element.IsTransformActive, element.GetBoundingBox());
          break;
      }

      return FailureBrush;
    }

    /// <summary>
    /// A gradient is approximated by its first and last stop colors only, and intermediate stops
    /// are ignored. The linear brush runs horizontally across the bounds from middle-left to
    /// middle-right. The radial brush is centered on the bounds, with the bounds size as radius. An
    /// active transform halves both alphas, for example 200 becomes 100.
    /// </summary>
    internal static Brush GetGradientBrush(ISvgGradient gradient, Boolean isTransformActive, RectangleF bounds)
    {
      switch (gradient)
      {
        case LinearGradientFill gradientFill:
          var linearFirst = gradientFill.GetStops().FirstOrDefault().Color;
          var linearLast = gradientFill.GetStops().LastOrDefault().Color;
          if ( isTransformActive )
          {
            linearFirst.Ab = (int)(0.5*linearFirst.Ab);
            linearLast.Ab = (int)(0.5*linearLast.Ab);
          }
          return new LinearGradientBrush(linearFirst, linearLast, bounds.MiddleLeft, bounds.MiddleRight);
        case RadialGradientFill radial:
          var radialFirst = radial.GetStops().FirstOrDefault().Color;
          var radialLast = radial.GetStops().LastOrDefault().Color;
          if (isTransformActive)
          {
            radialFirst.Ab = (int)(0.5 * radialFirst.Ab);
            radialLast.Ab = (int)(0.5 * radialLast.Ab);
          }
          return new RadialGradientBrush(radialFirst, radialLast, bounds.Center, bounds.Center, bounds.Size);
      }

      return SvgStyles.Instance.GetBrush(Colors.Transparent);
    }

    /// <summary>
    /// Width is the inherited stroke width, with SvgDefaults.StrokeWidth as fallback, in points.
    /// When selcted is true, the color is SvgSelected and the width grows by 0.5. Otherwise only a
    /// ColorFill stroke gives a color, and gradients give transparent. The same alpha reduction as
    /// for fills then applies, and cap and join come from the element's own attributes.
    /// </summary>
    internal static Pen GetPen(ISvgDocument doc, InteractiveSvgElement element, Boolean selcted = false)
    {
      float strokeWidthPts = (float) Inheritance.GetTrueValue(doc, element,
        e => e.StrokeWidth, 
        SvgDefaults.StrokeWidth
      ).GetValueInPoints();

      Color strokeColor;
      if (selcted)
      {
        strokeColor = SvgStyles.Instance.SvgSelected;
        strokeWidthPts = strokeWidthPts + 0.5f; // To make the line more pronouced.
      }
      else
      {
        var darkMode = SvgStyles.Instance.Mode == SvgStyles.CurrentMode.DarkMode;
        var stroke = Inheritance.GetCurrentTrueStroke(doc, element, darkMode);
        strokeColor = stroke is ColorFill? ((ColorFill) stroke).Color : Colors.Transparent;
      }

      if (element.IsTransformActive && strokeColor.Ab > 120)
        strokeColor.Ab = Math.Abs((strokeColor.Ab - 120));

      return SvgStyles.Instance.GetPen(strokeColor, strokeWidthPts, element.StrokeLineCap.GetCap(), element.StrokeLineJoin.GetJoin());
    }

  }

}
