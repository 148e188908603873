/*
 * Per-document toolbar UI state, kept in a static registry keyed by document serial number. Each
 * instance owns a command factory, a RuiCache, four docked FlexiContainers, and hidden tooltip and
 * menu forms. When the cache reports a new current workspace, the handler builds fresh view-model
 * trees for the four docks. It assigns them as the containers' DataContexts through InvokeAsync on
 * the Eto application.
 */
#nullable enable

using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Helpers;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.UI;
using Rhino.Toolbars.UI.Flex;

namespace Rhino.Toolbars.UI
{
    internal class ToolbarUIInstance
    {
        /// <summary>
        /// Entries stay until TryRemoveInstance removes them.
        /// </summary>
        internal static Dictionary<uint, ToolbarUIInstance> Instances { get; } = new Dictionary<uint, ToolbarUIInstance>();

        public List<Rhino.Toolbars.UI.Flex.FlexiContainer> Floating { get; } = new List<Rhino.Toolbars.UI.Flex.FlexiContainer>();

        public Forms.ToolTip ToolTip { get; } = new Forms.ToolTip() { Visible = false };

        public Forms.ToolMenu Menu { get; } = new Forms.ToolMenu() { Visible = false };

        public Forms.MoveMenu MoveTips { get; } = new Forms.MoveMenu() { Visible = false };

        /// <summary>
        /// Each dock container's ID names its edge. The workspace handler reads the containers only
        /// inside an InvokeAsync callback.
        /// </summary>
        private ToolbarUIInstance()
        {
            Commands = new ToolbarCommandsInstance(this);
            Cache = new RuiCache();
            Cache.CurrentWorkspaceChanged += ResolveNewWorkspace;
            Left = new Rhino.Toolbars.UI.Flex.FlexiContainer(this) { ID = "Left" };
            Right = new Rhino.Toolbars.UI.Flex.FlexiContainer(this) { ID = "Right" };
            Top = new Rhino.Toolbars.UI.Flex.FlexiContainer(this) { ID = "Top" };
            Bottom = new Rhino.Toolbars.UI.Flex.FlexiContainer(this) { ID = "Bottom" };
        }

        public RuiCache Cache { get; }

        /// <summary>
        /// Each of the four edges gets a new view-model tree built by NodeToModel, replacing the
        /// container's previous DataContext.
        /// </summary>
        private void ResolveNewWorkspace(object? sender, WorkspaceData data)
        {
            Eto.Forms.Application.Instance.InvokeAsync(() =>
            {
                Top.DataContext = Rhino.Toolbars.DataNodeViewModel.NodeToModel(data.Top);
                Bottom.DataContext = Rhino.Toolbars.DataNodeViewModel.NodeToModel(data.Bottom);
                Left.DataContext = Rhino.Toolbars.DataNodeViewModel.NodeToModel(data.Left);
                Right.DataContext = Rhino.Toolbars.DataNodeViewModel.NodeToModel(data.Right);
            });
        }

        /// <summary>
        /// Always returns true. A known serial number gives the stored instance; otherwise a new
        /// one is created, stored and returned. For example, the first call for 7 creates an
        /// instance, and later calls return that same object.
        /// </summary>
        public static bool TryGetNewOrExistingInstance(uint documentSerialNumber, out ToolbarUIInstance? instance)
        {
            instance = null;
            if (documentSerialNumber < 0) return false;
            if (Instances.TryGetValue(documentSerialNumber, out instance)) return true;
            instance = new ToolbarUIInstance();
            Instances.Add(documentSerialNumber, instance);
            return true;
        }

        /// <summary>
        /// Returns true whether or not an instance was stored under that number.
        /// </summary>
        public static bool TryRemoveInstance(uint documentSerialNumber)
        {
            if (documentSerialNumber < 0) return false;
            Instances.Remove(documentSerialNumber);
            return true;
        }

        public Rhino.Toolbars.ToolbarCommandsInstance Commands { get; }
        public Rhino.Toolbars.UI.Flex.FlexiContainer Left { get; }
        public Rhino.Toolbars.UI.Flex.FlexiContainer Right { get; }
        public Rhino.Toolbars.UI.Flex.FlexiContainer Top { get; }
        public Rhino.Toolbars.UI.Flex.FlexiContainer Bottom { get; }


        public void Push(Control a, IUIDrawAction __) { }
    }
}
