/*
 * Represents either a single toolbar or a toolbar group as one list row, with a display name, an
 * icon built on demand at the requested size and a Checked state tied to tab panel visibility.
 * Visibility is read from two static lists shared by all entries: sorted ids of visible one-item
 * containers and sorted id arrays of visible multi-item containers. Every Entry constructor
 * discards these lists, and the next Checked read rebuilds them from the current collections. As a
 * result, entries created together share one snapshot. Setting Checked on a toolbar also adds or
 * removes its id in the shared single list.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Controls
{
    partial class ToolbarListControl
    {
        public class Entry
        {
            /// <summary>
            /// This list is kept sorted so that BinarySearch in IsEntryVisible works. A null value
            /// means it must be rebuilt.
            /// </summary>
            private static List<Guid> _visibleSingleContainers;
            /// <summary>
            /// Each array holds the sorted item ids of one visible collection that has more than
            /// one item.
            /// </summary>
            private static List<Guid[]> _visibleMultiTabContainers;
            /// <summary>
            /// Each constructor sets only one of _toolbarController and _toolbarGroup; IsToolbar
            /// and IsGroup report which one is set.
            /// </summary>
            private ToolBarController _toolbarController;
            private Icon _icon;
            private RhinoDoc _doc;
            private Tuple<RuiToolBarGroup, ToolBarFileController> _toolbarGroup;
            /// <summary>
            /// Holds the text typed into the name cell. The Name setter stores it here and renames
            /// nothing.
            /// </summary>
            private string _editName;

            public Entry(ToolBarController controller, RhinoDoc doc)
            {
                _toolbarController = controller;
                _doc = doc;
                // Clearing the cache here forces the next visibility check to take a fresh
                // snapshot.
                ClearStaticCache();
            }
            public Entry(RuiToolBarGroup group, ToolBarFileController groupParent, RhinoDoc doc)
            {
                _toolbarGroup = Tuple.Create(group, groupParent);
                _doc = doc;
                ClearStaticCache();
            }
            
            public bool IsGroup()
            {
                return _toolbarGroup != null;
            }

            public bool IsToolbar()
            {
                return _toolbarController != null;
            }
            
            public ToolBarController ToolbarController()
            {
                return _toolbarController;
            }

            public RuiToolBarGroup ToolbarGroup()
            {
                return _toolbarGroup?.Item1;
            }

            /// <summary>
            /// For a toolbar, this returns that one controller. For a group, it returns each
            /// referenced toolbar the file controller can resolve, in group order, and skips ids it
            /// cannot find.
            /// </summary>
            public List<ToolBarController> GetToolBarControllers()
            {
                var rc = new List<ToolBarController>();
                if (_toolbarController != null)
                    rc.Add(_toolbarController);
                if (_toolbarGroup != null)
                {
                    var (group, fileController) = _toolbarGroup;
                    group.Iterate((_, groupItem) =>
                    {
                        var tbc = fileController.ToolBars.GetItem(groupItem.ToolBarId);
                        if( null!=tbc)
                        {
                            rc.Add(tbc);
                        }
                    });
                }
                return rc;
            }

            /// <summary>
            /// Groups sort before toolbars. Two entries of the same kind are ordered by Name, using
            /// current-culture rules.
            /// </summary>
            public int CompareTo(Entry other)
            {
                if( IsGroup() || other.IsGroup())
                {
                    if (!other.IsGroup())
                        return -1;
                    if (!IsGroup())
                        return 1;
                }

                return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
            }

            public string Name
            {
                get
                {
                    if (_toolbarController != null)
                        return _toolbarController.TextString;
                    // For a group, the group text and its item count are formatted into a
                    // localized label.
                    if (_toolbarGroup?.Item1 != null)
                        return string.Format(Localization.LocalizeString("Group: {0} ({1} tabs)", 1860), _toolbarGroup.Item1.Text.Text, _toolbarGroup.Item1.Count);

                    return string.Empty;
                }
                set
                {
                    _editName = value;
                }
            }

            /// <returns>the name without any UI decoration (like group prefixes or count information)</returns>
            public string UndecoratedName
            {
                get
                {
                    if (_toolbarController != null)
                        return _toolbarController.TextString;
                    if (_toolbarGroup?.Item1 != null)
                        return _toolbarGroup.Item1.Text.Text;

                    return string.Empty;
                }
            }

            public string EditName => _editName;

            public void ClearEditName()
            {
                _editName = null;
            }

            RhinoDoc Document => _doc;
            /// <summary>
            /// The getter reads visibility through the shared cache and never returns null.
            /// </summary>
            public bool? Checked
            {
                get
                {
                    var group = _toolbarGroup?.Item1;
                    return IsEntryVisible(Document, _toolbarController, group);
                }
                // Because of GetValueOrDefault, assigning null to a checked entry hides it.
                set
                {
                    // return if the value has not changed
                    var oldValue = Checked;
                    if (oldValue == value)
                        return;           

                    if (_toolbarController != null)
                        ShowToolbar(_toolbarController, Document, value.GetValueOrDefault());
                    else if (_toolbarGroup != null)
                        ShowGroup(_toolbarGroup.Item1, Document, value.GetValueOrDefault());
                }
            }

            /// <summary>
            /// Keeps one icon per entry and disposes and recreates it when a different size is
            /// requested. Groups, and sizes below 1, get null, and any existing icon is disposed
            /// first.
            /// </summary>
            public Image GetLazyIcon(int size)
            {
                // create a new icon if we don't current have one or if the size of our current one does not match
                if (null != _icon)
                {
                    if (_icon.Width == size)
                        return _icon;
                    _icon.Dispose();
                    _icon = null;
                }

                if( null!=_toolbarGroup || size<1)
                {
                    return null;
                }
                if (null != _toolbarController)
                {
                    _icon = CreateIconHelper(_toolbarController, size);
                }

                return _icon;
            }
            
            /// <summary>
            /// Tries three sources in order: the controller's own image, then the first item's
            /// left-macro bitmap from the built-in image resources, then that bitmap from the
            /// toolbar file's resources. Returns null when all three fail or the toolbar has no
            /// items. Dark mode selects the variant.
            /// </summary>
            private static Icon CreateIconHelper(ToolBarController tbc, int size)
            {
                if (size < 1)
                    return null;
                var rc = tbc.CreateImage(new Size(size, size));
                if (rc == null)
                {
                    var item0 = tbc.ItemAt(0);
                    if (null != item0)
                    {
                        var macro = item0.LeftMacro.Macro;
                        if (null!=macro)
                        {
                            var runningInDarkMode = HostUtils.RunningInDarkMode;
                            // do a standard image first (icon stored in some dll like rhino.exe)
                            rc = ImageResources.CreateEtoIcon(macro.BitmapId, size, size, runningInDarkMode);

                            // Look in the resources file to see if we can find the icon here
                            if( null == rc)
                                rc = PreviewImage.CreateIcon(tbc.FileController, macro.BitmapId, size, runningInDarkMode);
                        }
                    }
                }
                return rc;
            }

            private static void ShowToolbar(ToolBarController tbc, RhinoDoc doc, bool visible)
            {
                if (tbc == null)
                    return;

                // Showing a toolbar adds its id and re-sorts the cache so later BinarySearch calls
                // stay valid. If the toolbar has no dock bar yet, it opens floating 300 units to
                // the right of the mouse.
                if (visible)
                {
                    _visibleSingleContainers?.Add(tbc.Id);
                    _visibleSingleContainers?.Sort();

                    TabPanelDockBar dockBar = TabPanelDockBars.FromToolBarId(tbc.FileId, tbc.Id);
                    if (dockBar == null)
                    {
                        var placement = new TabPanelDockBarPlacement
                        {
                            DockLocation = ControlBarDockLocation.Floating,
                            Visible = true,
                            DockStyle = ControlBarDockStyle.Any,
                            FloatPoint = Mouse.Position.ToEtoPoint() + new Point(300, 0),
                        };
                        ToolBarFileController.ShowToolBar(doc, tbc.FileId, tbc.Id, true, placement);
                        return;
                    }

                    TabPanelDockBars.Show(doc, dockBar.Id, true);
                    return;
                }

                // Hiding a toolbar hides any existing dock bar and removes its id from the cache.
                var runtimeDockBar = TabPanelDockBars.FromToolBarId(tbc.FileId, tbc.Id);
                if (runtimeDockBar != null)
                    TabPanelDockBars.Show(doc, runtimeDockBar.Id, false);
                _visibleSingleContainers?.Remove(tbc.Id);
            }


            /// <summary>
            /// Shows or hides the group's collection, and creates one only when showing. Hiding a
            /// group that has no collection does nothing, and groups without a file are ignored.
            /// </summary>
            private static void ShowGroup(RuiToolBarGroup group, RhinoDoc doc, bool visible)
            {
                if (group?.File == null)
                    return;

                var collection = TabPanelCollections.FromGroupId(group.File.Id, group.Id);

                if (collection == null && visible)
                    collection = TabPanelCollection.Create(doc, group);

                collection?.Show(doc, visible);
            }


            static void ClearStaticCache()
            {
                _visibleMultiTabContainers = null;
                _visibleSingleContainers = null;
            }

            /// <summary>
            /// Walks every collection and skips missing or hidden ones. A visible collection with
            /// one item adds its id to the single list, one with several items adds a sorted array,
            /// and one with no items adds nothing.
            /// </summary>
            static void BuildVisibleContainerList()
            {
                _visibleSingleContainers = new List<Guid>();
                _visibleMultiTabContainers = new List<Guid[]>();
                var collectionList = TabPanelCollections.GetListOfCollections();
                foreach (var groupInfo in collectionList)
                {
                    var (_,runtimeId) = groupInfo;
                    var collection = TabPanelCollections.FromRuntimeId(runtimeId);
                    if (collection == null || !collection.State().IsVisible)
                        continue;
                    var idList = new List<Guid>();
                    foreach (var item in collection.Items)
                        idList.Add(item.Id);
                    if (idList.Count == 1)
                        _visibleSingleContainers.Add(idList[0]);
                    if (idList.Count > 1)
                    {
                        idList.Sort();
                        _visibleMultiTabContainers.Add(idList.ToArray());
                    }
                }
                // BinarySearch in IsEntryVisible depends on this sort.
                _visibleSingleContainers.Sort();
            }


            /// <summary>
            /// A group that has a collection reports that collection's state directly. Otherwise
            /// the group counts as visible when its toolbar ids match a visible container. A single
            /// id is looked up in the single list. Several ids must equal a whole multi-item array
            /// after sorting, so ids {B, A} match [A, B] but not [A, B, C].
            /// </summary>
            static bool IsEntryVisible(RhinoDoc document, ToolBarController toolbarController, RuiToolBarGroup toolbarGroup)
            {
                bool rc = false;

                if (_visibleSingleContainers == null)
                    BuildVisibleContainerList();

                if (toolbarGroup?.File != null)
                {
                    var collection = TabPanelCollections.FromGroupId(toolbarGroup.File.Id, toolbarGroup.Id);
                    // if there is an actual collection, return its visible state
                    if (collection != null)
                        return collection.State(document).IsVisible;

                    // look at the toolbars this group references to see if the entry should be marked as visible
                    List<Guid> groupIds = new List<Guid>();
                    toolbarGroup.Iterate((_, group) => { groupIds.Add(group.ToolBarId); });

                    if (groupIds.Count == 1)
                    {
                        rc = 0 <= _visibleSingleContainers.BinarySearch(groupIds[0]);
                    }
                    else
                    {
                        // Sorting is put off until an array of the same length turns up; lengths
                        // that differ can never match.
                        bool sortedGroupIds = false;
                        foreach (var multiGroup in _visibleMultiTabContainers)
                        {
                            if (multiGroup.Length == groupIds.Count)
                            {
                                if (!sortedGroupIds)
                                {
                                    groupIds.Sort();
                                    sortedGroupIds = true;
                                }

                                bool matches = true;
                                for (int i = 0; i < multiGroup.Length; i++)
                                {
                                    if (multiGroup[i] != groupIds[i])
                                    {
                                        matches = false;
                                        break;
                                    }
                                }

                                if (matches)
                                {
                                    rc = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // A toolbar entry's result comes only from the single list and replaces any group
                // result computed above.
                if (null != toolbarController)
                    rc = 0 <= _visibleSingleContainers.BinarySearch(toolbarController.Id);

                return rc;
            }

        }
    }
}
