/*
 * Describes one named page size for a printer. The constructor converts the given width and height
 * into millimeters, rounded up to whole millimeters, and into inches. GetMargins fetches margins
 * from the host once per orientation and caches them.
 */
using System;
using Rhino.Runtime;

namespace Rhino.UI.Forms.ViewModels
{
  internal class RcPageSize
  {
    private string _printerName;
    private double[] _portraitMargins;
    private double[] _landscapeMargins;

    public RcPageSize(string printerName, string name, double w, double h, UnitSystem units, bool isCustomDimensions)
    {
      _printerName = printerName;
      Name = name;
      Width = w;
      Height = h;
      Units = units;
      // Example: Letter given as 8.5 x 11 inches becomes 216 x 280 mm (215.9 and 279.4 rounded up)
      // and keeps 8.5 x 11 inches.
      WidthMm = Math.Ceiling(w * RhinoMath.UnitScale(units, UnitSystem.Millimeters));
      HeightMm = Math.Ceiling(h * RhinoMath.UnitScale(units, UnitSystem.Millimeters));
      WidthInch = w * RhinoMath.UnitScale(units, UnitSystem.Inches);
      HeightInch = h * RhinoMath.UnitScale(units, UnitSystem.Inches);
      IsCustomDimensionInput = isCustomDimensions;
    }

    public string Name { get; }
    public double Width { get; }
    public double Height { get; }
    public UnitSystem Units { get; }
    public double WidthMm { get; }
    public double HeightMm { get; }
    public bool IsCustomDimensionInput { get; set; }
    public bool IsUserPreset { get; set; }
    public double WidthInch { get; }
    public double HeightInch { get; }
    /// <summary>
    /// A square page counts as portrait.
    /// </summary>
    public bool IsStoredPortrait => HeightInch >= WidthInch;

    public void GetMargins(bool portait, out double left, out double top, out double right, out double bottom)
    {
      // Without a printer name, all margins are zero and nothing is cached.
      if (string.IsNullOrWhiteSpace(_printerName))
      {
        left = 0;
        top = 0;
        right = 0;
        bottom = 0;
        return;
      }

      if ((portait && _portraitMargins is null) || (!portait && _landscapeMargins is null))
      {
        // A zero array is stored before the host call, so if the lookup fails, zero margins are
        // cached and the host is not asked again for that orientation.
        if (portait)
          _portraitMargins = new double[4];
        else
          _landscapeMargins = new double[4];

        if (HostUtils.GetPrinterFormMargins(_printerName, Name, portait, out left, out top, out right, out bottom))
        {
          if (portait)
            _portraitMargins = new[] { left, top, right, bottom };
          else
            _landscapeMargins = new[] { left, top, right, bottom };
        }
      }
      if (portait)
      {
        left = _portraitMargins[0];
        top = _portraitMargins[1];
        right = _portraitMargins[2];
        bottom = _portraitMargins[3];
      }
      else
      {
        left = _landscapeMargins[0];
        top = _landscapeMargins[1];
        right = _landscapeMargins[2];
        bottom = _landscapeMargins[3];
      }
    }
  }
}
