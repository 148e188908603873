using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;
internal class LegacyExtendedMenuRegister : IEnumerable<LegacyMenu>
{
    /// <summary>
    /// Unique identifier for registering the extended menu
    /// </summary>
    public Guid Id => Guid.Empty;
    #region Read-Only

    private Dictionary<Guid, LegacyMenu> ExtendedMenus { get; } = new Dictionary<Guid, LegacyMenu>();

    #endregion

    #region Add-Methods

    /// <summary>
    /// Adds an extended menu to the registry
    /// </summary>
    public bool TryAdd(LegacyMenu extendedMenu)
    {
        // Checking first keeps the existing menu, since Dictionary.Add throws on a duplicate key.
        if (ExtendedMenus.ContainsKey(extendedMenu.Id))
            return false;
        ExtendedMenus.Add(extendedMenu.Id, extendedMenu);
        return true;
    }

    public bool TryAdd(List<LegacyMenu> extendedMenus)
    {
        bool success = true;
        foreach (LegacyMenu menu in extendedMenus)
        {
            // A null entry or an identifier already present is skipped, not thrown on, and the
            // rest of the list is still added; false then means at least one entry was left out.
            if (menu == null || ExtendedMenus.ContainsKey(menu.Id))
            {
                success = false;
                continue;
            }
            ExtendedMenus.Add(menu.Id, menu);
        }
        return success;
    }

    #endregion

    #region Retrieval-Methods

    /// <summary>
    /// Gets the menu associated with the specified unique identifier, if the given identifier exists in the registry
    /// </summary>
    public bool TryGet(Guid id, [NotNullWhen(true)] out LegacyMenu? menu) =>
        ExtendedMenus.TryGetValue(id, out menu) && menu != null;
    #endregion

    #region IEnumerable Interface

    /// <summary>
    /// Order follows the dictionary's own enumeration order, not necessarily insertion order.
    /// </summary>
    public IEnumerator<LegacyMenu> GetEnumerator() =>
        ExtendedMenus.Values!.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion
}
