/*
 * Builds a fixed tree of explorer pages and tracks which node is active, so bound views can follow
 * navigation through RUI file content. Each tree node wraps a lazily built editor, so an editor is
 * constructed only when its page is first asked for. Navigation methods hide every constructed
 * page, show the target, mark it active, and then raise change notifications for Root, CurrentPage
 * and CurrentPageItem. Some moves also hand a node's data over from a sibling. Global "RuiCache"
 * and "RuiFile" events refresh the tree's data on the UI thread, and the edit-permission check
 * re-notifies every constructed page.
 */
using Eto.Forms;

using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class RuiExplorerViewModel : SimpleViewModel
    {
        public UIInstance Instance { get; }
        public TearOffLayout Layout { get; }

        /// <summary>
        /// Assigned only in the constructor, so Root always refers to the same overview node.
        /// </summary>
        private PageTreeItem root;
        public PageTreeItem Root => root;

        public RuiExplorerViewModel(UIInstance instance, TearOffLayout layout)
        {
            Instance = instance;
            Layout = layout;

            // The editor factory runs only when Page is first read, so unvisited branches cost
            // nothing until navigated to.
            var overview = new PageTreeItem(new Lazy<IExplorerPage>(() => new OverviewEditor(this)))
            {
                Id = "overview",
                Name = Localization.LocalizeString("All RUI Files", 5408),
            };

            var group_overview = new PageTreeItem(new Lazy<IExplorerPage>(() => new AllToolbarGroupsEditor(this) { ID = "groups" }))
            {
                Parent = overview,
                Id = "groups",
                Name = Localization.LocalizeString("Toolbar Groups", 4823),
                NameTemplate = Localization.LocalizeString("{0} Toolbar Groups", 4981)
            };

            // Gives the tree two paths to a toolbar editor: overview → groups → group →
            // group-toolbar → icon and overview → all-toolbars → toolbar → icon. Each Id is
            // distinct so GetPage can find a node by Id alone.
            var group = new PageTreeItem(new Lazy<IExplorerPage>(() => new ToolbarGroupEditor(this) { ID = "group" }))
            {
                Parent = group_overview,
                Id = "group",
            };
            var group_toolbar = new PageTreeItem(new Lazy<IExplorerPage>(() => new ToolBarEditor(this) { ID = "group-toolbar" }))
            {
                Parent = group,
                Id = "group-toolbar",
            };
            var group_toolbars_icon = new PageTreeItem(new Lazy<IExplorerPage>(() => new IconEditor(this) { ID = "group-toolbar-icon" }))
            {
                Parent = group_toolbar,
                Id = "group-toolbar-icon",
            };

            var toolbars_overview = new PageTreeItem(new Lazy<IExplorerPage>(() => new AllToolbarsEditor(this) { ID = "all-toolbars" }))
            {
                Parent = overview,
                Id = "all-toolbars",
                Name = Localization.LocalizeString("All ToolBars", 4824),
                NameTemplate = Localization.LocalizeString("{0} Toolbars", 4982)
            };
            var toolbar = new PageTreeItem(new Lazy<IExplorerPage>(() => new ToolBarEditor(this) { ID = "toolbar" }))
            {
                Parent = toolbars_overview,
                Id = "toolbar",
            };
            var toolbar_icon = new PageTreeItem(new Lazy<IExplorerPage>(() => new IconEditor(this) { ID = "all-toolbars-icon" }))
            {
                Parent = toolbar,
                Id = "all-toolbars-icon",
            };

            // Child order matters: TravelForwards takes the first Available child, so from the
            // overview it prefers all-toolbars over groups.
            overview.Children.Add(toolbars_overview);
            overview.Children.Add(group_overview);


            group_overview.Children.Add(group);
            group.Children.Add(group_toolbar);
            group_toolbar.Children.Add(group_toolbars_icon);

            toolbars_overview.Children.Add(toolbar);
            toolbar.Children.Add(toolbar_icon);

            root = overview;
            // Marking the root active makes CurrentPage start at the overview, since GetActivePage
            // checks a node before its children.
            Root.Active = true;

            //when the data changes, we need to update lists of things

            EventQueue.GlobalInstance.Listen<RuiExplorerViewModel>("RuiCache", this, GlobalRuiFilesChanged, 1000);
            // Both event names go to the same static handler, which receives this model as its
            // argument.
            EventQueue.GlobalInstance.Listen<RuiExplorerViewModel>("RuiFile", this, GlobalRuiFilesChanged, 1000);

            // Any property change on the root node is forwarded as a navigation change on the view
            // model. It raises on the model, not on Root, so it does not loop.
            Root.PropertyChanged += (a, b) =>
            {
                RaiseNavigationChanged();
            };
            // Reading Page here forces the overview editor to be built so the first view has
            // something to show.
            Root.Page.Context.Visible = true;
        }



        #region RuiCache Changed



        /// <summary>
        /// AsyncInvoke runs the refresh later on the UI thread, so queue events raised from other
        /// threads do not touch the tree directly.
        /// </summary>
        private static void GlobalRuiFilesChanged(RuiExplorerViewModel model)
        {
            Application.Instance.AsyncInvoke(model.Root.UpdateData);
        }

        #endregion

        #region Moving around the different trees

        /// <summary>
        /// Grabs a basic PageTreeItem and sorts out the item database.
        /// </summary>
        public void SetCurrent(PageTreeItem item)
        {
            // Moves real data into item from its first sibling that holds some, leaving that
            // sibling a NonExistantNode. For example, with children A (data X) and B
            // (placeholder), selecting B makes B hold X and A the placeholder. If no sibling has
            // real data, nothing changes.
            if (item == null)
                return;

            if (item.Parent == null)
                return;

            //the parent needs more than one child.
            if (item.Parent.Children.Count <= 1)
                return;


            var missing = item.Parent.Children.FirstOrDefault(c => c != item && !(c.Data is NonExistantNode));

            if (missing == null)
                return;

            item.Active = true;

            item.Data = missing.Data;
            missing.Data = new NonExistantNode();

            RaiseNavigationChanged();
        }

        public void SetCurrent(IToolbarNode data, string id)
        {
            if (data == null)
                return;

            if (string.IsNullOrEmpty(id))
                return;

            // Pre-order search by Id. An unknown Id leaves the current page untouched.
            var page = GetPage(Root, id);

            if (page == null)
                return;

            // Hides all constructed pages first, so only the target is visible afterwards.
            SetVisibleRecursive(Root);


            page.Active = true;
            page.Data = data;

            Instance.UIState.SetContext(data.Id);
            page.Page.Context.Visible = true;

            RaiseNavigationChanged();
        }


        internal void HideAllPages()
        {
            SetVisibleRecursive(Root);
        }

        private void SetVisibleRecursive(PageTreeItem parent)
        {
            // Only pages already created are hidden, so hiding never forces a lazy editor into
            // existence.
            if (parent.CreatedPage != null)
                parent.CreatedPage.Context.Visible = false;

            foreach (var child in parent.Children)
                SetVisibleRecursive(child);
        }


        public static PageTreeItem GetPage(PageTreeItem item, string id)
        {
            if (item == null)
                return null;

            // Pre-order, so the first matching node wins.
            if (item.Id == id)
                return item;


            foreach (var child in item.Children)
            {
                var ret = GetPage(child, id);
                if (ret != null)
                    return ret;
            }

            return null;
        }


        #endregion

        #region Getting pages

        public IExplorerPage CurrentPage => GetActivePage(Root);


        /// <summary>
        /// Gets the Active Page
        /// </summary>
        public IExplorerPage GetActivePage(PageTreeItem item)
        {
            // If more than one node is marked Active, the first one in pre-order is returned, and
            // a parent shadows its children.
            if (item.Active)
                return item.Page;

            foreach (var child in item.Children)
            {
                var page = GetActivePage(child);
                if (page != null)
                    return page;
            }

            return null;
        }

        internal PageTreeItem SetActivePage(IExplorerPage page)
        {
            RaisePropertyChanged(nameof(Root));

            throw new NotImplementedException("I guess I needed this then!");
        }



        #region Active Item


        public PageTreeItem CurrentPageItem => GetActivePageItem(Root);

        public PageTreeItem GetActivePageItem(PageTreeItem item)
        {
            if (item.Active)
                return item;

            foreach (var child in item.Children)
            {
                var page = GetActivePageItem(child);
                if (page != null)
                    return page;
            }

            return null;
        }


        /// <summary>
        /// A null item changes nothing but still raises notifications. TravelBack relies on this
        /// when already at the root.
        /// </summary>
        internal void SetActivePageItem(PageTreeItem item)
        {
            if (item != null)
            {
                SetVisibleRecursive(Root);
                item.Page.Context.Visible = true;
                item.Active = true;
            }

            RaiseNavigationChanged();
        }

        /// <summary>
        /// Setter side of CurrentPageItemBinding. It activates the chosen item, takes data from the
        /// first sibling holding real data, and returns the root of the item's tree.
        /// </summary>
        private PageTreeItem SetActivePageItemBinding(PageTreeItem item)
        {
            if (item == null)
                return null;

            SetActivePageItem(item);

            var missing = item.Parent?.Children.FirstOrDefault(c => c != item && !(c.Data is NonExistantNode));

            if (missing != null)
            {
                item.Data = missing.Data;
                missing.Data = new NonExistantNode();
            }
            item.Active = true;

            RaiseNavigationChanged();

            return PageTreeItem.GetRoot(item);
        }

        /// <summary>
        /// CurrentPage and CurrentPageItem are computed from Root, so each needs its own
        /// notification for bindings to re-read it.
        /// </summary>
        private void RaiseNavigationChanged()
        {
            RaisePropertyChanged(nameof(Root));
            RaisePropertyChanged(nameof(CurrentPage));
            RaisePropertyChanged(nameof(CurrentPageItem));
        }
        #endregion

        #region Interfaces

        public void RaiseCurrentLanguageChanged(Locale locale)
        {
            CurrentLanguageChanged?.Invoke(this, locale);
        }


        #endregion


        public IEnumerable<IExplorerPage> ConstructedPages()
        {
            return ConstructedPages(root);
        }

        /// <summary>
        /// Yields pages lazily in pre-order and skips nodes whose editor has not been built.
        /// </summary>
        private static IEnumerable<IExplorerPage> ConstructedPages(PageTreeItem item)
        {
            var thisone = item.CreatedPage;
            if (thisone != null)
                yield return thisone;

            foreach (var child in item.Children)
            foreach (var page in ConstructedPages(child))
                yield return page;
        }


        internal void TravelBack()
        {
            ToolTipForm.HideAll();

            // At the root, Parent is null and SetActivePageItem leaves the position unchanged.
            SetActivePageItem(CurrentPageItem?.Parent);

            Instance.UIState?.Clear();

            // Reselects whatever the now-current page's context points at, or passes null when no
            // page is active.
            Instance.UIState?.SetSelected(CurrentPage?.Context?.Current);
        }

        internal void TravelForwards()
        {
            if (CurrentPageItem == null)
                return;

            Instance.UIState.Clear();

            // Moves to the first Available child only. If none is available, the UI state has
            // still been cleared.
            foreach (var child in CurrentPageItem.Children)
            {
                if (child.Available)
                {
                    SetActivePageItem(child);

                    Instance.UIState.SetSelected(CurrentPage?.Context.Current);

                    break;
                }
            }
        }




        public IndirectBinding<IExplorerPage> CurrentPageBinding()
        {
            // Root is the source property, so the Root notification from RaiseNavigationChanged is
            // what makes these bindings re-evaluate.
            return Binding.Property((RuiExplorerViewModel vm) => vm.Root).Convert(GetActivePage, SetActivePage);
        }

        public IndirectBinding<PageTreeItem> CurrentPageItemBinding()
        {
            return Binding.Property((RuiExplorerViewModel vm) => vm.Root).Convert(GetActivePageItem, SetActivePageItemBinding);
        }

        public event EventHandler<Locale> CurrentLanguageChanged;


        #endregion

        #region Permissions



        public bool ObtainUserPermissionToEdit(Control parent)
        {
            RuiFile file = null;

            // Takes the file that owns the current page's item, if there is one.
            CurrentPage?.Context?.Current?.TryGetParent(out file);


            // A selected RuiFile in the UI state takes precedence over the page-derived file.
            if (Instance.UIState.Info.Selected.ItemType == typeof(RuiFile))
            {
                RuiCache.GlobalInstance.TryGetRuiFile(Instance.UIState.Info.Selected, out file);
            }

            if (file == null)
                return false;
            
            if (!AssembledSerialization.ObtainUserPermissionToEdit(parent, new[] { file }))
                return false;

            // Tells every constructed page to re-read UserCanEdit once permission has been
            // granted.
            RaisePropertyChangedRecursive(Root, "UserCanEdit");

            return true;
        }

        private void RaisePropertyChangedRecursive(PageTreeItem item, string name)
        {
            item.CreatedPage?.Context.RaisePropertyChanged(name);

            foreach (var child in item.Children)
            {
                RaisePropertyChangedRecursive(child, name);
            }
        }
        #endregion
    }
}
