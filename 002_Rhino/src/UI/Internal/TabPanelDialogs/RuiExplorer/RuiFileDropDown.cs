/*
 * Drop-down that rebuilds its items whenever the model's Current changes. It lists a "No File"
 * entry first, followed by every cached RUI file. Item text marks toolbars and groups with a
 * localized prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class RuiFileDropDown : DropDown
    {
        /// <summary>
        /// Presentation Model
        /// </summary>
        public IExplorerModel Model => DataContext as IExplorerModel;

        public RuiFileDropDown()
        {
            // Placeholder entry kept for the control's lifetime so the same instance heads every
            // rebuilt list.
            NoFile = new RuiFile(string.Empty, Guid.Empty)
            {
                Name = (LocaleText)Localization.LocalizeString("No File", 4825),
            };

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.BindDataContext(c => c.DataStore,
                Binding.Property((IExplorerModel vm) => vm.Current).Convert(GetFiles).Cast<object>());

            ItemTextBinding = Binding.Property((IToolbarNode t) => GetText(t));
        }

        private int GetToolbarOrContainer(Guid id)
        {
            // An empty id maps to index 0, the first slot, which GetFiles always fills with
            // NoFile.
            if (id == Guid.Empty)
                return 0;

            if (DataStore == null)
                return -1;

            int index = -1;
            
            //find the data index
            foreach (var f in DataStore)
            {
                // The index counts every entry, including ones that are not IToolbarNode, so it
                // matches positions in DataStore.
                index++;

                if (f is IToolbarNode node && node.Id == id)
                    return index;
            }
            return -1;
        }

        private Guid SetToolbarOrContainer(int index)
        {
            if (!(SelectedValue is IToolbarNode node))
                return Guid.Empty;

            return node.Id;
        }

        private Guid GetSideBarItemId(IToolbarNode node) => node is NewToolBar toolbar ? toolbar.SideBarItemId : Guid.Empty;

        private string GetText(IToolbarNode t)
        {
            // Toolbars and groups get a prefixed label, and any other node shows its plain name.
            return t is NewToolBar ? string.Format(Localization.LocalizeString("ToolBar : {0}", 4826), t.Name.GetText()) :
                t is NewToolbarGroup ? string.Format(Localization.LocalizeString("Group : {0}", 4827), t.Name.GetText()) : t.Name.GetText();
        }


        private RuiFile NoFile { get; }

        /// <summary>
        /// The node argument is ignored; the list always holds NoFile followed by every file in the
        /// global cache, rebuilt each time Current changes.
        /// </summary>
        private List<RuiFile> GetFiles(IToolbarNode node) =>new[] { NoFile }.Concat(RuiCache.GlobalInstance.Files).ToList();
    }
}
