using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

class SvgNumericUpDownWithUnitParsing : NumericUpDownWithUnitParsing
{
  private SvgView SvgView { get; }

  public SvgNumericUpDownWithUnitParsing(SvgView svgView) : base(true)
  {  
    this.SvgView = svgView;
  }

	protected override void OnMouseDown(MouseEventArgs e)
	{
		// a fix to ensure that the value is updated when the mouse is clicked
		Focus(); 
		
		base.OnMouseDown(e);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// S, R, G and Escape are marked handled and focus moves to the workspace, so these
		// shortcuts reach the canvas instead of being typed into the box. Any other key falls
		// through to the base handler.
		if (e.KeyData == Keys.S || e.KeyData == Keys.R || e.KeyData == Keys.Escape || e.KeyData == Keys.G)
		{
			e.Handled = true;

			// bubble up to the view
			var workspace = SvgView?.FindChild<SvgWorkspace>();
			// Nothing happens if there is no view or no workspace under it; the key stays handled
			// and still goes to the base handler.
			if (workspace is null)
				return;
				
			workspace.Focus();
		}

		base.OnKeyDown(e);
	}
}
