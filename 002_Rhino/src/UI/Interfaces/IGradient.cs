/*
 * Contract for an interactive gradient editor that draws into a destination rectangle, takes mouse
 * down, move and up events within it, raises change and selection events, and stores color stops
 * and presets.
 */
using Rhino.Display;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rhino.UI.Interfaces
{
  public interface IGradient
  {
    void Draw(Graphics graphics, RectangleF dest);

    bool MouseDown(RectangleF dest, PointF point);
    bool MouseMove(RectangleF dest, PointF point);
    bool MouseUp(RectangleF dest, PointF point, bool deselect);

    event EventHandler GradientChanged;
    event EventHandler SelectionChanged;

    void SetColorStops(IEnumerable<ColorStop> stops);
    ColorStop[] GetColorStops();
    /// <summary>
    /// Each preset is its own array of color stops.
    /// </summary>
    ColorStop[][] GetPresets();
    void AddCurrentAsPreset();
    void DeletePreset(int index);
    void SetDefault(IEnumerable<ColorStop> stops);
  }
}
