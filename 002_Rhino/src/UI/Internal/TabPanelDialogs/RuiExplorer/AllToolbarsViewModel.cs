using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class AllToolbarsViewModel : ExplorerViewModel<NewToolBar>
    {
        public AllToolbarsViewModel(RuiExplorerViewModel parent) : base(parent)
        {
            this.PropertyChanged += CurrentChanged;
        }

        private void CurrentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Current))
                return;
            UpdateToolbars();
        }

        /// <summary>
        /// Items holds either the file's toolbars or one placeholder. It stays empty when Current
        /// has no owning RuiFile.
        /// </summary>
        public void UpdateToolbars()
        {
            Items.Clear();

            // Must have groups to display
            if (!Current.TryGetParent<RuiFile>(out var file))
                return;

            // Add existting groups
            if (file.Toolbars.Count > 0)
            {
                Items.AddRange(file.Toolbars);
                return;
            }

            // Nothing currently selected; add a dummy item to clearly display that there are no items.
            Items.Add(new NonExistantNode());
        }
    }
}
