/*
 * Text box that edits one LocaleText property of the current toolbar node, named by string and
 * bound through its Text member.
 */
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal class LocaleTextBox : TextBox
{
	public LocaleTextBox(IndirectBinding<IToolbarNode> currentBinding, string propertyName)
	{
		base.TextAlignment = TextAlignment.Left;
		base.AutoSelectMode = AutoSelectMode.Always;
		IndirectBinding<LocaleText> indirectBinding = Binding.Property<LocaleText>(propertyName);
		DualBinding<string> textBinding = this.BindDataContext((LocaleTextBox nb) => nb.Text, currentBinding.Child<LocaleText>(indirectBinding).Child((LocaleText lt) => lt.Text).Cast<string>());
		UndoExtensions.WrapFocusWithUndo(this, textBinding);
	}

	/// <summary>
	/// Re-reads the bound text so the box shows the newly assigned node's value.
	/// </summary>
	protected override void OnDataContextChanged(EventArgs e)
	{
		base.OnDataContextChanged(e);
		this.UpdateBindings(BindingUpdateMode.Destination);
	}
}
