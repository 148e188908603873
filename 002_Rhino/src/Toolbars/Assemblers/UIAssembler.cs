/*
 * Scans a settings folder and its subfolders for .rui and .rhw files and loads each one that
 * deserializes into the instance cache. It also shows floating drop-zone containers in their own
 * windows. Render loads all RUI files before any workspaces and skips files that fail to
 * deserialize. FloatingDropZones is shared state: LoadWorkspace clears it and LoadFloating walks
 * it.
 */
using Rhino.Toolbars.Assemblers;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Collections;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.UI;

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Eto.Forms;
using Rhino.Toolbars.UI.Flex;

namespace Rhino.Toolbars.Assemblers
{
    internal class UIAssembler
    {
        public bool Render(ToolbarUIInstance instance, string settingsFolder)
        {
            // ToArray collects the full file list before any deserialization starts.
            // AllDirectories includes files in nested folders.
            var ruiFiles = Directory.EnumerateFiles(settingsFolder, "*.rui", System.IO.SearchOption.AllDirectories).ToArray();

            foreach (var ruiFile in ruiFiles)
            {
                if(!AssembledSerialization.TryDeserialize(instance.Cache, ruiFile, out RuiFile rui))
                    continue;

                // Every loaded RUI file is given RuiFile.DefaultRuiId before it is cached, so all
                // of them carry the same id whatever id they were read with.
                rui.Id = RuiFile.DefaultRuiId;
                instance.Cache.TryAddRuiFile(rui);
            }

            var workspaces = Directory.EnumerateFiles(settingsFolder, "*.rhw", System.IO.SearchOption.AllDirectories).ToArray();

            foreach (var workspaceFile in workspaces)
            {
                if (!AssembledSerialization.TryDeserialize(instance.Cache, workspaceFile, out WorkspaceData workspace))
                    continue;

                instance.Cache.TryAddWorkspaceFile(workspace);
            }

            return true;
        }
        /// <summary>
        /// Floating containers keyed by Guid. LoadWorkspace clears them and LoadFloating hosts
        /// them.
        /// </summary>
        private Dictionary<Guid, Rhino.Toolbars.UI.Flex.FlexiContainer> FloatingDropZones { get; } = new();

        public bool LoadWorkspace(WorkspaceData data)
        {
            // A null workspace returns false and leaves the existing floating zones as they are.
            if (data == null) return false;

            FloatingDropZones.Clear();

            foreach (UnOrientatedContainerData floating in data.Floating.Values)
            {
                if (floating == null) continue;

                if (floating.Children.Count == 0)
                    continue;
            }

            return true;
        }

        private bool SwapModels(DataNodeViewModel newModel, Control foundControl) => DataNodeViewModel.ReplaceContext(foundControl, newModel);


        internal void LoadFloating()
        {
            foreach (var fz in FloatingDropZones.Values)
            {
                // Zones that already have a parent are skipped, so a container is not placed into
                // a second window.
                if (fz.Parent != null) continue;

                if (fz.DataContext is not DataNodeViewModel viewModel) continue;

                if (viewModel.Data is not UnOrientatedContainerData data) continue;

                Eto.Drawing.Point location = data.Placement.Location;

                // Negative coordinates are clamped to zero, so (-20, 150) becomes (0, 150).
                if (location.X < 0) location.X = 0;

                if (location.Y < 0) location.Y = 0;

                Eto.Drawing.Size size = data.Placement.Size;

                // A negative width or height becomes 80, the same as the form's MinimumSize. Zero
                // passes unchanged.
                if (size.Width < 0) size.Width = 80;

                if (size.Height < 0) size.Height = 80;

                Form floatHost = new Form
                {
                    MinimumSize = new Eto.Drawing.Size(80, 80),

                    // The container becomes the entire content.
                    Content = fz,

                    ShowInTaskbar = false
                    ,
                    Location = location
                };

                // Show is non-modal, so each qualifying zone gets its own window and the loop
                // continues.
                floatHost.Show();
            }
        }
    }
}
