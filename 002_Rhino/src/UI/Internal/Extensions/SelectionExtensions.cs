/*
 * Finds a cached RUI file for a tree item's state: when its Tag holds a string, that string is
 * used as the file path, otherwise the item's Id is the lookup key.
 */
#nullable enable

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanelForms;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.Extensions
{
    static class SelectionExtensions
    {
        public static bool TryGetRuiFile(this RuiCache cache, ItemStateInfo info, out RuiFile? file)
        {
            if(info.Tag is string filePath)
            {
                return cache.TryGetRuiFile(filePath, out file);
            }

            return cache.TryGetRuiFile(info.Id, out file);
        }
    }
}
