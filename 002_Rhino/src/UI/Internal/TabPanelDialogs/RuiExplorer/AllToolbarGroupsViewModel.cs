using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class AllToolbarGroupsViewModel : ExplorerViewModel<RuiFile>
    {
        public AllToolbarGroupsViewModel(RuiExplorerViewModel parent) : base(parent)
        {
            this.PropertyChanged += CurrentChanged;
        }

        /// <summary>
        /// Only changes to Current rebuild the list. Other property changes are ignored.
        /// </summary>
        private void CurrentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Current))
                return;
            UpdateGroups();
        }

        /// <summary>
        /// Items always holds either the file's groups, or one placeholder when the file has none.
        /// It is left empty only when Current has no owning RuiFile.
        /// </summary>
        private void UpdateGroups()
        {
            // Refresh groups
            Items.Clear();

            // Must have groups to display
            if (!Current.TryGetParent<RuiFile>(out var file))
                return;

            // Add existting groups
            if (file.Groups.Count > 0)
            {
                Items.AddRange(file.Groups);
                return;
            }

            // Nothing currently selected; add a dummy item to clearly display that there are no items.
            Items.Add(new NonExistantNode());
        }
    }
}
