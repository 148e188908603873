/*
 * Shows a point's x, y and z as three labelled strings side by side in a status bar pane.
 * UpdatePane stores the point and the display settings, and sets each cached string to null when
 * its value changed by more than the display tolerance or when a setting changed. It calls
 * Invalidate only when something was cleared. OnPaint then rebuilds only the null strings through
 * FormatValue and draws each one in a third of the pane, so an update that changes nothing visible
 * costs no formatting or repaint.
 */
using System;
using System.Globalization;
using Eto.Drawing;
using Rhino.Geometry;

#pragma warning disable 1591

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class CoordinatePane : StatusBarPane
  {
    /// <summary>
    /// Holds the point from the last valid UpdatePane call, and OnPaint formats from it.
    /// </summary>
    private Point3d _point = new Point3d(0.0, 0.0, 0.0);
    private DistanceDisplayMode _displayMode;
    private int _displayPrecision = 3;
    private UnitSystem _unitSystem = UnitSystem.Millimeters;
    /// <summary>
    /// The change tolerance is always 0.1 raised to the precision, so the default precision of 3
    /// gives 0.001.
    /// </summary>
    private double _epsilon = Math.Pow(0.1, 3.0);

    /// <summary>
    /// A null string means "reformat in the next OnPaint"; these start as "x 0" and so on, so the
    /// first paint has text before any update.
    /// </summary>
    private string _xString = X_LABEL + "0";
    private string _yString = Y_LABEL + "0";
    private string _zString = Z_LABEL + "0";
    /// <summary>
    /// Zero means not yet measured; OnPaint measures it once and keeps it.
    /// </summary>
    private float _textHeight;

    private const string X_LABEL = "x ";
    private const string Y_LABEL = "y ";
    private const string Z_LABEL = "z ";

    public CoordinatePane(StatusBar statusBar, int fixedWidth)
      : base(statusBar, "X,Y,Z", fixedWidth)
    {
      IsToggleButton = false;
    }

    /// <summary>
    /// A precision below 1 is replaced with 3, so the tolerance cannot grow to 1 or more.
    /// </summary>
    public void UpdatePane(Point3d point, int displayPrecision, DistanceDisplayMode displayMode, UnitSystem unitSystem)
    {
      var force_full_update = false;
      if (displayPrecision < 1)
      {
        displayPrecision = 3;
      }
      // A change of precision, mode or units changes every string's format, so all three are
      // cleared even if the point did not move.
      if (_displayPrecision != displayPrecision ||
          _displayMode != displayMode ||
          _unitSystem != unitSystem)
      {
        _xString = null;
        _yString = null;
        _zString = null;
        force_full_update = true;
        _displayPrecision = displayPrecision;
        _epsilon = Math.Pow(0.1, _displayPrecision);
        _displayMode = displayMode;
        _unitSystem = unitSystem;
      }

      // An invalid point clears all strings and forces a repaint, but _point keeps its previous
      // value.
      if (!point.IsValid)
      {
        _xString = null;
        _yString = null;
        _zString = null;
        force_full_update = true;
      }
      else
      {
        try
        {
          // Each axis is compared with the point from the previous call: with tolerance 0.001, X
          // going from 1.0000 to 1.0004 keeps "x 1.000", while 1.0000 to 1.002 clears it.
          if (_xString == null || !RhinoMath.EpsilonEquals(_point.X, point.X, _epsilon))
          {
            _xString = null;
            force_full_update = true;
          }
          if (_yString == null || !RhinoMath.EpsilonEquals(_point.Y, point.Y, _epsilon))
          {
            _yString = null;
            force_full_update = true;
          }
          if (_zString == null || !RhinoMath.EpsilonEquals(_point.Z, point.Z, _epsilon))
          {
            _zString = null;
            force_full_update = true;
          }
          _point = point;
        }
        catch
        {
          _xString = null;
          _yString = null;
          _zString = null;
          force_full_update = true;
        }
      }

      if (force_full_update)
      {
        Invalidate();
      }
    }

    /// <summary>
    /// Formats one coordinate without its label, using the same tolerance that UpdatePane uses for
    /// changes.
    /// </summary>
    static string FormatValue(double value, int displayPrecision, DistanceDisplayMode displayMode, UnitSystem unitSystem, double epsilon)
    {
      // Values within the tolerance of zero print as "0", so -0.0004 at precision 3 shows "0" and
      // not "-0.000".
      if (RhinoMath.EpsilonEquals(value, 0.0, epsilon))
      {
        return "0";
      }
      // Decimal mode uses a fixed-point invariant format: 12.3456 at precision 3 gives "12.346".
      // Other modes are handed to Localization.FormatNumber with the unit system.
      if (displayMode == DistanceDisplayMode.Decimal)
      {
        return value.ToString(string.Format("F{0}", displayPrecision), CultureInfo.InvariantCulture);
      }
      return Localization.FormatNumber(value, unitSystem, displayMode, displayPrecision, false);
    }

    protected override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
      // Only strings that were set to null are rebuilt, and only while the stored point is valid.
      if (_xString == null || _yString == null || _zString == null)
      {
        if (_point.IsValid)
        {
          if (_xString == null)
            _xString = X_LABEL + FormatValue(_point.X, _displayPrecision, _displayMode, _unitSystem, _epsilon);
          if (_yString == null)
            _yString = Y_LABEL + FormatValue(_point.Y, _displayPrecision, _displayMode, _unitSystem, _epsilon);
          if (_zString == null)
            _zString = Z_LABEL + FormatValue(_point.Z, _displayPrecision, _displayMode, _unitSystem, _epsilon);
        }
      }

      if (!string.IsNullOrEmpty(_xString) && !string.IsNullOrEmpty(_yString) && !string.IsNullOrEmpty(_zString))
      {
        // The font follows the pane's button state, so the text height measured below comes from
        // the first font used.
        var font = ButtonStateColors.GetFont(State.State);

        if (_textHeight == 0)
        {
          var sizef = e.Graphics.MeasureString(font, _xString);
          _textHeight = sizef.Height;
        }

        var rect = e.ClipRectangle;

        // The clip rectangle is split into three equal columns placed side by side; a width of 300
        // gives columns that start at 0, 100 and 200.
        var rect_x = rect; rect_x.Width = rect.Width / 3;
        var rect_y = rect_x; rect_y.X = rect_x.Right;
        var rect_z = rect_y; rect_z.X = rect_y.Right;

        // Top is half of the height that the text leaves free: a height of 22 with text 14 high
        // gives 4.
        var top = (rect_x.Height - _textHeight) * .5f;
        rect_x.Top = top;
        rect_y.Top = top;
        rect_z.Top = top;

        using (var brush = new SolidBrush(State.TextColor))
        {
          e.Graphics.DrawText(font, brush, rect_x, _xString, FormattedTextWrapMode.Word, FormattedTextAlignment.Center, FormattedTextTrimming.CharacterEllipsis);
          e.Graphics.DrawText(font, brush, rect_y, _yString, FormattedTextWrapMode.Word, FormattedTextAlignment.Center, FormattedTextTrimming.CharacterEllipsis);
          e.Graphics.DrawText(font, brush, rect_z, _zString, FormattedTextWrapMode.Word, FormattedTextAlignment.Center, FormattedTextTrimming.CharacterEllipsis);
        }
      }
      else
        base.OnPaint(e);
    }
  }
}
#pragma warning restore 1591
