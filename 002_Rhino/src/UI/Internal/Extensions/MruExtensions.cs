/*
 * Keeps a most-recently-used toolbar filled with copies of clicked items and refreshes those
 * copies from their originals. AddToMRU puts a copy at the front, trims the toolbar to the
 * configured maximum and records the original's file path, toolbar Id and item Id in the static
 * MruMapping set. UpdateMruItems walks the default RUI file's MRU toolbar, swaps each mapped entry
 * for a fresh copy of its original and maps entries not yet known. Both queue a repaint of the
 * Flex views showing the MRU toolbar on the UI thread.
 */
#nullable enable
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Flex;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Eto.Forms.Application;

namespace Rhino.UI.Internal.Extensions
{
    static class MruExtensions
    {
        /// <summary>
        /// Record struct equality compares all three fields, so the set holds each location once.
        /// </summary>
        private record struct MruItem(string FilePath, Guid ToolbarId, Guid ItemId);

        static HashSet<MruItem> MruMapping { get; } = new();

        public static bool AddToMRU(this ToolbarItem item)
        {
            if (item.Parent.Id == NewToolBar.MostRecentlyUsedId) return false;
            if (!NewToolBar.TryGetMRU(out var mru)) return false;
            // Both parents are needed for the mapping entry; without either, the MRU toolbar is
            // left unchanged.
            if (!item.TryGetParent(out NewToolBar parentTB)) return false;
            if (!item.TryGetParent(out RuiFile parentRui)) return false;

            // Dropping any existing entry first makes a repeat click move the item to the front.
            mru.TryRemove(item);

            if (!mru.TryInsertAt(item.ReturnCopy(true, true), 0)) return false;

            MruMapping.Add(new(parentRui.FilePath, parentTB.Id, item.Id));

            var max = ToolbarSettings.Instance.Buttons.MaxMruItems;

            // Removes the entry at index max until the count fits, e.g. max 5 with 7 items removes
            // twice; max 0 also removes the item just inserted.
            while (max < mru.Items.Count)
            {
                var last = mru.Items.ElementAt(max);

                mru.TryRemove(last);
            }

            var newMru = mru;

            Application.Instance.AsyncInvoke(() =>
            {
                foreach (var instance in UIInstance.Instances.Values)
                {
                    if (instance.TryGetFlexiWithData(newMru, out var flex)) flex.Invalidate(true, true);
                }
            });

            return true;
        }

        public static void UpdateMruItems()
        {
            Application.Instance.AsyncInvoke(() =>
            {
            if (!RuiCache.GlobalInstance.TryGetDefaultRuiFile(out var defaultRui)) return;

            if (!defaultRui.TryGet(NewToolBar.MostRecentlyUsedId, out NewToolBar mru)) return;

            int i = 0;

            // i advances only once the entry at i is settled: a replacement advances it inside the
            // insert call, and a newly added mapping leaves it in place so the same entry is
            // replaced on the next pass.
            while (i < mru.Items.Count)
            {
                if (!mru.TryGetItemAt(i, out var currentMruItem)) break;

                var replaced = false;

                foreach (var item in MruMapping)
                {
                    if (item.ItemId != currentMruItem.Id) continue;

                    var isRui = RuiCache.GlobalInstance.TryGetRuiFile(item.FilePath, out var rui);
                    if (!isRui) continue;

                    var isToolbar = rui.TryGet(item.ToolbarId, out NewToolBar toolbar);
                    if (!isToolbar) continue;

                    var hasItem = toolbar.TryGetChild(item.ItemId, out ToolbarItem originalItem);
                    if (!hasItem) continue;

                    mru.TryRemove(currentMruItem);
                    mru.TryInsertAt(originalItem.ReturnCopy(true, true), i++);
                    replaced = true;
                    break;
                }

                var mapped = false;

                foreach (var rui in RuiCache.GlobalInstance.Files)
                {
                    if (!rui.TryGetChild(currentMruItem.Id, out ToolbarItem foundItem)) continue;

                    // HashSet.Add returns false for a known location, so an already mapped entry
                    // does not hold i in place again.
                    mapped = MruMapping.Add(new(rui.FilePath, foundItem.Parent.Id, foundItem.Id));
                    break;
                }

                if (!replaced && !mapped) i++;
            }

                foreach (var instance in UIInstance.Instances.Values)
                {
                    if (instance.TryGetFlexiWithData(mru, out var flex)) flex.Invalidate(true, true);
                }
            });
        }
    }
}
