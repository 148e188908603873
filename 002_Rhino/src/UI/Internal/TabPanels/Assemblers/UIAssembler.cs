/*
 * Reads .rui layout files, and in LoadFromFolder also .rhw workspace files, from a settings folder
 * into a RuiCache, and shows floating containers that have no parent yet. Each loader clears its
 * cache first, so a call replaces what was cached rather than adding to it. LoadFromFolder always
 * uses RuiCache.GlobalInstance and loads the RUI files before the workspaces, because the
 * workspaces are merged into the default RUI file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels.Assemblers
{
    //loads the layout files from a settings folder into the cache and shows the floating containers of a UI instance
    internal class UIAssembler
    {
        public UIInstance Instance { get; }
        public UIAssembler(UIInstance instance)
        {
            Instance = instance;
        }

        public static bool RenderStateless(string settingsFolder, RuiCache cache)
        {
            cache.Clear();

            bool result = true;
            // ToArray takes the whole recursive listing before any file is parsed, and the
            // EndsWith test keeps only names ending exactly in .rui, in any case. An empty folder
            // leaves the cache empty and returns true.
            foreach (var fileName in Directory.EnumerateFiles(settingsFolder, "*.rui", SearchOption.AllDirectories).ToArray())
            {
                if (!fileName.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (AssembledSerialization.TryDeserialize(fileName, out RuiFile file).IsFailure)
                {
                    // One unreadable file makes the result false, but later files are still
                    // loaded.
                    result = false;
                    continue;
                }

                cache.TryAddRuiFile(file);
            }

            return result;
        }

        public bool LoadFromFolder(string settingsFolder)
        {
            RuiCache.GlobalInstance.Clear();

            //load all the new files
            foreach (var fileName in Directory.EnumerateFiles(settingsFolder, "*.rui", SearchOption.AllDirectories).ToArray())
            {
                if (!fileName.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
                    continue;
                // Here a file that fails to load is just skipped, and the return value does not
                // show it.
                if (AssembledSerialization.TryDeserialize(fileName, out RuiFile file).IsFailure)
                    continue;

                RuiCache.GlobalInstance.TryAddRuiFile(file);
            }

            // prioritize RHW files over RUI files. Overwrite contained entries that may exist in RUI files
            var rhwFiles = Directory.EnumerateFiles(settingsFolder, "*.rhw", SearchOption.AllDirectories).ToArray();
            if (rhwFiles.Length > 0)
            {
                // If no loaded RUI file carries the default id, no .rhw file is read and false is
                // returned, though the RUI files stay cached.
                var defaultFile = RuiCache.GlobalInstance.Files.FirstOrDefault(f => f.Id == RuiFile.DefaultRuiId);
                if (defaultFile == null)
                    return false;

                foreach (var fileName in rhwFiles)
                {
                    if (!fileName.EndsWith(".rhw", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (AssembledSerialization.TryDeserialize(fileName, out WorkspaceData file).IsFailure)
                        continue;

                    defaultFile.TryAdd(file);
                }
            }
            return true;
        }

        internal void LoadFloating(UIInstance instance)
        {
            // Containers that already have a parent, and those whose view model data is not a
            // FloatingDockSite, are skipped. Each remaining one gets a new floating window, built
            // with the passed instance, and is shown.
            foreach (var floatingContainer in Instance.Floating)
            {
                if (floatingContainer.Parent != null)
                    continue;
                if (floatingContainer.DataContext is not DataNodeViewModel viewModel)
                    continue;
                if (viewModel.Data is not FloatingDockSite info)
                    continue;
                var floatiFrame = FloatingContainer.Create(instance, info);
                floatiFrame.Show();
            }
        }
    }
}
