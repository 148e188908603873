/*
 * Table layout preset with no outer padding and the standard dialog spacing between cells.
 */
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls;

internal class WizardPageContentTableLayout : RhinoTableLayout
{
	internal WizardPageContentTableLayout()
		: base(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
	{
	}
}
