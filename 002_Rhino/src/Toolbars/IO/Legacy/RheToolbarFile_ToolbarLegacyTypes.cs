/*
 * Holds the in-memory lookup tables that a legacy toolbar file is read into: localized text, dock
 * bars, dock sites, menus, icons, macros, scripts, groups and toolbars. Most registers wrap a
 * private dictionary keyed by a Guid or a location. They refuse a second entry with the same key,
 * so the first one added wins, and they enumerate their stored values. TryGet methods report
 * success only when a value is found and is non-null. The icon register differs by merging bitmaps
 * that share an Id instead of refusing them.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Rhino.UI;
using Rhino.NodeInCode;
using static Rhino.Toolbars.IO.Legacy.XmlUtils;


namespace Rhino.Toolbars.IO.Legacy
{
    /// <summary>
    /// Maps each locale to one string for a localized label; lookups fall back to US English and
    /// then to an empty string.
    /// </summary>
    internal record LegacyLocaleText : IEnumerable<KeyValuePair<LegacyLocale, string>>
    {
        private Dictionary<LegacyLocale, string> Texts { get; set; }

        public static LegacyLocaleText Default => new LegacyLocaleText();

        public string GetText(LegacyLocale locale = LegacyLocale.English_US)
        {
            // Example: with only English_US set to "Open", asking for any other locale returns
            // "Open"; with no English_US entry and no match, the result is an empty string.
            if(Texts.TryGetValue(locale, out var t)) return t;
            if(Texts.TryGetValue(LegacyLocale.English_US, out var englishUS)) return englishUS;
            return string.Empty;
        }

        public bool TryAddLocale(LegacyLocale locale, string value)
        {
            // The first value stored for a locale is kept; a later value for the same locale is
            // refused with false.
            if(Texts.ContainsKey(locale)) return false;
            Texts.Add(locale, value);
            return true;
        }

        public override string ToString()
        {
            // Prefers US English, then whatever value the dictionary enumerates first, and returns
            // the literal "Empty" only when no text is stored, unlike GetText, which returns an
            // empty string.
            if(Texts.TryGetValue(LegacyLocale.English_US, out var t)) return t;
            if(Texts.Count > 0) return Texts.Values.FirstOrDefault() ?? string.Empty;
            return "Empty";
        }

        public IEnumerator<KeyValuePair<LegacyLocale, string>> GetEnumerator() => Texts.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Texts.GetEnumerator();

        public bool IsEmpty() => Texts.Count == 0;

        public LegacyLocaleText()
        {
            Texts = new Dictionary<LegacyLocale, string>();
        }
    }

    internal class LegacyDockBarRegister : IEnumerable<LegacyDockBar>
    {
        public bool TryAdd(LegacyDockBar bar)
        {
            if(bar == null) return false;
            // Bars are keyed by their own Id; a null bar or a repeated Id is refused.
            if(Items.ContainsKey(bar.Id)) return false;
            Items.Add(bar.Id, bar);
            return true;
        }

        public bool TryGet(Guid id, [NotNullWhen(true)]out LegacyDockBar? bar) =>
            Items.TryGetValue(id, out bar) && bar != null;

        Dictionary<Guid, LegacyDockBar> Items { get; } = new Dictionary<Guid, LegacyDockBar>();
        public IEnumerator<LegacyDockBar> GetEnumerator() => Items.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyDockSitesRegister : IEnumerable<LegacyDockSite>
    {
        public bool TryAdd(LegacyDockSite dockSite)
        {
            if(dockSite == null) return false;
            // Only one site per location is kept, so the dock site's Location acts as its key.
            if(Sites.ContainsKey(dockSite.Location)) return false;
            Sites.Add(dockSite.Location, dockSite);
            return true;
        }

        public bool TryGet(LegacyDockSiteLocation location, [NotNullWhen(true)] out LegacyDockSite? site) =>
            Sites.TryGetValue(location, out site) && site != null;

        Dictionary<LegacyDockSiteLocation, LegacyDockSite> Sites { get; } =
            new Dictionary<LegacyDockSiteLocation, LegacyDockSite>();
        public IEnumerator<LegacyDockSite> GetEnumerator() => Sites.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyExtendedMenuRegister : IEnumerable<LegacyMenu>
    {
        public bool TryAdd(LegacyMenu extendedMenu)
        {
            if(ExtendedMenus.ContainsKey(extendedMenu.Id)) return false;
            ExtendedMenus.Add(extendedMenu.Id, extendedMenu);
            return true;
        }

        /// <summary>
        /// Adds every non-null menu whose Id is new, yet returns false if any entry was skipped.
        /// Example: for three menus where the second repeats a stored Id, the first and third are
        /// added and the result is false. An empty list returns true.
        /// </summary>
        public bool TryAdd(List<LegacyMenu> extendedMenus)
        {
            bool didAdd = true;
            foreach(var extendedMenu in extendedMenus)
            {
                if(extendedMenu == null || ExtendedMenus.ContainsKey(extendedMenu.Id)) { didAdd = false; continue; }
                ExtendedMenus.Add(extendedMenu.Id, extendedMenu);
            }
            return didAdd;
        }

        Dictionary<Guid, LegacyMenu> ExtendedMenus { get; } = new Dictionary<Guid, LegacyMenu>();
        public IEnumerator<LegacyMenu> GetEnumerator() => ExtendedMenus.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal partial class LegacyIconRegister : IEnumerable<ILegacyToolbarIcon>
    {
        public bool TryAdd(ILegacyToolbarIcon icon)
        {
            // A bitmap whose Id is already stored is merged: each of its entries is passed to
            // AddIcon on the stored bitmap and true is returned, so a bitmap is never refused
            // here.
            if(icon is LegacyToolbarBitmap bmp)
            {
                if(TryGet(icon.Id, out LegacyToolbarBitmap? icn))
                {
                    foreach(var s in bmp) icn.AddIcon(s);
                    return true;
                }
                else
                {
                    Bitmaps.Add(bmp.Id, bmp);
                    return true;
                }
            }
            // SVG icons follow the usual rule: a repeated Id is refused.
            if(icon is LegacyToolbarSvgIcon svg)
            {
                if(Svgs.ContainsKey(svg.Id)) return false;
                Svgs.Add(svg.Id, svg);
                return true;
            }
            // Icon types other than bitmap and SVG are not stored.
            return false;
        }

        public bool TryGet(Guid id, [NotNullWhen(true)]out ILegacyToolbarIcon? icon) => TryGet<ILegacyToolbarIcon>(id, out icon);

        Dictionary<Guid, LegacyToolbarBitmap> Bitmaps { get; } = new Dictionary<Guid, LegacyToolbarBitmap>();

        Dictionary<Guid, LegacyToolbarSvgIcon> Svgs { get; } = new Dictionary<Guid, LegacyToolbarSvgIcon>();

        public IEnumerator<ILegacyToolbarIcon> GetEnumerator()
        {
            var svgs = Svgs.Values.OfType<ILegacyToolbarIcon>();
            var bitmaps = Bitmaps.Values.OfType<ILegacyToolbarIcon>();
            // SVG icons come first, then bitmaps; Union also drops any item equal to one already
            // yielded.
            return svgs.Union(bitmaps).GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Maps an id to a reference that may or may not hold a dock bar; the key is supplied by the
    /// caller, not taken from the bar.
    /// </summary>
    internal class LegacyLastCollectionPanelWasInRegister : IEnumerable<KeyValuePair<Guid, LegacyRefResource<LegacyDockBar>>>
    {
        public bool TryAdd(Guid id, LegacyRefResource<LegacyDockBar> item)
        {
            if(item == null) return false;
            if(DockBars.ContainsKey(id)) return false;
            DockBars.Add(id, item);
            return true;
        }

        public bool TryGet(Guid id, [NotNullWhen(true)] out LegacyDockBar? bar)
        {
            bar = null;
            // Fails when the id is unknown, the reference is null, or it holds no value, so an
            // unresolved reference looks the same as a missing one.
            if(!DockBars.TryGetValue(id, out var rs) || rs == null || !rs.HasValue) return false;
            bar = rs.Value;
            return bar != null;
        }

        Dictionary<Guid, LegacyRefResource<LegacyDockBar>> DockBars { get; } =
            new Dictionary<Guid, LegacyRefResource<LegacyDockBar>>();
        public IEnumerator<KeyValuePair<Guid, LegacyRefResource<LegacyDockBar>>> GetEnumerator() =>
            DockBars.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Represets a register of Macros.
    /// </summary>
    internal class LegacyMacroRegister : IEnumerable<LegacyToolbarMacro>
    {
        /// <summary>
        /// Null macros and repeated Ids are refused, keeping the first macro stored for each Id.
        /// </summary>
        public bool TryAdd(LegacyToolbarMacro macro)
        {
            if(macro == null) return false;
            if(Macros.ContainsKey(macro.Id)) return false;
            Macros.Add(macro.Id, macro);
            return true;
        }

        public bool TryGet(Guid id, [NotNullWhen(true)]out LegacyToolbarMacro? macro) =>
            Macros.TryGetValue(id, out macro) && macro != null;

        Dictionary<Guid, LegacyToolbarMacro> Macros { get; } = new Dictionary<Guid, LegacyToolbarMacro>();
        public IEnumerator<LegacyToolbarMacro> GetEnumerator() => Macros.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyMenuRegister : IEnumerable<LegacyMenu>
    {
        /// <summary>
        /// Menus have no TryGet here; they are reached only by enumeration.
        /// </summary>
        public bool TryAdd(LegacyMenu menu)
        {
            if(Menus.ContainsKey(menu.Id)) return false;
            Menus.Add(menu.Id, menu);
            return true;
        }

        Dictionary<Guid, LegacyMenu> Menus { get; } = new Dictionary<Guid, LegacyMenu>();
        public IEnumerator<LegacyMenu> GetEnumerator() => Menus.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyRhino
    {
        /// <summary>
        /// Values are stored as plain objects keyed by Guid, so readers must cast them to whatever
        /// type they expect.
        /// </summary>
        public Dictionary<Guid, object> PlugIns { get; } = new Dictionary<Guid, object>();
    }

    internal class LegacyScriptRegister : IEnumerable<LegacyToolbarScript>
    {
        public bool TryAdd(LegacyToolbarScript macro)
        {
            // Keyed by each script's Id; a repeated Id is refused and the first script stays.
            if(Macros.ContainsKey(macro.Id)) return false;
            Macros.Add(macro.Id, macro);
            return true;
        }

        public bool TryGet(Guid id, [NotNullWhen(true)]out LegacyToolbarScript? macro) =>
            Macros.TryGetValue(id, out macro) && macro != null;

        Dictionary<Guid, LegacyToolbarScript> Macros { get; } = new Dictionary<Guid, LegacyToolbarScript>();
        public IEnumerator<LegacyToolbarScript> GetEnumerator() => Macros.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyToolbarGroupRegister : IEnumerable<LegacyToolbarGroup>
    {
        public bool TryAdd(LegacyToolbarGroup group)
        {
            if(Groups.ContainsKey(group.Id)) return false;
            Groups.Add(group.Id, group);
            return true;
        }

        /// <summary>
        /// Fails for an unknown id or a stored null value.
        /// </summary>
        public bool TryGet(Guid id, out LegacyToolbarGroup group) =>
            Groups.TryGetValue(id, out group) && group != null;

        Dictionary<Guid, LegacyToolbarGroup> Groups { get; } = new Dictionary<Guid, LegacyToolbarGroup>();
        public IEnumerator<LegacyToolbarGroup> GetEnumerator() => Groups.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyToolbarRegister : IEnumerable<LegacyToolbar>
    {
        public bool TryAdd(LegacyToolbar toolbar)
        {
            // Toolbars are keyed by Id, and the first one added wins.
            if(Toolbars.ContainsKey(toolbar.Id)) return false;
            Toolbars.Add(toolbar.Id, toolbar);
            return true;
        }

        public bool TryGet(Guid id, out LegacyToolbar toolbar) =>
            Toolbars.TryGetValue(id, out toolbar) && toolbar != null;

        Dictionary<Guid, LegacyToolbar> Toolbars { get; } = new Dictionary<Guid, LegacyToolbar>();
        public IEnumerator<LegacyToolbar> GetEnumerator() => Toolbars.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class LegacyWorkspaceRegister{}
}
