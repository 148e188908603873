/*
 * Binds a control's string property to a toolbar node's LocaleText, rendering the text in the
 * default locale of the node's parent RUI file.
 */
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Eto.Forms;
using System;
using System.Linq.Expressions;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal static class LocaleBindingHelper
{
	public static DualBinding<string> BindLocaleText<TControl, TNode>(this TControl control, Expression<Func<TControl, string>> getter, Expression<Func<TNode, LocaleText>> getText) where TControl : Control where TNode : IToolbarNode
	{
		IndirectBinding<string> binding = Binding.Property(getText).Convert((LocaleText t) => GetText(t, control));
		DualBinding<string> result = control.BindDataContext(getter, binding);
		// Pushing to the control on each data-context change makes the text follow a newly
		// selected node.
		control.DataContextChanged += delegate
		{
			result.Update(BindingUpdateMode.Destination);
		};
		return result;
	}

	/// <summary>
	/// Falls back to the parameterless GetText when the data context isn't a toolbar node or has no
	/// parent file. A null LocaleText yields null.
	/// </summary>
	private static string GetText(LocaleText text, Control control)
	{
		if (!(control.DataContext is IToolbarNode node))
		{
			return text?.GetText();
		}
		if (!node.TryGetParent(out RuiFile parent))
		{
			return text?.GetText();
		}
		return text?.GetText(parent.DefaultLocale);
	}
}
