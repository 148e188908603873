/*
 * Fills the overview list with one entry per cached RUI file. The list is rebuilt when it becomes
 * visible, when Current changes while it is visible, or when a "RuiFile" event arrives on the
 * global event queue while it is visible. Each rebuild clears Items and wraps every cached file
 * except the default Mac one in a RuiDataContext. When nothing is left, a single NonExistantNode
 * placeholder is shown instead. Sort puts the default RUI first, and IncludeInSearch filters
 * entries by name, path or id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    internal sealed class OverviewViewModel
        : ExplorerViewModel<IToolbarNode>
    {
        public OverviewViewModel(RuiExplorerViewModel parent)
            : base(parent)
        {
            PropertyChanged += new PropertyChangedEventHandler(CurrentChanged);
            // The handler is static and takes the model as its argument, so it reaches this
            // instance only through the value the queue hands back.
            EventQueue.GlobalInstance.Listen<OverviewViewModel>("RuiFile", this, RuiFilesChanged);
        }

        private void CurrentChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Current trigger a rebuild; every other property notification is
            // ignored.
            if (e.PropertyName != nameof(Current))
                return;

            if (!Visible)
                return;

            UpdateRuiFileList(this);
        }

        protected override void OnBecameVisible()
        {
            base.OnBecameVisible();
            UpdateRuiFileList(this);
        }

        private static void RuiFilesChanged(OverviewViewModel model)
        {
            if (!model.Visible)
                return;

            UpdateRuiFileList(model);
        }

        private static void UpdateRuiFileList(OverviewViewModel model)
        {
            model.Items.Clear();

            var datum = new List<RuiDataContext>(RuiCache.GlobalInstance.Files.Count);

            foreach (var ruiFile in RuiCache.GlobalInstance.Files)
            {
                // The file at the default Mac path is never listed, and the path comparison
                // ignores case.
                if (ruiFile.FilePath.Equals(RuiFile.DefaultMacRuiPath, StringComparison.OrdinalIgnoreCase))
                    continue;

                datum.Add(new RuiDataContext(ruiFile));
            }

            // When the cache is empty or every file was skipped, a placeholder keeps the list from
            // being blank.
            if (datum.Count == 0)
            {
                model.Items.Add(new NonExistantNode());
                return;
            }

            model.Items.AddRange(datum);
        }

        /// <summary>
        /// Entries that are not RuiDataContext, such as the placeholder, sort after every file and
        /// tie with each other. Among files, the default RUI id comes first and the rest follow by
        /// name, ignoring case. Example: a default "Zeta" compared with a custom "Alpha" gives -1,
        /// so Zeta leads.
        /// </summary>
        protected override int Sort(object x, object y)
        {
            var ctx1 = x as RuiDataContext;
            if (ctx1 is null)
                return y is RuiDataContext ? 1 : 0;

            var ctx2 = y as RuiDataContext;
            if (ctx2 is null)
                return -1;

            var x1Default = ctx1.File.Id == RuiFile.DefaultRuiId;
            var x2Default = ctx2.File.Id == RuiFile.DefaultRuiId;

            if (x1Default != x2Default)
            {
                if (x1Default)
                    return -1;

                return 1;
            }

            return string.Compare(ctx1.Name, ctx2.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool IncludeInSearch(object data)
        {
            if (!(data is RuiDataContext ctx))
                return false;

            // Non-file entries were already rejected above, so a null or empty search matches
            // every file entry but never the placeholder.
            var search = SearchString?.ToLowerInvariant();

            if (string.IsNullOrEmpty(search))
                return true;

            var name = ctx.Name?.ToLowerInvariant() ?? string.Empty;
            var path = ctx.File.FilePath.ToLowerInvariant();
            // The id is matched against its default ToString text, so any partial run of its hex
            // digits and hyphens matches.
            var guid = ctx.File.Id.ToString().ToLowerInvariant();

            if (name.Contains(search))
                return true;

            if (path.Contains(search))
                return true;

            if (guid.Contains(search))
                return true;

            return false;
        }
    }
}
