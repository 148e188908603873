/*
 * Models a legacy menu tree. LegacyMenuElement carries the identity, localised name and import and
 * source Guids shared by every menu entry. LegacyMenu is a keyed container of elements and can
 * hold further LegacyMenu instances, which gives nesting. LegacyMenuItem adds the check and
 * enabled state, the item kind and the macro references of a single entry.
 */
using Rhino.UI.Internal.TabPanels.IO.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    internal abstract class LegacyMenuElement : ILegacyToolbarElement, IGuid, ILegacyLocalisedText
    {
        public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;
        public Guid Id { get; set; } = Guid.Empty;
        public bool Modified { get; set; }
        public Guid ImportedFromFileId { get; set; } = Guid.Empty;
        public Guid ImportedFromItemId { get; set; } = Guid.Empty;
        public Guid SourceFileGuid { get; set; }
        public Guid SourceGuid { get; set; } = Guid.Empty;
        public string ExtendRhinoMenu { get; set; } = string.Empty;
        public override string ToString()
        {
            // Shows the localised name, so a menu entry prints as its text.
            return Name.ToString();
        }
    }
    internal class LegacyMenu : LegacyMenuElement, IEnumerable<LegacyMenuElement>
    {
        private ListDictionary<LegacyMenuElement> Items { get; set; } = new(0);

        public LegacyXmlFilePlatform Platforms { get; set; }
        public bool TryAdd(LegacyMenuElement item)
        {
            // An item is refused when it is null or when its Id is already present among this
            // menu's direct children.
            if (item == null) return false;
            if (Items.ContainsKey(item.Id)) return false;
            // These two checks stop a menu from directly containing itself, whether by sharing its
            // Id or by being the same object.
            if (item.Id == Id) return false;
            if (item == this) return false;
            Items.Add(item);
            return true;
        }

        public bool TryDelete(Guid id)
        {
            // Removes only a direct child; nested menus are not searched for the Id.
            return Items.TryRemove(id);
        }

        public IEnumerator<LegacyMenuElement> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    internal class LegacyMenuItem : LegacyMenuElement
    {
        public bool Checked { get; set; }
        public bool Enabled { get; set; } = true;
        public bool DemandLoadUpatePlugIn { get; set; }
        /// <summary>
        /// Both macro references start as None, so an item with no macro still holds a non-null
        /// value.
        /// </summary>
        public LegacyRefResource<LegacyToolbarMacro> Macro { get; set; } = LegacyRefResource<LegacyToolbarMacro>.None;
        public LegacyRefResource<LegacyToolbarMacro> MacroLib { get; set; } = LegacyRefResource<LegacyToolbarMacro>.None;
        public LegacyToolbarMenuItemType ItemType { get; set; }
        public LegacyXmlFilePlatform Platforms { get; set; }
    }
}
