/*
 * Keeps groups of legacy toolbar, dock and menu objects in separate registries, each a dictionary
 * keyed by Guid or by dock location. Every TryAdd keeps the first entry for a key and returns
 * false for a later duplicate, except that the icon registry merges a second bitmap with the same
 * Guid into the first. TryGet reports success only when the key exists and the stored value is not
 * null. Enumeration yields the stored values, or key-value pairs for the panel registry. The
 * registries share no state with one another.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class LegacyDockBarRegister : IEnumerable<LegacyDockBar>
    {
        Dictionary<Guid, LegacyDockBar> Items { get; } = new Dictionary<Guid, LegacyDockBar>();

        /// <summary>
        /// A null bar returns false before bar.Id is read. A duplicate Id also returns false and
        /// keeps the bar already registered.
        /// </summary>
        public bool TryAdd(LegacyDockBar bar)
        {
            if(bar is null)
            {
                return false;
            }
            if (Items.ContainsKey(bar.Id))
            {
                return false;
            }

            Items.Add(bar.Id, bar);

            return true;
        }

        /// <summary>
        /// TryAdd never stores null, so a true result here always comes with a non-null bar.
        /// </summary>
        public bool TryGet(Guid id, out LegacyDockBar bar)
        {
            return Items.TryGetValue(id, out bar) && bar != null;
        }

        /// <summary>
        /// Order follows the Dictionary's enumeration, which does not promise insertion order.
        /// </summary>
        public IEnumerator<LegacyDockBar> GetEnumerator()
        {
            return Items.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyDockSitesRegister : IEnumerable<LegacyDockSite>
    {
        /// <summary>
        /// Keyed by location, so there is at most one site per LegacyDockLocation value; a second
        /// site for the same location is refused.
        /// </summary>
        Dictionary<LegacyDockLocation, LegacyDockSite> Sites { get; } = new Dictionary<LegacyDockLocation, LegacyDockSite>();

        public bool TryAdd(LegacyDockSite dockSite)
        {
            if (dockSite is null)
            {
                return false;
            }
            if (Sites.ContainsKey(dockSite.Location))
            {
                return false;
            }

            Sites.Add(dockSite.Location, dockSite);

            return true;
        }

        public bool TryGet(LegacyDockLocation location, out LegacyDockSite site)
        {
            return Sites.TryGetValue(location, out site) && site != null;
        }

        public IEnumerator<LegacyDockSite> GetEnumerator()
        {
            return Sites.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Bitmaps and SVG icons live in separate dictionaries, so the same Guid may be registered once
    /// as each.
    /// </summary>
    class LegacyIconRegister : IEnumerable<ILegacyToolbarIcon>
    {
        Dictionary<Guid, LegacyToolbarBitmap> Bitmaps { get; } = new Dictionary<Guid, LegacyToolbarBitmap>();
        Dictionary<Guid, LegacyToolbarSvgIcon> Svgs { get; } = new Dictionary<Guid, LegacyToolbarSvgIcon>();

        /// <summary>
        /// A null icon matches neither type pattern and falls through to false.
        /// </summary>
        public bool TryAdd(ILegacyToolbarIcon icon)
        {
            if (icon is LegacyToolbarBitmap bitmap)
            {
                // A bitmap whose Guid is already registered is not stored. Instead, each size it
                // enumerates is passed to the registered bitmap's AddIcon, and the call still
                // returns true. Later lookups therefore return the first bitmap object.
                if (TryGet(icon.Id, out LegacyToolbarBitmap current))
                {
                    foreach (var size in bitmap)
                    {
                        current.AddIcon(size);
                    }

                    return true;
                }

                Bitmaps.Add(bitmap.Id, bitmap);
                return true;
            }
            else if (icon is LegacyToolbarSvgIcon svgIcon)
            {
                // SVG icons are not merged: a second one with the same Guid is refused.
                if (Svgs.ContainsKey(svgIcon.Id))
                {
                    return false;
                }

                Svgs.Add(svgIcon.Id, svgIcon);
                return true;
            }

            // Any other ILegacyToolbarIcon implementation is not registered.
            return false;
        }

        /// <summary>
        /// The overloads differ by out type, which chooses the dictionary to search. An id
        /// registered only as an SVG returns false here.
        /// </summary>
        public bool TryGet(Guid id, out LegacyToolbarBitmap icon)
        {
            icon = null;
            if (Bitmaps.TryGetValue(id, out var bitmap))
            {
                icon = bitmap;
                return icon != null;
            }

            return false;
        }

        public bool TryGet(Guid id, out LegacyToolbarSvgIcon icon)
        {
            icon = null;
            if (Svgs.TryGetValue(id, out var svgIcon))
            {
                icon = svgIcon;
                return icon != null;
            }
            return false;
        }

        public IEnumerator<ILegacyToolbarIcon> GetEnumerator()
        {
            // SVG icons come first, then bitmaps. Union also drops any bitmap that the default
            // equality comparer finds equal to an item already yielded.
            return Svgs.Values.OfType<ILegacyToolbarIcon>().Union(Bitmaps.Values).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Unlike the other registers, the key is passed in separately rather than read from the item,
    /// and the value is a reference wrapper that may not hold a value.
    /// </summary>
    class LegacyLastCollectionPanelWasInRegister : IEnumerable<KeyValuePair<Guid, LegacyRefResource<LegacyDockBar>>>
    {
        Dictionary<Guid, LegacyRefResource<LegacyDockBar>> DockBars { get; } = new Dictionary<Guid, LegacyRefResource<LegacyDockBar>>();

        public bool TryAdd(Guid id, LegacyRefResource<LegacyDockBar> item)
        {
            if(item is null)
            {
                return false;
            }
            if (DockBars.ContainsKey(id))
            {
                return false;
            }

            DockBars.Add(id, item);

            return true;
        }

        public bool TryGet(Guid id, out LegacyDockBar bar)
        {
            bar = null;
            if (!DockBars.TryGetValue(id, out var item))
            {
                return false;
            }

            // A wrapper without a value counts as not found, so callers get false and a null bar.
            if (item is null || !item.HasValue)
            {
                return false;
            }

            bar = item.Value;
            return bar != null;
        }

        public IEnumerator<KeyValuePair<Guid, LegacyRefResource<LegacyDockBar>>> GetEnumerator()
        {
            return DockBars.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyMacroRegister : IEnumerable<LegacyToolbarMacro>
    {
        Dictionary<Guid, LegacyToolbarMacro> Macros { get; } = new Dictionary<Guid, LegacyToolbarMacro>();

        public bool TryAdd(LegacyToolbarMacro macro)
        {
            if (macro is null)
            {
                return false;
            }
            if (Macros.ContainsKey(macro.Id))
            {
                return false;
            }

            Macros.Add(macro.Id, macro);

            return true;
        }

        public bool TryGet(Guid id, out LegacyToolbarMacro macro)
        {
            return Macros.TryGetValue(id, out macro) && macro != null;
        }

        public bool TryDelete(Guid id)
        {
            // Returns false when the id was not registered; Dictionary.Remove does not throw for a
            // missing key.
            return Macros.Remove(id);
        }

        public bool Contains(Guid id)
        {
            return Macros.ContainsKey(id);
        }

        public IEnumerator<LegacyToolbarMacro> GetEnumerator()
        {
            return Macros.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyMenuRegister : IEnumerable<LegacyMenu>
    {
        Dictionary<Guid, LegacyMenu> Menus { get; } = new Dictionary<Guid, LegacyMenu>();

        /// <summary>
        /// Always Guid.Empty; no instance state feeds it.
        /// </summary>
        public Guid Id => Guid.Empty;

        /// <summary>
        /// There is no null check here: menu must not be null, since menu.Id is read first.
        /// </summary>
        public bool TryAdd(LegacyMenu menu)
        {
            if (Menus.ContainsKey(menu.Id))
            {
                return false;
            }

            Menus.Add(menu.Id, menu);

            return true;
        }

        public bool TryGet(Guid id, out LegacyMenu menu)
        {
            return Menus.TryGetValue(id, out menu) && menu != null;
        }

        public IEnumerator<LegacyMenu> GetEnumerator()
        {
            return Menus.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyScriptRegister : IEnumerable<LegacyToolbarScript>
    {
        Dictionary<Guid, LegacyToolbarScript> Macros { get; } = new Dictionary<Guid, LegacyToolbarScript>();
        /// <summary>
        /// macro must not be null, because its Id is read before any check. A duplicate Id returns
        /// false and keeps the script already stored.
        /// </summary>
        public bool TryAdd(LegacyToolbarScript macro)
        {
            if (Macros.ContainsKey(macro.Id))
            {
                return false;
            }

            Macros.Add(macro.Id, macro);

            return true;
        }

        public bool TryGet(Guid id, out LegacyToolbarScript macro)
        {
            return Macros.TryGetValue(id, out macro) && macro != null;
        }

        public IEnumerator<LegacyToolbarScript> GetEnumerator()
        {
            return Macros.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyToolbarGroupRegister : IEnumerable<LegacyToolbarGroup>
    {
        Dictionary<Guid, LegacyToolbarGroup> Groups { get; } = new Dictionary<Guid, LegacyToolbarGroup>();

        /// <summary>
        /// group must not be null, since group.Id is read first; a duplicate Id returns false.
        /// </summary>
        public bool TryAdd(LegacyToolbarGroup group)
        {
            if (Groups.ContainsKey(group.Id))
            {
                return false;
            }

            Groups.Add(group.Id, group);

            return true;
        }

        /// <summary>
        /// Returns false when the id is absent. After a removal, Contains and TryGet both report
        /// the id as missing.
        /// </summary>
        public bool TryDelete(Guid id)
        {
            return Groups.Remove(id);
        }
        public bool TryGet(Guid id, out LegacyToolbarGroup group)
        {
            return Groups.TryGetValue(id, out group) && group != null;
        }

        public bool Contains(Guid id)
        {
            return Groups.ContainsKey(id);
        }

        public IEnumerator<LegacyToolbarGroup> GetEnumerator()
        {
            return Groups.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyToolbarRegister : IEnumerable<LegacyToolbar>
    {
        Dictionary<Guid, LegacyToolbar> Toolbars { get; } = new Dictionary<Guid, LegacyToolbar>();

        /// <summary>
        /// toolbar must not be null, because toolbar.Id is read first. A duplicate Id returns false
        /// and keeps the toolbar already registered.
        /// </summary>
        public bool TryAdd(LegacyToolbar toolbar)
        {
            if (Toolbars.ContainsKey(toolbar.Id))
            {
                return false;
            }

            Toolbars.Add(toolbar.Id, toolbar);

            return true;
        }

        public bool TryDelete(Guid id)
        {
            return Toolbars.Remove(id);
        }
        public bool TryGet(Guid id, out LegacyToolbar toolbar)
        {
            return Toolbars.TryGetValue(id, out toolbar) && toolbar != null;
        }

        public IEnumerator<LegacyToolbar> GetEnumerator()
        {
            return Toolbars.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    class LegacyWorkspaceRegister
    {
        public LegacyWorkspaceRegister()
        {
        }
    }
}
