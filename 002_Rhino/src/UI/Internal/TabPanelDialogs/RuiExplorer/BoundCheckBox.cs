/*
 * A check box two-way bound to the named boolean property of the DataContext's Current, and
 * labelled with that property name.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class BoundCheckBox : CheckBox
    {
        public IExplorerModel Model => DataContext as IExplorerModel;

        public BoundCheckBox(string propertyName)
        {
            this.BindDataContext(cb => cb.Checked, Binding.Property<bool>($"Current.{propertyName}").ToBool(true, false, false), Eto.Forms.DualBindingMode.TwoWay);
            this.Text = propertyName;
        }
    }
}
