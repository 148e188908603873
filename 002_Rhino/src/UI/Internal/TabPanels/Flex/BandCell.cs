/*
 * A flex cell that holds one container within a dock band and hosts a single tabbed control for
 * it. Its size along the band comes from its share. In a left or right dock it spans the full
 * width and takes share percent of the height. In a top or bottom dock the share applies to the
 * width instead. Outside an oriented dock site the cell simply grows to fill the space.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static Rhino.UI.Internal.Extensions.GraphicsExtensions;
using Application = Eto.Forms.Application;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal class BandCell : InteractiveFlexControl
{
	public ContainerViewModel Model => DataModel as ContainerViewModel;

	public ContainerData Container => (Model?.Container as ContainerData);

	public BandCell(ContainerData data, Percent share, FlexControl parent, FlexiContainer flexi)
		: base(parent, flexi)
	{
		DataModel = new ContainerViewModel(data);
		Share = share;

		// The share is truncated to a whole percent, so a share of 33.7 becomes 33%.
		var iShare = (int) Share;

		// The dock site is the container's grandparent, and only that level is checked.
		if (data.Parent?.Parent is OrientatedDockSite dock)
		{
			Sizing = dock.Position switch
			{
				RhinoWorkspacePosition.Left => new FSize(
				                                         FDimension.Percentage(100),
				                                         FDimension.Percentage(iShare)),
				RhinoWorkspacePosition.Right => new FSize(
				                                          FDimension.Percentage(100),
				                                          FDimension.Percentage(iShare)),
				RhinoWorkspacePosition.Top => new FSize(
				                                        FDimension.Percentage(iShare),
				                                        FDimension.Percentage(100)),
				RhinoWorkspacePosition.Bottom => new FSize(
				                                           FDimension.Percentage(iShare),
				                                           FDimension.Percentage(100)),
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
		// Fills only the clip rectangle, not the whole bounds.
		e.Graphics.FillRectangle(Settings.Style.FrameBackground.GetBrush(), e.ClipRectangle);
	}

	public override DragEffects CanDrag(MouseEventArgs e) => DragEffects.Move;

	/// <summary>
	/// Builds its child once. It returns false when children already exist or when the model
	/// carries no ContainerData.
	/// </summary>
	protected override bool CreateChildren()
	{
		if (Children.Count > 0)
			return false;
		if (Container == null)
			return false;

		var child = new TabbedControl(Container, this, Host);
		Add(child);
		return true;
	}
}
