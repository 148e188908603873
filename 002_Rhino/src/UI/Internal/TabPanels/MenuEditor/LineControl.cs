using Eto.Drawing;
using Eto.Forms;
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  /// <summary>
  /// A one-pixel edge line with a gap between StartGap and EndGap painted in the background color,
  /// so the selected bar item looks open onto its pop-up.
  /// </summary>
  class LineControl : Drawable
  {
    Orientation _orientation;
    float _startGap;
    float _endGap;
    public LineControl()
    {
      Rhino.UI.Controls.RhinoLayout.DisablePanelColorStyling(this);
      BackgroundColor = TabPanelColors.EdgeColor;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // The gap bounds may be given in either order; an empty or zero-width gap paints nothing.
      var startGap = Math.Min(StartGap, EndGap);
      var endGap = Math.Max(StartGap, EndGap);
      if (endGap > startGap)
      {
        if (Orientation == Orientation.Horizontal)
        {
          e.Graphics.FillRectangle(TabPanelColors.BackgroundColor, startGap, 0, endGap - startGap, Height);
        }
        else
        {
          e.Graphics.FillRectangle(TabPanelColors.BackgroundColor, 0, startGap, Width, endGap - startGap);
        }
      }
    }

    public Orientation Orientation {
      get => _orientation;
      set
      {
        if (_orientation != value)
        {
          _orientation = value;
          // A size of -1 lets the layout stretch the line along its length.
          Height = _orientation == Orientation.Horizontal ? 1 : -1;
          Width = _orientation == Orientation.Vertical ? 1 : -1;
          if (Loaded)
            Invalidate();
        }
      }
    }

    public float StartGap {
      get => _startGap;
      set
      {
        if (_startGap != value)
        {
          _startGap = value;
          if (Loaded)
            Invalidate();
        }
      }
    }

    public float EndGap {
      get => _endGap;
      set
      {
        if (_endGap != value)
        {
          _endGap = value;
          if (Loaded)
            Invalidate();
        }
      }
    }
  }
}
