/*
 * Lays out one dock band row: the row's view model is set first, then sizing follows the dock
 * side, and CreateChildren turns each band of the row into a BandCell child. Side docks get a
 * fixed width of the row size and full height, top and bottom docks get full width and a fixed
 * height, and a row not held by an OrientatedDockSite just grows.
 */
using System.Drawing;
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class LongBand : FlexControl
  {
    private bool IsVertical { get; }
    public BandRowViewModel Model => DataModel as BandRowViewModel;
    public LongBandData Row => Model?.Row;
    public LongBand(LongBandData data, FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      // Must come before the sizing switch, since Row reads from this model; a null Row or size
      // gives a fixed size of 0.
      DataModel = new BandRowViewModel(data);
      Wrapping = WrapStyle.NewLine;
      if (data.Parent is OrientatedDockSite site)
      {
        Sizing = site.Position switch
          {
            RhinoWorkspacePosition.Left or RhinoWorkspacePosition.Right => new FSize(
              FDimension.Fixed(Row?.Size ?? 0),
              FDimension.Percentage(100)),

            RhinoWorkspacePosition.Top or RhinoWorkspacePosition.Bottom => new FSize(
              FDimension.Percentage(100),
              FDimension.Fixed(Row?.Size ?? 0)),
            _ => FSize.Fit()
          };
      }
      else
      {
        Sizing = FSize.Grow();
      }
    }

    public float Share { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
    }

    protected override bool CreateChildren()
    {
      // Returns true only when this call built the cells; existing children or a missing row leave
      // the control unchanged and return false.
      if (Children.Count > 0)
      {
        return false;
      }
      if (Row == null)
      {
        return false;
      }
      int idx = 0, items = Row.Bands.Count;
      foreach (var iBand in Row.Bands)
      {
        var band = new BandCell(iBand.Value, iBand.Share, this, Host);

        Add(band);
        idx++;
      }

      return true;
    }
  }
}
