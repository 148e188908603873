/*
 * Fills an Eto drop-down with unit systems: a dictionary maps each unit system to a localized
 * name, and the drop-down turns each pair into a list item. Each candidate first passes through
 * OnAddValue, so handlers can drop entries, and GetText, when set, replaces the dictionary's name.
 * Calling SetUnitSystems again replaces the whole data store.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using System.Globalization;
using System.Collections;
using System.Reflection;

namespace Rhino.UI
{
    class UnitSystemDropDown : EnumDropDown<UnitSystem>
    {
        public UnitSystemDropDown(bool addCustomUnits = false, bool addNoUnits = false, string customUnitsName = null)
        {
            SetUnitSystems(addCustomUnits, addNoUnits, customUnitsName);
        }

        public void SetUnitSystems (bool addCustomUnits, bool addNoUnits, string customUnitsName = null)
        {
            // Assigning a new DataStore discards the previous items, so toggling custom or no
            // units means rebuilding the full list.
            DataStore = CreateUnitSystemDataStore(addCustomUnits, addNoUnits, customUnitsName);
        }

        IEnumerable<object> CreateUnitSystemDataStore(bool addCustomUnits = false, bool addNoUnits = false, string customUnitsName = null)
        {
            var source = new ListItemCollection();
            foreach (var loop in new UnitSystemNamesDict(addCustomUnits, addNoUnits, customUnitsName))
            {
                var e = new AddValueEventArgs<UnitSystem>(loop.Key, true);
                OnAddValue(e);
                if (!e.ShouldAdd)
                    continue;
                // The dictionary holds custom units only when addCustomUnits is true; this test
                // checks e.Value, the value as it stands after OnAddValue, against the same flag.
                if (e.Value == UnitSystem.CustomUnits && !addCustomUnits)
                    continue;

                var item = new ListItem {
                    Text = GetText != null ? this.GetText(loop.Key) : loop.Value,
                    Key = Convert.ToString(Convert.ToInt32(loop.Key, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
                };

                source.Add(item);
            }

            return source;
        }
    }

    class UnitSystemNamesDict : Dictionary<UnitSystem, string>
    {
        private static Assembly Assembly { get; } = typeof(UnitSystemNamesDict).Assembly;

        /// <summary>
        /// Names leaves out custom units and None, while NamesComplete includes both, with the
        /// default custom units label.
        /// </summary>
        public static UnitSystemNamesDict Names { get; } = new();

        public static UnitSystemNamesDict NamesComplete { get; } = new(true, true);

        public UnitSystemNamesDict(bool addCustomUnits = false, bool addNoUnits = false, string customUnitsName = null)
        {
            // Custom units are filtered out here and None and Unset skipped below, so custom units
            // and None appear only when their flags are set, added after the standard systems.
            foreach (var kvp in Enum.GetValues(typeof(UnitSystem)).Cast<UnitSystem>().Where(x=>x!= UnitSystem.CustomUnits).ToDictionary(us => us, us => Localization.UnitSystemName(us, true, false, false)))
            {
                switch (kvp.Key)
                {
                    case UnitSystem.None:
                    case UnitSystem.Unset:
                        continue;
                    default:
                        Add(kvp.Key, kvp.Value);
                        break;
                }
            }

            if (addCustomUnits)
                Add(UnitSystem.CustomUnits, string.IsNullOrEmpty(customUnitsName) ? Localization.LocalizeString("Custom units", 1245) : customUnitsName);

            if (addNoUnits)
                Add(UnitSystem.None, Localization.LocalizeString("No units", 1551));
        }
    }
}
