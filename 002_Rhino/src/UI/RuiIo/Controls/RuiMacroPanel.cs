/*
 * Shows a macro's tooltip and command script as two text boxes under labels, each bound two-way to
 * an IRuiMacroPanelModel given at construction. The controls and bindings are built first, and the
 * model is then set as the data context, which the bindings pick up. Whenever the panel's enabled
 * state changes, it is pushed to both boxes.
 */
using Rhino.UI.Controls;
using System.Linq.Expressions;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiMacroPanel : Eto.Forms.Panel
  {
    private Eto.Forms.TextBox _toolTip;
    private Eto.Forms.RichTextArea _script;

    public RuiMacroPanel(IRuiMacroPanelModel dataContext, bool readOnly)
    {
      // A model is required; null is rejected before any control is built.
      if (dataContext == null)
        throw new System.ArgumentNullException(nameof(dataContext));

      InitializeControls(readOnly);

      DataContext = Model = dataContext;

    }

    private void InitializeControls(bool readOnly)
    {
      // Enabled copies the panel's current state at build time; later changes arrive through
      // OnEnabledChanged.
      _toolTip = new Eto.Forms.TextBox() { ReadOnly = readOnly, Enabled = Enabled };
      // Bindings are two way: edits in these boxes are written back to the model.
      _toolTip.TextBinding.BindDataContext((IRuiMacroPanelModel m) => m.ToolTip, Eto.Forms.DualBindingMode.TwoWay);

      // With wrapping off and return and tab accepted, multi-line scripts keep their line breaks,
      // and the tab key inserts a tab instead of moving focus.
      _script = new Eto.Forms.RichTextArea() { ReadOnly = readOnly, Wrap = false, AcceptsReturn = true, AcceptsTab = true, Enabled = Enabled };
      _script.TextBinding.BindDataContext((IRuiMacroPanelModel m) => m.Script, Eto.Forms.DualBindingMode.TwoWay);

      if (readOnly)
        _toolTip.TextColor = _script.TextColor = Eto.Drawing.SystemColors.DisabledText;

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      layout.Rows.Add(new StaticAlignedLabel { Text = LOC.STR("Tooltip:") });
      layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(_toolTip, scaleWidth: true)) { ScaleHeight = false });
      layout.Rows.Add(new StaticAlignedLabel { Text = LOC.STR("Command:") });
      // Only the script row scales in height, so extra vertical space goes to the command area
      // while the tooltip box keeps its natural height.
      layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(_script, scaleWidth: true)) { ScaleHeight = true });

      this.Content = layout;
    }

    public IRuiMacroPanelModel Model { get; }

    protected override void OnEnabledChanged(System.EventArgs e)
    {
      base.OnEnabledChanged(e);
      _toolTip.Enabled = _script.Enabled = Enabled;
    }
  }
}
