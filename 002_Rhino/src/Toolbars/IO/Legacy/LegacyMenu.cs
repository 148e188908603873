using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// Shared base of menus and menu items: a localized name, an Id and the source file.
/// </summary>
internal class LegacyMenuElement : ILegacyToolbarElement, ILegacyLocalisedText
{
    public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets whether the element has been marked as modified.
    /// </summary>
    public bool Modified { get; set; } = false;

    public Guid SourceGuid { get; set; } = Guid.Empty;

    /// <summary>
    /// Specifies where this menu element should be injected into Rhino's UI.
    /// </summary>
    public string ExtendRhinoMenu { get; set; } = string.Empty;
}

/// <summary>
/// A menu with its items kept in insertion order. Duplicates are allowed.
/// </summary>
internal class LegacyMenu : LegacyMenuElement
{
    private List<LegacyMenuItem> Items { get; set; } = new();

    public LegacyXmlFilePlatform Platforms { get; set; } = LegacyXmlFilePlatform.None;

    public LegacyMenu? Menu { get; set; }

    /// <summary>
    /// Only null is refused, so the same item can be added twice.
    /// </summary>
    public bool TryAdd(LegacyMenuItem? item)
    {
        if (item == null)
            return false;

        Items.Add(item);
        return true;
    }
}

/// <summary>
/// One menu entry. Its Macro and MacroLib stay None until they are resolved.
/// </summary>
internal class LegacyMenuItem : LegacyMenuElement
{
    public LegacyToolbarMenuItemType ItemType { get; set; } = LegacyToolbarMenuItemType.None;

    public LegacyRefResource<LegacyToolbarMacro> Macro { get; set; } = LegacyRefResource<LegacyToolbarMacro>.None;
    public LegacyRefResource<LegacyToolbarMacro> MacroLib { get; set; } = LegacyRefResource<LegacyToolbarMacro>.None;

    /// <summary>
    /// Which platform is this menu item valid for.
    /// </summary>
    public LegacyXmlFilePlatform Platforms { get; set; } = LegacyXmlFilePlatform.None;
}
