/*
 * Indexes every NewToolBar in every container of every file under a lowercased text key. It keeps
 * VisibleToolbars, an observable list, filtered to the toolbars whose key contains the current
 * search text. The key joins the toolbar's name and its file's name, each followed by "+", so a
 * search can match either name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Native.TabApi;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;

internal sealed class ToolbarViewModel : SimpleViewModel
{
    public string SearchString
    {
        get => InternalSearchString; set
        {
            // Toolbars that still match stay where they are, and ones that did not match before
            // are appended. After narrowing and then widening the search, the list order can
            // therefore differ from the index order.
            foreach ((var name, var button) in ToolbarsByTag)
            {
                // Only the search text is lowercased here; the keys were lowercased when built, so
                // matching ignores case. Example: the key "main+default+" matches "Main" and
                // "N+D", and an empty search matches every toolbar.
                if (string.IsNullOrEmpty(value) || name.Contains(value.ToLowerInvariant()))
                {
                    if (VisibleToolbars.Contains(button))
                    {
                        continue;
                    }

                    VisibleToolbars.Add(button);
                }
                else
                {
                    VisibleToolbars.Remove(button);
                }
            }

            InternalSearchString = value;
        }
    }
    Dictionary<string, NewToolBar> ToolbarsByTag { get; } = [];
    public ObservableCollection<NewToolBar> VisibleToolbars { get; } = [];

    string InternalSearchString { get; set; } = string.Empty;

    public ToolbarViewModel(RuiCache cache, ContainerData containerData)
    {
        foreach (var file in cache.Files)
        {
            foreach (var container in file.Containers)
            {
                var panels = container.Children.OfType<NewToolBar>();
                foreach (var toolbar in panels)
                {
                    // yes, this is a weird search key, but it gets the job done.
                    var key = "";
                    var toolbarname = toolbar.Name.GetText();
                    if (!string.IsNullOrEmpty(toolbarname))
                    {
                        key += toolbarname;
                        key += "+";
                    }

                    var containername = file.Name.GetText();
                    if (!string.IsNullOrEmpty(containername))
                    {
                        key += containername;
                        key += "+";
                    }

                    if (!string.IsNullOrEmpty(key))
                    {
                        // When two toolbars produce the same key, for example when the same
                        // toolbar name appears twice in one file, a "+" is appended until the key
                        // is unique. Toolbars with both names empty are left out entirely.
                        var lowered = key.ToLowerInvariant();
                        while (ToolbarsByTag.ContainsKey(lowered))
                        {
                            lowered += "+";
                        }
                        ToolbarsByTag.Add(lowered, toolbar);
                    }
                }
            }
        }

        // Runs the setter with an empty search, which adds every indexed toolbar to
        // VisibleToolbars.
        SearchString = string.Empty;
    }
}
