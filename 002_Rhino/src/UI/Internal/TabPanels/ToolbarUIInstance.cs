/*
 * Keeps one set of toolbar UI state per document serial number in a static dictionary. Instances
 * are created on first request and dropped on removal. Each instance owns four docked containers,
 * a list of floating containers, a cache, commands, popup forms and undo history. When the cache
 * reports a new workspace, ResolveNewWorkspace rebuilds the docked containers' data and replaces
 * every floating window.
 */
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.IO.Structures.Recall;
using Rhino.UI.Internal.TabPanels.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels;

internal class ToolbarUIInstance
{
    private ToolbarUIInstance()
    {
        Commands = new ToolbarCommandsInstance(this);
        Cache = new RuiCache();
        Cache.CurrentWorkspaceChanged += ResolveNewWorkspace;

        Left = new FlexiContainer(this) { ID = nameof(Left), Child = new BandContainer() };
        Right = new FlexiContainer(this) { ID = nameof(Right), Child = new BandContainer() };
        Top = new FlexiContainer(this) { ID = nameof(Top), Child = new BandContainer() };
        Bottom = new FlexiContainer(this) { ID = nameof(Bottom), Child = new BandContainer() };
        DropZone = new DropZoneOverlay(this);
    }

    public RuiCache Cache { get; }

    private void ResolveNewWorkspace(object? sender, WorkspaceData data)
    {
        // Eto's Invoke runs the update on the UI thread, where the controls and windows below are
        // touched.
        Eto.Forms.Application.Instance.Invoke(() =>
        {
            Top.DataContext = DataNodeViewModel.NodeToModel(data.Top);
            Bottom.DataContext = DataNodeViewModel.NodeToModel(data.Bottom);
            Left.DataContext = DataNodeViewModel.NodeToModel(data.Left);
            Right.DataContext = DataNodeViewModel.NodeToModel(data.Right);

            // Windows are closed before the list is cleared. Otherwise the old floating windows
            // would stay open but no longer be tracked.
            foreach (FlexiContainer flexiContainer in Floating)
                flexiContainer?.ParentWindow?.Close();
            Floating.Clear();

            foreach (UnOrientatedContainerData frame in data.Floating.Values)
            {
                // Frames with no children are skipped, so no empty floating window appears.
                if (frame.Children.Count == 0) continue;

                FloatingContainer container = FloatingContainer.Create(this, frame);
                // A container that produced no child is neither tracked nor shown.
                if (container.Child == null) continue;
                Floating.Add(container.Child);
                container.Show();
            }
        });
    }

    public static bool TryGetNewOrExistingInstance(uint documentSerialNumber,
        out ToolbarUIInstance? instance)
    {
        instance = null;
        if (documentSerialNumber < 0) return false;

        // A stored null entry is removed and replaced with a new instance. Removing it first
        // matters because Dictionary.Add throws on a duplicate key.
        if (Instances.TryGetValue(documentSerialNumber, out ToolbarUIInstance? existing))
        {
            if (existing != null)
            {
                instance = existing;
                return true;
            }

            Instances.Remove(documentSerialNumber);
        }

        instance = new ToolbarUIInstance();
        Instances.Add(documentSerialNumber, instance);
        return true;
    }

    public static bool TryRemoveInstance(uint documentSerialNumber)
    {
        if (documentSerialNumber < 0) return false;
        // Dictionary.Remove returns false on a missing key rather than throwing, so this reports
        // true either way.
        Instances.Remove(documentSerialNumber);
        return true;
    }

    internal static Dictionary<uint, ToolbarUIInstance?> Instances { get; } = new();

    public ToolbarCommandsInstance Commands { get; }
    public FlexiContainer Left { get; }
    public FlexiContainer Right { get; }
    public FlexiContainer Top { get; }
    public FlexiContainer Bottom { get; }
    public DropZoneOverlay DropZone { get; }

    /// <summary>
    /// Holds each floating window's child container rather than the window itself.
    /// ResolveNewWorkspace reaches each window through ParentWindow to close it.
    /// </summary>
    public List<FlexiContainer> Floating { get; } = new();

    public ToolTipForm ToolTip { get; } = new() { Visible = false };

    public ToolMenu Menu { get; } = new() { Visible = false };

    public MoveMenu MoveTips { get; } = new() { Visible = false };

    public SimpleRecall UndoRedo { get; } = new();
}
