/*
 * Lays out a dock site's bands as LongBand children that wrap onto new lines. A negative dock
 * width or height means fill the whole parent in that direction. For example, Width -1 gives 100%,
 * while Width 250 gives a fixed 250.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class BandContainer : FlexControl
{
	public SidePanelContainerViewModel Model => DataModel as SidePanelContainerViewModel;

	public IOrientatedDockSite DockSite => Model?.BandContainer;

	public BandContainer(
		IOrientatedDockSite dockSite,
		FlexControl parent,
		FlexiContainer flexi)
		: base(parent, flexi)
	{
		DataModel = DataNodeViewModel.NodeToModel(dockSite, parent?.DataModel);
		Wrapping = WrapStyle.NewLine;

		var w = dockSite.Width < 0
			? FDimension.Percentage(100)
			: FDimension.Fixed(dockSite.Width);
		var h = dockSite.Height < 0
			? FDimension.Percentage(100)
			: FDimension.Fixed(dockSite.Height);
		Sizing = new FSize(w, h);
	}

	protected override void OnPaint(Eto.Forms.PaintEventArgs e)
	{
	}

	/// <summary>
	/// Children are built only once, one LongBand per band in the dock site's order.
	/// </summary>
	protected override bool CreateChildren()
	{
		if (Children.Count > 0)
			return false;
		if (DockSite == null)
			return false;

		foreach (var row in DockSite.Bands)
		{
			var baseRow = new LongBand(row, this, Host);
			Add(baseRow);
		}

		return true;
	}
}
