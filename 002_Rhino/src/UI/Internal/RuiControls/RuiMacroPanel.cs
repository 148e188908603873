/*
 * Panel that shows a macro's tooltip in a one-line text box and its command script in a rich text
 * area. Both editors are bound through the DataContext to an IRuiMacroPanelModel, which the
 * constructor requires. The editors are built before the model is assigned, so their bindings take
 * effect once DataContext is set. Later changes to the panel's Enabled state are copied to both
 * editors.
 */
#pragma warning disable 1591

using System;
using System.Linq.Expressions;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.RuiControls
{
  /// <summary>
  /// Eto UserControl for RUI scripting
  /// <para>DataContext is set to the model to see/control tooltip and Rui script</para>
  /// </summary>
  internal class RuiMacroPanel : Panel
  {
    TextBox _toolTip;
    RichTextArea _script;

    public RuiMacroPanel(IRuiMacroPanelModel dataContext, bool readOnly)
    {
      // A null model is rejected at once, because both bindings and the Model property depend on
      // it.
      if (dataContext == null)
        throw new ArgumentNullException(nameof(dataContext));

      InitializeControls(readOnly);

      DataContext = Model = dataContext;
    }

    void InitializeControls(bool readOnly)
    {
      _toolTip = new TextBox { ReadOnly = readOnly, Enabled = Enabled };
      _toolTip.TextBinding.BindDataContext((IRuiMacroPanelModel m) => m.ToolTip);

      _script = new RichTextArea { ReadOnly = readOnly, Wrap = false, AcceptsReturn = true, AcceptsTab = true, Enabled = Enabled };
      _script.TextBinding.BindDataContext((IRuiMacroPanelModel m) => m.Script);

      // Read-only editors are also given the disabled text colour, so they look inactive.
      if(readOnly)
      {
        _toolTip.TextColor = _script.TextColor = SystemColors.DisabledText;
      }

      var panel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);

      panel.Rows.Add(new StaticAlignedLabel { Text = LOC.STR("Tooltip:") });
      // The tooltip row keeps its natural height, while the script row below takes any spare
      // vertical space.
      panel.Rows.Add(new TableRow(new TableCell[] { new TableCell(_toolTip, true) }) { ScaleHeight = false });
      panel.Rows.Add(new StaticAlignedLabel { Text = LOC.STR("Command:") });
      panel.Rows.Add(new TableRow(new TableCell[] { new TableCell(_script, true) }) { ScaleHeight = true });

      Content = panel;
    }

    public IRuiMacroPanelModel Model { get; }

    /// <summary>
    /// The editors copied Enabled only when they were created, so each later change has to be
    /// pushed to them here.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      _toolTip.Enabled = _script.Enabled = Enabled;
    }
  }
}
