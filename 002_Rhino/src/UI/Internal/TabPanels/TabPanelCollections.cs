/*
 * Keeps a process-wide registry of tab panel collections (dock-bar containers of panel and toolbar
 * tabs), keyed by each collection's runtime serial number, and answers lookups against it by dock
 * bar id, name, panel factory id or toolbar group. Messages from the core and from the UI come in
 * as NamedParametersEventArgs; the handlers read the parameters, then open, move, show, hide or
 * close tabs and write results back with "Handled" set. The first Add hooks document open, close
 * and activation events and forwards each one to every registered collection. Import reads a
 * window layout stream, loads the RUI and toolbar files it depends on, and then creates or fills
 * its containers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static Rhino.UI.Internal.TabPanels.TabPanelUtilities;

namespace Rhino.UI.Internal.TabPanels
{
    static class TabPanelCollections
    {
        /// <summary>
        /// Message codes from the core. Their implicit values run from 0 for Dealloc to 4 for
        /// Close, and MessageFromCore casts the received integer to this enum only when the value
        /// is defined here.
        /// </summary>
        internal enum EtoPanelMessage
        {
            Dealloc,
            WillShow,
            DidShow,
            Hide,
            Close
        }

        /// <summary>
        /// Registry of every live collection except hosted sidebar views, keyed by runtime serial
        /// number. It is a concurrent dictionary, so the many foreach loops below enumerate a
        /// moment-in-time view in no guaranteed order. Any lookup that returns the first match can
        /// therefore return any one of several matching collections.
        /// </summary>
        private static ConcurrentDictionary<uint, TabPanelCollection> Collections { get; } = new ConcurrentDictionary<uint, TabPanelCollection>();

        #region Utilities

        internal static void DockSitesDisposed(uint windowRuntimeSerialNumber)
        {
            // Passes the disposed window's serial number to every collection, so each one can drop
            // the per-window state that belongs to it.
            foreach (var item in Collections)
            {
                item.Value.DockSitesDisposed(windowRuntimeSerialNumber);
            }
        }

        internal static void MakeCollectionNameUnique(TabPanelCollection collection)
        {
            if (collection != null)
            {
                // Writes the unique name back onto the collection. A null collection is ignored.
                collection.Name = MakeCollectionNameUnique(collection, collection.Name);
            }
        }

        internal static string MakeCollectionNameUnique(TabPanelCollection collection, string name)
        {
            var ret = name;

            // When no usable name is given, the first item that has non-whitespace localized text
            // supplies it. If there is none, the localized "Container" string is used.
            if (collection != null && string.IsNullOrWhiteSpace(name))
            {
                name = collection
                    .Items
                    .FirstOrDefault(i => !string.IsNullOrWhiteSpace(i.LocalizedText))?.LocalizedText;
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Localization.LocalizeString("Container", TabPanelUtilities.Assembly, 2077);
            }

            // The loop appends a two-digit counter to the base name until no other collection uses
            // the result. For example, if "Layers" and "Layers 01" are taken, the loop tries
            // "Layers", then "Layers 01", and returns "Layers 02". At 100 and above the suffix
            // grows to three digits.
            ret = name;
            var i = 1;

            // NameInUse returns false for a null collection, so a null collection gets the base
            // name back unchanged.
            while (NameInUse(collection, ret))
            {
                ret = $"{name} {i:00}";
                i++;
            }

            return ret;
        }

        internal static bool NameInUse(TabPanelCollection collection)
        {
            return NameInUse(collection, collection?.Name);
        }

        internal static bool NameInUse(TabPanelCollection collection, string name)
        {
            // The match ignores case and skips the collection itself by reference, so a collection
            // never clashes with its own current name.
            return collection != null && Collections.FirstOrDefault(c => !ReferenceEquals(c.Value, collection) && string.Equals(name, c.Value.Name, StringComparison.OrdinalIgnoreCase)).Value != null;
        }

        /// <summary>
        /// Moves a single tab into a new floating collection that has the given dock bar id and the
        /// same document and collection type as its old container. The new collection is named
        /// after the tab and the name is made unique. If Create fails, the new collection is
        /// disposed and null is returned.
        /// </summary>
        private static TabPanelCollection ExtractCollectionItem(TabPanelCollectionItem item, Guid dockBarId)
        {
            var oldCollection = item.Collection;
            var newCollection = new TabPanelCollection(oldCollection.DocumentRuntimeSerialNumber, oldCollection.CollectionType)
            {
                DockBarId = dockBarId,
                Name = item.LocalizedText
            };

            // The floating location is set on the new collection's state for the old collection's
            // document before Create runs, so the new window opens floating.
            var state = newCollection.State(oldCollection.DocumentRuntimeSerialNumber);
            state.DockLocation = ControlBarDockLocation.Floating;

            MakeCollectionNameUnique(newCollection);
            newCollection.MoveTabHere(item);

            if (newCollection.Create(true) == null)
            {
                newCollection.Dispose();
                newCollection = null;
            }

            return newCollection;
        }

        /// <summary>
        /// Moves every tab except notThisOne out of source into a new collection with a fresh dock
        /// bar id, the same name (made unique) and the same dock location. Source is left holding
        /// only notThisOne. For example, if source holds tabs A, B and C and notThisOne is B, the
        /// new collection gets A and C with A selected, and source keeps B.
        /// </summary>
        private static void ExtractToNewCollection(Guid notThisOne, TabPanelCollection source)
        {
            var list = new List<TabPanelCollectionItem>();

            foreach (var item in source.Items)
            {
                if (item.Id != notThisOne)
                {
                    list.Add(item);
                }
            }

            // If notThisOne is the only tab, nothing is created.
            if (list.Count > 0)
            {
                var collection = new TabPanelCollection(source.DocumentRuntimeSerialNumber, source.CollectionType)
                {
                    DockBarId = Guid.NewGuid(),
                    Name = source.Name
                };

                var state = collection.State();
                state.DockLocation = source.State().DockLocation;

                MakeCollectionNameUnique(collection);

                foreach (var item in list)
                {
                    collection.MoveTabHere(item);
                }
                // The first moved tab becomes the selected tab of the new collection.
                state.SelectedItemId = list[0].Id;

                if (collection.Create(false) == null)
                {
                    collection.Dispose();
                }
            }
        }

        #endregion

        #region Collections

        internal static void Add(TabPanelCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Hosted sidebar views are never registered, so no lookup in this class returns them.
            if (collection.IsHostedSidebarView)
            {
                return;
            }

            // Adding under an existing serial number replaces the earlier entry. Document hooks
            // are attached at most once, however many collections are added.
            Collections[collection.RuntimeSerialNumber] = collection;
            SetDocumentHooks();
        }

        internal static void Remove(TabPanelCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            if (Collections.ContainsKey(collection.RuntimeSerialNumber))
            {
                // TryRemove hands back the stored instance, which is disposed here on every
                // platform except macOS.
                Collections.TryRemove(collection.RuntimeSerialNumber, out var removed);

                if (removed != null && !HostUtils.RunningOnOSX)
                {
                    removed.Dispose();
                    return;
                }

                // This branch is reached on macOS, or when nothing was removed. Instead of
                // disposing the collection, it hides the collection's dock bar in each document
                // that holds state for it and recalculates that document's layout.
                if (collection.DockBar != null)
                {
                    foreach (var state in collection.GetStates())
                    {
                        TabPanelDockBars.Show(state.DocumentRuntimeSerialNumber, collection.DockBarId, false);
                        TabPanelDockBars.RecalculateRhinoLayout(state.DocumentRuntimeSerialNumber);
                    }
                }
            }
        }

        public static TabPanelCollection FromRuntimeId(uint runtimeId)
        {
            // Returns null when the id is not registered.
            Collections.TryGetValue(runtimeId, out var ret);
            return ret;
        }

        public static TabPanelCollection[] CollectionsContainingToolBar(ToolBarController toolBar)
        {
            var list = new List<TabPanelCollection>();

            foreach (var item in Collections)
            {
                // ItemFromToolBar returns non-null when the collection holds a tab for this
                // toolbar. Every such collection is returned, not only the first.
                if (item.Value.ItemFromToolBar(toolBar) != null)
                {
                    list.Add(item.Value);
                }
            }
            return list.ToArray();
        }

        public static List<Tuple<string, uint>> GetListOfCollections()
        {
            var list = new List<Tuple<string, uint>>();

            foreach (var collection in Collections)
            {
                list.Add(new Tuple<string, uint>(collection.Value.Name, collection.Value.RuntimeSerialNumber));
            }

            // The pairs of name and runtime serial number are sorted by name with the default
            // string comparer.
            return list.OrderBy(o => o.Item1).ToList();
        }

        /// <summary>
        /// Each handler is kept so SetDocumentHooks can tell it has already been subscribed; a
        /// non-null field means the event is hooked.
        /// </summary>
        private static EventHandler<DocumentEventArgs> _onNewDocument;
        private static EventHandler<DocumentEventArgs> _onCloseDocument;
        private static EventHandler<DocumentEventArgs> _onActiveDocumentChanged;

        /// <summary>
        /// Forwards each new document to every collection so it can set up state for that document.
        /// </summary>
        private static void OnNewDocument(object sender, DocumentEventArgs e)
        {
            foreach (var item in Collections)
            {
                item.Value.OnNewDocument(e.Document);
            }
        }

        /// <summary>
        /// Only the document serial number is forwarded on close, so a collection can drop state
        /// for a document that is going away.
        /// </summary>
        private static void OnCloseDocument(object sender, DocumentEventArgs e)
        {
            foreach (var item in Collections)
            {
                item.Value.OnCloseDocument(e.DocumentSerialNumber);
            }
        }

        private static void OnActiveDocumentChanged(object sender, DocumentEventArgs e)
        {
            foreach (var item in Collections)
            {
                item.Value.OnActiveDocumentChanged(e.Document);
            }
        }

        private static void SetDocumentHooks()
        {
            if (_onNewDocument == null)
            {
                // The assignment stores the handler and subscribes it in one step, so a later call
                // sees a non-null field and skips it.
                RhinoDoc.NewDocument += _onNewDocument = OnNewDocument;
            }
            if (_onCloseDocument == null)
            {
                RhinoDoc.CloseDocument += _onCloseDocument = OnCloseDocument;
            }
            if (_onActiveDocumentChanged == null)
            {
                RhinoDoc.ActiveDocumentChanged += _onActiveDocumentChanged = OnActiveDocumentChanged;
            }
        }
        /// <summary>
        /// Hands the sidebar item to the sidebar collection of the document's dock sites. It does
        /// nothing if the item is null or if the document has no dock sites or no sidebar
        /// collection.
        /// </summary>
        internal static void SetSideBar(uint docRuntimeSerialNumber, IToolBarTabPanelCollectionItem sidebarItem)
        {
            if (sidebarItem == null)
            {
                return;
            }

            TabPanelDockSites.FromDocument(docRuntimeSerialNumber)?.SideBarCollection?.SetSideBar(sidebarItem);
        }

        internal static void RefreshSideBar(uint docRuntimeSerialNumber)
        {
            // Finds the collection that owns the document's sidebar and, if that owner is visible
            // and is not itself a sidebar, pushes the sidebar item of its selected toolbar tab
            // into the sidebar.
            var sites = TabPanelDockSites.FromDocument(docRuntimeSerialNumber);
            if (sites == null) { return; }
            var owner = FromDockBarId(sites.SideBarOwnerDockBarId);
            if (owner == null || owner.IsSideBar) { return; }
            var ownerState = owner.State(docRuntimeSerialNumber);
            if (ownerState == null || !ownerState.IsVisible) { return; }
            if (ownerState.SelectedItem is IToolBarTabPanelCollectionItem selectedToolbarItem)
            {
                SetSideBar(docRuntimeSerialNumber, selectedToolbarItem.SideBarItem);
            }
        }

        /// <summary>
        /// Finds a collection that holds the given factory id. A visible collection is returned at
        /// once. Otherwise the first hidden match found is returned, or null if no collection holds
        /// the id.
        /// </summary>
        private static TabPanelCollection FromFactoryId(Guid factoryId)
        {
            TabPanelCollection ret = null;

            foreach (var item in Collections)
            {
                if (item.Value.ContainsItemId(factoryId))
                {
                    if (item.Value.State().IsVisible)
                    {
                        return item.Value;
                    }
                    ret = ret ?? item.Value;
                }
            }

            return ret;
        }

        internal static void ReapplyLastCollectionList(WindowLayoutFile file)
        {
            if (file == null)
            {
                return;
            }

            // Each pair holds a factory id and the collection it was last in. The pair is
            // re-applied only for panels that no collection holds now, so that OpenDockBarTab can
            // later reopen them in that remembered collection through LastCollectionPanelWasIn.
            foreach (var item in file.LastCollectionList)
            {
                if (FromFactoryId(item.Item1) == null)
                {
                    TabPanelCollection.SetLastCollectionPanelWasIn(item.Item1, item.Item2);
                }
            }
        }

        public static bool DocBarIdInUse(Guid dockBarId)
        {
            // An id counts as used if a registered collection owns it or if the panels service
            // reports it.
            return FromDockBarId(dockBarId) != null || Panels.Service.DockBarIdInUse(dockBarId);
        }

        public static TabPanelCollection FromDockBarId(Guid dockBarId)
        {
            // An empty id never matches, even if a collection has an empty dock bar id.
            if (!dockBarId.IsEmpty())
            {
                foreach (var item in Collections)
                {
                    if (item.Value.DockBarId == dockBarId)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        public static IToolBarTabPanelCollectionItem ItemFromDockBarId(Guid dockBarId)
        {
            if (dockBarId.IsEmpty())
            {
                return null;
            }

            foreach (var item in Collections.Values)
            {
                if (item.DockBarId == dockBarId)
                {
                    // Returns the first toolbar tab of the collection that owns the dock bar. The
                    // result can be null if that collection has no toolbar tab.
                    return item.FirstToolBar;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a collection that holds the panel as a non-toolbar tab. With visibleCollection
        /// false, the first match is returned. With it true, a collection visible in the given
        /// window is preferred, and the first hidden match is the fallback.
        /// </summary>
        public static TabPanelCollection ContainingPanel(uint windowControllerRuntimeId, Guid panelFactoryId, bool visibleCollection)
        {
            TabPanelCollection hidden = null;

            if (!panelFactoryId.IsEmpty())
            {
                foreach (var item in Collections)
                {
                    if (item.Value.Items.FirstOrDefault(i => !i.IsToolBar && i.Id == panelFactoryId) != null)
                    {
                        if (!visibleCollection || item.Value.StateFromWindowSerialNumber(windowControllerRuntimeId).IsVisible)
                        {
                            return item.Value;
                        }
                        if (hidden == null)
                        {
                            hidden = item.Value;
                        }
                    }
                }
            }

            return hidden;
        }

        public static TabPanelCollection FromName(string name)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Names are compared without regard to case. A blank name returns null without
                // searching.
                return Collections.FirstOrDefault(c => name.Equals(c.Value.Name, StringComparison.OrdinalIgnoreCase)).Value;
            }
            return null;
        }

        public static IToolBarTabPanelCollectionItem ItemFromGroupId(Guid sideBarFileId, Guid sideBarId)
        {
            // Both ids must be non-empty, the RUI file must be in the global cache, and it must
            // define the group. The temporary item then points at the group's currently selected
            // toolbar.
            if (!sideBarFileId.IsEmpty() && !sideBarId.IsEmpty() && RuiCache.GlobalInstance.TryGetRuiFile(sideBarFileId, out var ruiFile))
            {
                if (ruiFile.TryGet(sideBarId, out NewToolbarGroup group))
                {
                    return new TemporaryToolBarTabPanelCollectionItem(sideBarFileId, group.SelectedId, sideBarFileId, sideBarId, Guid.Empty);
                }
            }
            return null;
        }

        public static TabPanelCollection FromGroupId(Guid sideBarFileId, Guid sideBarId)
        {
            if (!sideBarFileId.IsEmpty() && !sideBarId.IsEmpty())
            {
                foreach (var item in Collections)
                {
                    // A collection matches only when both its source file id and its source group
                    // id are equal to the given ones.
                    if (item.Value.SourceToolBarGroupFile == sideBarFileId && item.Value.SourceToolBarGroup == sideBarId)
                    {
                        return item.Value;
                    }
                }
            }
            return null;
        }

        public static IToolBarTabPanelCollectionItem ItemFromToolbarId(Guid sideBarFileId, Guid sideBarId)
        {
            if (!sideBarFileId.IsEmpty() && !sideBarId.IsEmpty() && RuiCache.GlobalInstance.TryGetRuiFile(sideBarFileId, out var ruiFile))
            {
                if (ruiFile.TryGet(sideBarId, out NewToolBar toolbar))
                {
                    // Unlike ItemFromGroupId, the toolbar id itself is used as the item's toolbar,
                    // and the file and toolbar ids appear in both id pairs.
                    return new TemporaryToolBarTabPanelCollectionItem(sideBarFileId, sideBarId, sideBarFileId, sideBarId, Guid.Empty);
                }
            }
            return null;
        }

        #endregion

        #region Messaging from core

        internal static void MessageFromCore(NamedParametersEventArgs args)
        {
            try
            {
                // All three parameters must be present. If any is missing, or the message value is
                // not a defined EtoPanelMessage, the message is ignored.
                if (args.TryGetGuid("dockBarId", out var dockBarId) &&
                    args.TryGetInt("message", out var messageValue) &&
                    args.TryGetUnsignedInt("runtimeSerialNumber", out var runtimeSerialNumber))
                {
                    if (Enum.IsDefined(typeof(EtoPanelMessage), messageValue))
                    {
                        var message = (EtoPanelMessage)messageValue;
                        ProcessMessageFromCore(dockBarId, runtimeSerialNumber, message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failure does not propagate back into
                // the core's call.
                DumpException(ex);
            }
        }

        internal static void ProcessMessageFromCore(Guid dockBarId, uint runtimeSerialNumber, EtoPanelMessage message)
        {
            try
            {
                Collections.TryGetValue(runtimeSerialNumber, out var collection);
                // State() with no argument is used. When the serial number is unknown, or the
                // collection has no state, the message is dropped, and this includes Dealloc.
                var state = collection?.State();

                if (state == null) { return; }

                switch (message)
                {
                    case EtoPanelMessage.Dealloc:
                        if (collection != null)
                        {
                            Remove(collection);
                        }
                        break;
                    case EtoPanelMessage.WillShow:
                    case EtoPanelMessage.DidShow:
                        // Show and hide messages only change the control's Visible flag when it
                        // differs, and only when the state has a collection control.
                        if (state.HasCollectionControl && !state.Control.Visible)
                        {
                            state.Control.Visible = true;
                        }
                        break;
                    case EtoPanelMessage.Hide:
                        if (state.HasCollectionControl && state.Control.Visible)
                        {
                            state.Control.Visible = false;
                        }
                        break;
                    case EtoPanelMessage.Close:
                        // Close passes the collection's own document serial number to
                        // PanelClosing.
                        collection.PanelClosing(collection.DocumentRuntimeSerialNumber, false);
                        break;
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
        }

        #endregion

        #region Messaging from Ui

        internal static void OpenTabOnDockBar(NamedParametersEventArgs args)
        {
            // The document is cleared so that OpenDockBarTab falls back to the active document.
            args.SetDocument(null);

            var hasDockBar = TabPanelDockBars.FromDockBarId(args.DockBarId()) != null;

            // This is essentially for when we double-click the panel's TAB.
            // The double-clicked TAB should open up on its own, not in the
            // collection that it belongs in.
            args.Set("forceSingleTab", !hasDockBar);

            // With no live dock bar the id is cleared, so OpenDockBarTab will not try to target
            // that dock bar.
            if (!hasDockBar)
            {
                args.SetDockBarId(Guid.Empty);
            }

            args.Set("hasDockBarId", hasDockBar);
            OpenDockBarTab(args);
            args.Handled(true);
        }

        internal static void RhinoUiOpenCloseDockbarTab(NamedParametersEventArgs args)
        {
            var llHandled = true;

            // A missing "open" flag counts as open. Only an explicit false leaves the call
            // unhandled, so the caller's default close path runs.
            if (!args.TryGetBool("open", out var open) || open)
            {
                args.Set("forceSingleTab", false);
                args.Set("hasDockBarId", false);
                OpenDockBarTab(args);
            }
            else
            {
                // Just return 'false' to RhinoUiOpenCloseDockbarTab so that
                // it does what it would have normally done.
                llHandled = false;
            }

            args.Handled(llHandled);
        }

        #region Containers Menu

        /// <summary>
        /// RhinoUiGetContainerList
        /// </summary>
        internal static void GetContainerList(NamedParametersEventArgs args)
        {
            // The three lists are parallel: index i in each list describes the same container, in
            // the view model's item order.
            var englishNames = new List<string>();
            var localizedNames = new List<string>();
            var ids = new List<Guid>();

            var collection = new CollectionsViewModel();

            foreach (var item in collection.Items)
            {
                var displayName = item.Text;
                var collectionItem = item.Collection;
                // 1033 is the Windows locale identifier for US English. When a container has no
                // English text, its displayed name is used in the English list.
                var englishDisplayName = collectionItem.NameText.GetText(1033);

                if (string.IsNullOrWhiteSpace(englishDisplayName))
                {
                    englishDisplayName = displayName;
                }

                englishNames.Add(englishDisplayName);
                localizedNames.Add(displayName);
                ids.Add(collectionItem.DockBarId);
            }

            args.Set("englishNames", englishNames);
            args.Set("localizedNames", localizedNames);
            args.Set("ids", ids);
        }

        /// <summary>
        /// RhinoUiOnUpdatePanelsContainersMenu
        /// </summary>
        internal static void OnUpdatePanelsContainersMenu(NamedParametersEventArgs args)
        {
            var collection = new CollectionsViewModel();
            var names = new List<string>();
            var ids = new List<uint>();
            // Visibility is sent as 1 or 0 in a uint list that lines up index by index with the
            // names and ids.
            var visible = new List<uint>();

            foreach (var item in collection.Items)
            {
                names.Add(item.Text);
                ids.Add(item.Collection.RuntimeSerialNumber);
                visible.Add(item.Collection.State().IsVisible ? (uint)1 : (uint)0);
            }

            args.Set("names", names);
            args.Set("ids", ids);
            args.Set("visible", visible);
        }

        /// <summary>
        /// RhinoUiContainersMenuOnCommand
        /// </summary>
        internal static void ContainersMenuOnCommand(NamedParametersEventArgs args)
        {
            if (args.TryGetUnsignedInt("runtimeId", out var runtimeId))
            {
                var collection = FromRuntimeId(runtimeId);
                if (collection != null)
                {
                    var docRuntimeSerialNumber = args.DocumentRuntimeSerialNumber();
                    // A document serial number below 1, meaning 0, falls back to the active
                    // document, or stays 0 when there is none.
                    if (docRuntimeSerialNumber < 1)
                    {
                        docRuntimeSerialNumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
                    }

                    // The command toggles the container's dock bar: it shows a hidden one or hides
                    // a visible one, then recalculates the layout.
                    var visible = TabPanelDockBars.IsVisible(docRuntimeSerialNumber, collection.DockBarId);
                    TabPanelDockBars.Show(docRuntimeSerialNumber, collection.DockBarId, !visible);
                    TabPanelDockBars.RecalculateRhinoLayout(docRuntimeSerialNumber);
                }
            }
        }

        #endregion

        /// <summary>
        /// RhinoUiOpenDockBarTab
        /// </summary>
        internal static void OpenDockBarTab(NamedParametersEventArgs args)
        {
            // Handled is set both before and after the work, so the call counts as handled even
            // when the body throws.
            args.Handled(true);

            try
            {
                if (args.FactoryId(out var factoryId, out var panelDefinition, out var tabPanelDefinition))
                {
                    // The caption comes from the panel definition, then from the tab panel
                    // definition, then from the localized "Unnamed" string.
                    var panelTitle = panelDefinition?.LocalCaption ?? tabPanelDefinition?.LocalCaption ?? Localization.LocalizeString("Unnamed", TabPanelUtilities.Assembly, 2079);
                    var docRuntimeSerialNumber = args.Document() ?? RhinoDoc.ActiveDoc;
                    var docRuntimeId = docRuntimeSerialNumber?.RuntimeSerialNumber ?? 0u;

                    args.TryGetBool("forceSingleTab", out var forceSingleTab);
                    args.TryGetBool("makeSelectedTab", out var makeSelectedTab);

                    var dockBarId = args.DockBarId();
                    // A requested dock bar counts only when the caller marked it as given and the
                    // id is not empty.
                    var hasDockBar = args.HasDockBarId() && dockBarId != Guid.Empty;

                    var curCollection = FromFactoryId(factoryId);
                    var item = curCollection?.ItemFromId(factoryId);

                    var dockBarCollection = hasDockBar ? FromDockBarId(dockBarId) : null;

                    // When neither the requested dock bar nor any collection holds the panel, the
                    // collection the panel was last in, if it is remembered, is used as the
                    // target.
                    if (dockBarCollection == null && curCollection == null)
                    {
                        dockBarCollection = TabPanelCollection.LastCollectionPanelWasIn(factoryId);
                    }

                    // Branch 1 applies when a target collection is known. The panel is added to
                    // it, or its existing tab is moved there, and the collection is shown. With
                    // forceSingleTab, every other tab is moved out to a new collection, so the
                    // target shows only this panel.
                    if (dockBarCollection != null)
                    {
                        if (!dockBarCollection.ContainsItemId(factoryId))
                        {
                            if (item == null)
                            {
                                dockBarCollection.AddTabPanel(factoryId);
                            }
                            else
                            {
                                dockBarCollection.MoveTabHere(item);
                            }
                        }
                        if (forceSingleTab)
                        {
                            dockBarCollection.State(docRuntimeId).SelectedItemId = factoryId;
                            ExtractToNewCollection(factoryId, dockBarCollection);
                        }
                        else if (makeSelectedTab)
                        {
                            dockBarCollection.State(docRuntimeId).SelectedItemId = factoryId;
                        }
                        dockBarCollection.Show(docRuntimeId, true);
                        args.SetDockBarId(dockBarCollection.DockBarId);
                    }
                    else if (hasDockBar)
                    {
                        if (curCollection == null)
                        {
                            var collection = TabPanelCollection.Create(docRuntimeId, panelTitle, dockBarId, factoryId);
                            if (collection != null)
                            {
                                args.SetDockBarId(collection.DockBarId);
                            }
                        }
                        else
                        {
                            var collection = ExtractCollectionItem(item, dockBarId);
                            if (collection != null)
                            {
                                args.SetDockBarId(collection.DockBarId);
                            }
                        }
                    }
                    else if (curCollection != null)
                    {
                        if (forceSingleTab && curCollection.Items.Count > 1)
                        {
                            var collection = ExtractCollectionItem(item, Guid.NewGuid());
                            if (collection != null)
                            {
                                args.SetDockBarId(collection.DockBarId);
                            }
                        }
                        else
                        {
                            if (makeSelectedTab)
                            {
                                curCollection.State(docRuntimeId).SelectedItemId = factoryId;
                            }
                            // This call passes the document object, while the other Show calls
                            // pass its runtime id.
                            curCollection.Show(docRuntimeSerialNumber, true);
                            args.SetDockBarId(curCollection.DockBarId);
                        }
                    }
                    else
                    {
                        // Branch 4 applies when no collection holds the panel and no dock bar was
                        // requested. A new collection with a fresh dock bar id is created for it.
                        var collection = TabPanelCollection.Create(docRuntimeId, panelTitle, Guid.NewGuid(), factoryId);
                        if (collection != null)
                        {
                            args.SetDockBarId(collection.DockBarId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }

            args.Handled(true);
        }

        internal static void DockBarTabUpdateIcon(NamedParametersEventArgs args)
        {
            try
            {
                if (args.FactoryId(out var factoryId, out var panelDefinition, out var tabPanelDefinition))
                {
                    // The definition is refreshed first, then the cached image is cleared in every
                    // collection that holds the panel, so each tab control redraws with the new
                    // icon.
                    tabPanelDefinition?.RefreshFromFactory();

                    foreach (var item in Collections)
                    {
                        var tabPanelItem = item.Value.ItemFromId(factoryId);
                        if (tabPanelItem != null)
                        {
                            tabPanelItem.ClearCachedImage();
                            item.Value.OnUpdateTabControl();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
            args.Handled(true);
        }

        internal static void DockBarContainsEnabledTabs(NamedParametersEventArgs args)
        {
            try
            {
                var contained = false;
                var dockBarId = args.DockBarId();

                if (!dockBarId.IsEmpty())
                {
                    foreach (var item in Collections)
                    {
                        // The result is true when any collection with this dock bar id has at
                        // least one tab. An empty id always gives false.
                        if (item.Value.DockBarId == dockBarId && item.Value.Items.Count > 0)
                        {
                            contained = true;
                            break;
                        }
                    }
                }

                args.Set("result", contained);
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
            args.Handled(true);
        }

        internal static void DockBarIsTabVisible(NamedParametersEventArgs args)
        {
            try
            {
                if (args.FactoryId(out var factoryId, out var panelDefinition, out var tabPanelDefinition))
                {
                    args.TryGetBool("isSelectedTab", out var isSelectedTab);
                    var docRuntimeSerialNumber = args.DocumentRuntimeSerialNumber();

                    var visible = DockBarPanelIsVisible(docRuntimeSerialNumber, factoryId, isSelectedTab);

                    args.Set("isVisible", visible);
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }

            args.Handled(true);
        }


        internal static bool DockBarPanelIsVisible(uint docRuntimeSerialNumber, Guid panelId, bool isSelectedTab)
        {
            if (panelId.IsEmpty()) { return false; }

            // An unknown document serial number falls back to the active document.
            var docRuntimeSerialNumberWithFallback = RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber) ?? RhinoDoc.ActiveDoc;

            var visible = false;

            // The panel counts as visible if any collection that holds it is visible in the
            // document. With isSelectedTab, that collection must also have the panel as its
            // selected tab. The loop stops at the first collection that satisfies this.
            foreach (var item in Collections)
            {
                if (item.Value.ContainsItemId(panelId))
                {
                    var state = item.Value.State(docRuntimeSerialNumberWithFallback);
                    visible = state.IsVisible;
                    if (visible && isSelectedTab && state.SelectedItemId != panelId)
                    {
                        visible = false;
                    }
                    if (visible)
                    {
                        break;
                    }
                }
            }

            return visible;
        }

        internal static void DockBarsFromId(NamedParametersEventArgs args)
        {
            try
            {
                if (args.FactoryId(out var factoryId, out var panelDefinition, out var tabPanelDefinition))
                {
                    var dockBarIds = new List<Guid>();
                    foreach (var item in Collections)
                    {
                        if (item.Value.ContainsItemId(factoryId))
                        {
                            dockBarIds.Add(item.Value.DockBarId);
                        }
                    }
                    args.Set("ids", dockBarIds);
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
            args.Handled(true);
        }
        
        internal static void CloseDockbarTab(NamedParametersEventArgs args)
        {
            try
            {
                if (args.FactoryId(out var factoryId, out var panelDefinition, out var tabPanelDefinition))
                {
                    var setDockBarIdToReturn = true;
                    var needRecalc = false;
                    var doc = args.Document() ?? RhinoDoc.ActiveDoc;

                    // Every collection holding the panel is handled. A collection with more than
                    // one tab loses only that tab, while a single-tab collection is hidden rather
                    // than emptied.
                    foreach (var item in Collections)
                    {
                        if (item.Value.ContainsItemId(factoryId))
                        {
                            if (item.Value.Count > 1)
                            {
                                item.Value.RemoveTabPanel(factoryId, true);
                            }
                            else
                            {
                                // The layout needs recalculating only if a hidden collection was
                                // visible and docked. Closing a floating window does not change
                                // the docked layout.
                                if (item.Value.State(doc).IsVisible && item.Value.State(doc).IsDocked)
                                {
                                    needRecalc = true;
                                }

                                item.Value.Show(doc, false);
                            }

                            // Only the first matching collection's dock bar id is returned to the
                            // caller.
                            if (setDockBarIdToReturn)
                            {
                                args.SetDockBarId(item.Value.DockBarId);
                            }

                            setDockBarIdToReturn = false;
                        }
                    }

                    if (needRecalc)
                    {
                        // The layout is recalculated once, after the loop, however many
                        // collections were hidden.
                        TabPanelDockBars.RecalculateRhinoLayout(doc?.RuntimeSerialNumber ?? 0);
                    }
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
            }
            args.Handled(true);
        }

        #endregion

        #region Rui

        public static void Iterate(Action<uint, TabPanelCollection> func)
        {
            foreach (var item in Collections)
            {
                func.Invoke(item.Key, item.Value);
            }
        }

        /// <summary>
        /// The callback returns false to stop the walk early. Collections after that point are not
        /// visited.
        /// </summary>
        public static void Iterate(Func<uint, TabPanelCollection, bool> func)
        {
            foreach (var item in Collections)
            {
                if (!func.Invoke(item.Key, item.Value))
                {
                    return;
                }
            }
        }

        #endregion

        #region Import / Export

        public static bool Import(RhinoDoc doc, string fileName)
        {
            try
            {
                // A null document means the active document. With no active document, or a blank
                // or missing file name, nothing is imported.
                doc = doc ?? RhinoDoc.ActiveDoc;
                if (doc == null)
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
                {
                    return false;
                }

                // The file is opened read-only with shared read access, and the stream is closed
                // once the nested Import returns.
                using (var fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
                {
                    return Import(doc, true, fs);
                }
            }
            catch (Exception ex)
            {
                DumpException(ex);
                return false;
            }
        }

        // The 'createContainers' flag is for a task like AddInTools for Visual Studio which is only
        // importing RUI-files to register the base definition (containers and toolbars, re-use
        // the content and settings in the user's workspace). This task needs to essentially not do anything.
        // But, for any other use of Import (like when it is called from RhUpdateApp), simply saving
        // the ToolBarFile is not enough, because that doesn't re-load the settings or recreate the Eto
        // toolbars and containers. 
        // So, this method is taking on more responsibilities. For now, we are going to create
        // the containers here.
        internal static bool Import(RhinoDoc doc, bool createContainers, Stream stream)
        {
            try
            {
                doc = doc ?? RhinoDoc.ActiveDoc;
                if (doc == null)
                {
                    return false;
                }

                // A layout that fails to parse, or that defines no dock bars, is rejected before
                // any file is written or loaded.
                var file = WindowLayoutFile.FromStream(stream, false);

                if (file == null)
                {
                    return false;
                }
                if (file.DockBars.Count < 1)
                {
                    return false;
                }
                // File has dependencies which are RUI files. Make sure RUI files exist, and that
                // the commands they define are present.
                if (file.SourceFilesRead != null && file.SourceFilesRead.Count > 0)
                {
                    foreach (var ruiFile in file.SourceFilesRead)
                    {
                        // Embedded RUI files that are not already open are written to disk,
                        // opened, and loaded. A RUI file is only opened and loaded when writing it
                        // succeeded.
                        if (Rhino.UI.Internal.RuiIo.RuiFile.GetOpenFile(ruiFile.Id) == null)
                        {
                            var fileName = GetFileNameToWrite(ruiFile);
                            var serializer = new RuiSerializer(ruiFile);
                            if (serializer.Write(fileName) == RuiSerializer.WriteResult.Success)
                            {
                                Rhino.UI.Internal.RuiIo.RuiFile.FromFileName(Guid.Empty, Guid.Empty, fileName);
                                ForceLoadWithNewSystem(fileName);
                            }
                        }
                    }
                }

                if (file.FileControllersRead != null)
                {
                    foreach (var dependency in file.FileControllersRead)
                    {
                        if (dependency == null)
                        {
                            continue;
                        }

                        // The in-use check is taken once, before any loading. A controller that
                        // was not in use is written as an XML diff file and loaded, while one
                        // already in use has the imported content merged into it. The merge branch
                        // still sees the earlier result, so a newly loaded controller is not
                        // merged.
                        var exists = ToolBarFileController.IsFileIdInUse(dependency.FileId);

                        if (!string.IsNullOrWhiteSpace(dependency.FileName) && !exists)
                        {
                            dependency.WriteXmlDiffFile();
                            ToolBarFileController.FromFileId(dependency.FileId);
                        }

                        if (exists)
                        {
                            ToolBarFileController.FromFileId(dependency.FileId)?.Merge(dependency);
                        }

                        // This runs for every controller that is not null, including one whose
                        // file name is blank.
                        ForceLoadWithNewSystem(dependency.FileName);
                    }
                }

                if (createContainers)
                {
                    foreach (var item in file.DockBars)
                    {
                        // Dock bars new to this session are created floating at the current mouse
                        // position. For existing dock bars, only the tabs missing from their
                        // collection are added.
                        var dockBar = TabPanelDockBars.FromDockBarId(item.Item1);
                        if (dockBar == null)
                        {
                            // Dock Bar does not exist, create here.
                            item.Item2.Placement.DockLocation = ControlBarDockLocation.Floating;
                            item.Item2.Placement.FloatPoint = Mouse.Position.ToEtoPoint();
                            item.Item2.CreateCollection(doc, true);
                        }
                        else if (dockBar.Collection != null)
                        {
                            // Dock Bar does exist, make sure we have loaded missing tabs.
                            item.Item2.AddMissing(dockBar.Collection, true);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                DumpException(ex);
                return false;
            }
        }

        private static void ForceLoadWithNewSystem(string fileName)
        {
            // Does nothing unless the new toolbar system is enabled.
            if (!ToolbarSettings.UseNewToolbars)
            {
                return;
            }

            if (AssembledSerialization.TryDeserialize(fileName, out Rhino.UI.Internal.TabPanels.IO.RuiFile err).IsSuccess)
            {
                // Removing the cached entry before adding it replaces any earlier copy, so the
                // cache ends up with the file just read from disk.
                RuiCache.GlobalInstance.TryRemoveRuiFile(err, true);
                RuiCache.GlobalInstance.TryAddRuiFile(err);
            }
        }

        #endregion Import / Export
    }
}
