/*
 * Models a legacy toolbar: identity and source GUIDs, a bitmap reference, display style, localized
 * name, platforms, torn-off size, and an ordered list of items filled through Add and read by
 * enumeration. Deleted is a separate set of GUIDs that Add does not consult, so an item can sit in
 * both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rhino.Toolbars.IO.Legacy;

internal class LegacyToolbar : ILegacyToolbarElement, ILegacyLocalisedText, IEnumerable<LegacyToolbarItem>
{
    public Guid Id { get; set; } = Guid.Empty;

    public Guid SourceGuid { get; set; } = Guid.Empty;

    public LegacyRefResource<Eto.Drawing.Bitmap> Bitmap { get; set; } = LegacyRefResource<Eto.Drawing.Bitmap>.None;

    /// <summary>
    /// Gets whether the button/item has been marked as modified.
    /// </summary>
    public bool Modified { get; set; } = false;

    public Guid ImportedFromFileGuid { get; set; }

    public Guid ImportedFromItemGuid { get; set; }

    /// <summary>
    /// The display style of the item.
    /// </summary>
    public LegacyItemDisplayStyle ItemDisplayStyle { get; set; } = LegacyItemDisplayStyle.None;

    /// <summary>
    /// The localised text.
    /// </summary>
    public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

    public LegacyXmlFilePlatform Platforms { get; set; } = LegacyXmlFilePlatform.None;

    public Eto.Drawing.Size LastTornOffSize { get; set; }

    /// <summary>
    /// Kept in insertion order, and duplicates are allowed.
    /// </summary>
    private List<LegacyToolbarItem> Items { get; } = new();
    public HashSet<Guid> Deleted { get; } = new HashSet<Guid>();


    internal void Add(LegacyToolbarItem toolbarItem)
    {
        Items.Add(toolbarItem);
    }

    public override string ToString()
    {
        if (!Name.IsEmpty())
            return Name.ToString()!;

        // Without a name, this builds a label from whichever parts are set. With 3 items, a 32x32
        // torn-off size, no display style and an import GUID, it reads "Reference 3x  32x32 imp".
        // The double space comes from " 3x " ending with a space and " 32x32" starting with one.
        var val = "Reference";

        if (Items.Count > 0)
            val += $" {Items.Count}x ";

        if (!LastTornOffSize.IsEmpty)
            val += $" {LastTornOffSize.Width}x{LastTornOffSize.Height}";

        if (ItemDisplayStyle != LegacyItemDisplayStyle.None)
            val += $" {ItemDisplayStyle}";

        if (ImportedFromFileGuid != Guid.Empty || ImportedFromItemGuid != Guid.Empty)
            val += " imp";

        return val;
    }

    public IEnumerator<LegacyToolbarItem> GetEnumerator() => Items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
