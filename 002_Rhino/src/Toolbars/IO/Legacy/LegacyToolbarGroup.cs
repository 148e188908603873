/*
 * A legacy toolbar group: ids for two dock bars and the active group, tab flags, a floating point,
 * dock bar info and its member items keyed by id.
 */
using System;
using System.Runtime.CompilerServices;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;

using System.Collections.Generic;
namespace Rhino.Toolbars.IO.Legacy
{
    internal class LegacyToolbarGroup : ILegacyToolbarElement
    {
        public Guid Id { get; set; }

        public bool Modified { get; set; }

        public Guid SourceGuid { get; set; }

        public Guid DockBar32 { get; set; }

        public Guid DockBar64 { get; set; }

        public Guid ActiveToolbarGroup { get; set; }

        public bool SingleFile { get; set; }

        public bool HideSingleTab { get; set; }

        public Eto.Drawing.PointF PointFloating { get; set; }

        /// <summary>
        /// A live view of the dictionary's values, so items added later appear here. Order follows
        /// the dictionary's enumeration.
        /// </summary>
        public IReadOnlyCollection<LegacyToolbarGroupItem> Children => Items.Values;

        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

        public LegacyDockBarInfo DockBarInfo { get; set; } = LegacyDockBarInfo.None;

        /// <summary>
        /// Private, so items can only be added through TryAdd.
        /// </summary>
        private Dictionary<Guid, LegacyToolbarGroupItem> Items { get; } = new();

        /// <summary>
        /// Returns false for a duplicate id and keeps the existing item. A null item throws at
        /// item.Id.
        /// </summary>
        public bool TryAdd(LegacyToolbarGroupItem item)
        {
            if (Items.ContainsKey(item.Id))
                return false;

            Items.Add(item.Id, item);
            return true;
        }
    }
}
