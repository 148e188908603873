/*
 * Lays out the properties header: icons and display buttons on one side, and name and
 * linked-toolbar or sidebar fields on the other. For items, it adds a Float to top checkbox that
 * is enabled only when the item links to a toolbar. Leaving the name box refreshes the icons and
 * the navigation root. Every model property change points the icon group at the current node.
 */
using System;
using System.ComponentModel;

using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class PropertiesTopRow<TNode>
        : Panel
        where TNode : IToolbarNode
    {
        public IExplorerModel Model => DataContext as IExplorerModel;

        private IconGroup IconGroup { get; } = new IconGroup();

        public PropertiesTopRow(IExplorerModel model, bool isItem)
        {
            DataContext = model;
            InitializeComponent(isItem);
        }

        public void InitializeComponent(bool isItem)
        {
            var nameBox = new LocaleTextBox(Binding.Property((ExplorerViewModel<IToolbarNode> vm) => vm.Current), nameof(Model.Current.Name)) { ID = isItem ? "item-name" : "toolbar-name" };
            nameBox.LostFocus += this.RefreshIcons;
            nameBox.LostFocus += this.UpdateNavBar;

            var linkedToolbars = new LinkedItemDropDown(Model, isItem);
            new RuiFileDropDown();

            var txtLayout = new TableLayout()
            {
                Spacing = new Size(8, 8),
                Padding = 0,
                Rows =
                {
                    new TableRow(new TableCell(IconGroup), new TableCell(new TableLayout { Rows = { new DisplayButtonList(isItem) {Orientation = Orientation.Vertical}, null } }), null),
                    new TableRow(),
                },
            };

            var fieldLayout = new TableLayout()
            {
                Spacing = new Size(8, 8),
                Padding = 0,
                Rows =
                {
                    new TableRow(new TableCell(new Label(){Text=Localization.LocalizeString("Name", 4928)}), new TableCell(nameBox)),
                    new TableRow(new TableCell(new Label(){Text=isItem ? Localization.LocalizeString("Linked toolbar", 4814) : Localization.LocalizeString("Sidebar", 5370)}), new TableCell(linkedToolbars))
                },
            };

            if (isItem)
            {
                var floatToTop = new CheckBox();
                var floatTExt = new Label { Text = Localization.LocalizeString("Float to top", 4976) };

                var modelItem = Binding.Property((IExplorerModel vm) => vm.Current).AsItem();

                var floatToTopBinding = floatToTop.BindDataContext(
                    cb => cb.Checked,
                    modelItem
                    .Child(i => i.Link.Style)
                        .Convert(
                            s => s == LinkStyle.FloatToTop,
                            ft => ft ? LinkStyle.FloatToTop : LinkStyle.Normal)
                        .ToBool(true, false, false));
                floatToTop.WrapFocusWithUndo(floatToTopBinding);

                var floatEnabledBinding = floatToTop.BindDataContext(c => c.Enabled, modelItem.Convert(i => i.Link.Id != Guid.Empty, null), DualBindingMode.TwoWay);

                var floatLabelEnabledBinding = floatTExt.BindDataContext(c => c.Enabled, modelItem.Convert(i => i.Link.Id != Guid.Empty, null), DualBindingMode.TwoWay);

                floatToTop.CheckedChanged += (_, __) => floatEnabledBinding.Update(BindingUpdateMode.Destination);

                linkedToolbars.SelectedValueChanged += (_, __) =>
                {
                    if (!(linkedToolbars.SelectedValue is NewToolBar toolbar))
                        return;

                    if (toolbar.Id != Guid.Empty)
                        return;

                    var current = Model.Current;
                    if (!(current is ToolbarItem item))
                        return;

                    UIInstance.State.PerformUndoableAction(() =>
                    {
                        if (item.Link.Style == LinkStyle.Normal)
                            return false;

                        item.Link.Style = LinkStyle.Normal;
                        return true;
                    });

                    floatEnabledBinding.Update(BindingUpdateMode.Destination);
                    floatLabelEnabledBinding.Update(BindingUpdateMode.Destination);
                };
                linkedToolbars.SelectedValueChanged += (_, __) =>
                {
                    floatEnabledBinding.Update(BindingUpdateMode.Destination);
                    floatLabelEnabledBinding.Update(BindingUpdateMode.Destination);
                };

                fieldLayout.Rows.Add(new TableRow(new TableCell(floatTExt), new TableCell(floatToTop)));
            }

            fieldLayout.Rows.Add(new TableRow());

            var fullLayout = new TableLayout()
            {
                Spacing = new Size(20, 4),
                Rows =
                {
                    new TableRow(new TableCell(new LabelSeparator(){Text=Localization.LocalizeString("Appearance", 4813)}, true), new TableCell(new LabelSeparator(){Text=Localization.LocalizeString("Properties", 4815)}, true)),
                    new TableRow(new TableCell(txtLayout, true), new TableCell(fieldLayout, true)),
                    new TableRow(),
                },
            };

            Content = fullLayout;
        }

        private void RefreshIcons(object _, EventArgs __)
        {
            OldCodeExtensions.RefreshIcons();
        }

        private void UpdateNavBar(object _, EventArgs __)
        {
            Model.Parent.RaisePropertyChanged(nameof(Model.Parent.Root));
        }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);

            if (Model is null)
                return;

            // Unsubscribing first keeps repeated context changes on the same model from attaching
            // SetIcon twice.
            Model.PropertyChanged -= SetIcon;
            Model.PropertyChanged += SetIcon;
        }

        private void SetIcon(object sender, PropertyChangedEventArgs e)
        {
            IconGroup.Model.Current = Model.Current;
        }
    }
}
