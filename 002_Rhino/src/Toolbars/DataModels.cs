/*
 * Wraps a tree of IToolbarNode data in a matching tree of view models, and holds the shared
 * toolbar settings. Building any DataNodeViewModel builds its whole subtree through NodeToModel,
 * which picks a subclass by the node's runtime type and sets each child's Parent. ReplaceContext
 * swaps the model bound to a control for a new one in the parent's child list and disables the old
 * model, which then hands out no data and raises no DataChanged. ToolbarSettings.Instance is one
 * process-wide object whose theme colours follow IsDarkMode.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Toolbars.IO.Helpers;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.Models;

namespace Rhino.Toolbars
{
    #region Toobar

    using IO.Structures;

    using static MacroCommands;

    internal class BandRowViewModel : DataNodeViewModel
    {
        public BandRow? Row { get => Data as BandRow; }

        public BandRowViewModel(BandRow data) : base(data) { }
    }

    internal class ContainerViewModel : DataNodeViewModel
    {
        public ContainerData? Container { get => Data as ContainerData; }

        public ContainerViewModel(ContainerData data) : base(data) { }
    }

    internal class DataNodeViewModel
    {
        public IToolbarNode Data { get; }

        /// <summary>
        /// ReplaceContext treats Guid.Empty as no identity and refuses a new model that has it.
        /// </summary>
        public Guid Id => Data?.Id ?? Guid.Empty;

        /// <summary>
        /// Null on a root model and on a model retired by ReplaceContext; otherwise set by the
        /// parent's constructor, or by ReplaceContext when a model is swapped in.
        /// </summary>
        public DataNodeViewModel Parent { get; private set; } = null!;

        public IReadOnlyCollection<DataNodeViewModel> Children => InternalChildren ?? new List<DataNodeViewModel>();

        private List<DataNodeViewModel> InternalChildren { get; }

        /// <summary>
        /// Cleared by ReplaceContext on the model it retires; once false, TryGetData returns false
        /// and RaiseDataChanged is silent, so a retired model can neither hand out nor publish
        /// data.
        /// </summary>
        public bool Enabled { get; protected set; } = true;

        public DataNodeViewModel(IToolbarNode data)
        {
            Data = data;
            InternalChildren = new List<DataNodeViewModel>();
            // Eager recursion: constructing the root walks every descendant of data, so the model
            // tree matches data.Children as they were at construction.
            foreach (IToolbarNode child in data.Children)
            {
                DataNodeViewModel childModel = NodeToModel(child);
                childModel.Parent = this;
                InternalChildren.Add(childModel);
            }
        }

        /// <summary>
        /// Yields Data as TData unless the model is disabled or Data is another type. By default it
        /// hands back ReturnCopy(recursive), so callers get that copy rather than the node in the
        /// tree; copy false gives the live node. Returns true only if the yielded value is
        /// non-null.
        /// </summary>
        public bool TryGetData<TData>(out TData? data, bool copy = true, bool recursive = true) where TData : IToolbarNode
        {
            data = default;
            if (!Enabled) return false;
            if (Data is not TData typed) return false;

            if (copy)
            {
                data = (TData)typed.ReturnCopy(recursive);
            }
            else
            {
                data = typed;
            }

            return data is not null;
        }

        /// <summary>
        /// Replaces the model bound to host with newModel. Example: host bound to A (Id X) under
        /// parent P, and newModel B also has Id X. P's slot for A becomes B, B.Parent becomes P, A
        /// loses its parent and children and is disabled, and host binds to B. Returns false and
        /// changes nothing if newModel is null or has an empty Id, host is not bound to a model,
        /// that model is a root, or no sibling has newModel's Id.
        /// </summary>
        public static bool ReplaceContext(Control host, DataNodeViewModel? newModel)
        {
            if (newModel == null) return false;
            if (newModel.Id == Guid.Empty) return false;
            if (host?.DataContext is not DataNodeViewModel self) return false;
            if (self?.Parent is null) return false;

            // Matches on newModel's Id, not self's, and takes the first child with that Id; with
            // unique Ids this is self's own slot.
            int index = self.Parent.InternalChildren.FindIndex(vm => vm.Id == newModel.Id);
            if (index == -1) return false;

            self.Parent.InternalChildren[index] = newModel;
            newModel.Parent = self.Parent;

            self.Parent = null!;
            self.InternalChildren.Clear();
            host.DataContext = newModel;
            self.Enabled = false;

            return true;
        }

        /// <summary>
        /// Protected, so only subclasses such as MacroIconViewModel.Edit publish changes; skipped
        /// while the model is disabled.
        /// </summary>
        protected void RaiseDataChanged(IToolbarNode newNodeData)
        {
            if (!Enabled) return;
            DataChanged?.Invoke(this, newNodeData);
        }

        public event EventHandler<IToolbarNode>? DataChanged;

        /// <summary>
        /// Arms are tried top to bottom, so a node that matches several patterns gets the first
        /// arm's model. Vertical and horizontal containers share SidePanelContainerViewModel, and
        /// any unlisted node type gets a plain DataNodeViewModel with no typed accessor.
        /// </summary>
        public static DataNodeViewModel NodeToModel(IToolbarNode node)
        {
            return node switch
            {
                WorkspaceData workspace => new WorkspaceDataViewModel(workspace),
                VerticalContainerData vertical => new SidePanelContainerViewModel(vertical),
                HorizontalContainerData horizontal => new SidePanelContainerViewModel(horizontal),
                UnOrientatedContainerData floating => new FloatingDataViewModel(floating),
                ContainerData container => new ContainerViewModel(container),
                BandRow row => new BandRowViewModel(row),
                IO.Structures.Toolbar toolbar => new ToolbarViewModel(toolbar),
                PanelItem panel => new PanelViewModel(panel),
                ToolbarIcon macro => new MacroIconViewModel(macro),
                _ => new DataNodeViewModel(node),
            };
        }
    }

    internal class FloatingDataViewModel : DataNodeViewModel
    {
        public UnOrientatedContainerData? Container { get => Data as UnOrientatedContainerData; }

        public FloatingDataViewModel(UnOrientatedContainerData data) : base(data) { }
    }

    internal class PanelViewModel : DataNodeViewModel
    {
        public PanelItem? Panel { get => Data as PanelItem; }

        public PanelViewModel(PanelItem data) : base(data) { }
    }

    internal class SidePanelContainerViewModel : DataNodeViewModel
    {
        public IOrientatedContainerData? BandContainer { get => Data as IOrientatedContainerData; }

        public SidePanelContainerViewModel(IOrientatedContainerData data) : base(data) { }
    }

    internal class ToolbarViewModel : DataNodeViewModel
    {
        public IO.Structures.Toolbar? Bar { get => Data as IO.Structures.Toolbar; }

        public ToolbarViewModel(IO.Structures.Toolbar data) : base(data) { }
    }

    #endregion Toobar

    /// <summary>
    /// Shared layout and theme settings. The colour pairs have no setters and hold the built-in dark
    /// and light theme defaults, and the unsuffixed colours choose between them by IsDarkMode.
    /// </summary>
    internal class ToolbarSettings
    {
        /// <summary>
        /// Read on every access of an unsuffixed colour, so changing it switches all of them at the
        /// next read; the constructor sets it to true.
        /// </summary>
        public bool IsDarkMode { get; set; }

        public int IconSize { get; set; } = 24;

        public int IconPadding { get; set; } = 3;

        public int TabHeight { get; set; } = 14;

        public int TabRadius { get; set; } = 4;

        public int TabExtraSpacing { get; set; } = 8;

        public int MaxTabWidth { get; set; } = 80;

        /// <summary>
        /// Used by ResolveTabSide for left and right docks, where Inside and Outside choose an edge
        /// and any other value gives Top.
        /// </summary>
        public ToolbarTabOrientation Vertical { get; set; } = ToolbarTabOrientation.Outside;

        /// <summary>
        /// ResolveTabSide casts Horizontal and Floating by number to TabRenderSide, so their
        /// ToolbarTabOrientation values must line up with TabRenderSide's members.
        /// </summary>
        public ToolbarTabOrientation Horizontal { get; set; } = ToolbarTabOrientation.Top;

        public ToolbarTabOrientation Floating { get; set; } = ToolbarTabOrientation.Top;

        public static ToolbarSettings Instance { get; } = new ToolbarSettings();

        public ToolbarSettings()
        {
            IsDarkMode = true;
        }

        public Font Font(int size = 8, FontStyle style = FontStyle.None) => Eto.Drawing.Fonts.Sans(size, style);
        public Color Text => IsDarkMode ? TextDark : TextLight;
        public Color TextDark { get; } = Color.FromArgb(234, 234, 234);
        public Color TextLight { get; } = Color.FromArgb(46, 47, 48);
        public Color Border => IsDarkMode ? BorderDark : BorderLight;
        public Color BorderDark { get; } = Color.FromArgb(72, 72, 72);
        public Color BorderLight { get; } = Color.FromArgb(192, 200, 217);
        public Color Background => IsDarkMode ? BackgroundDark : BackgroundLight;
        public Color BackgroundDark { get; } = Color.FromArgb(50, 50, 50);
        public Color BackgroundLight { get; } = Color.FromArgb(233, 235, 239);
        public Color FrameBackground => IsDarkMode ? FrameBackgroundDark : FrameBackgroundLight;
        public Color FrameBackgroundDark { get; } = Color.FromArgb(36, 36, 36);
        public Color FrameBackgroundLight { get; } = Color.FromArgb(216, 217, 221);
        public Color EditBackground => IsDarkMode ? EditBackgroundDark : EditBackgroundLight;
        public Color EditBackgroundDark { get; } = Color.FromArgb(91, 91, 91);
        public Color EditBackgroundLight { get; } = Colors.White;
        public Color ListBackground => IsDarkMode ? ListBackgroundDark : ListBackgroundLight;
        public Color ListBackgroundDark { get; } = Color.FromArgb(34, 34, 34);
        public Color ListBackgroundLight { get; } = Colors.White;
        public Color HighlightBorder => IsDarkMode ? HighlightBorderDark : HighlightBorderLight;
        public Color HighlightBorderDark { get; } = Color.FromArgb(72, 137, 255);
        public Color HighlightBorderLight { get; } = Color.FromArgb(108, 187, 255);
        public Color HighlightBackground => IsDarkMode ? HighlightBackgroundDark : HighlightBackgroundLight;
        public Color HighlightBackgroundDark { get; } = Color.FromArgb(25, 25, 25);
        public Color HighlightBackgroundLight { get; } = Color.FromArgb(179, 219, 255);
        public Color HoverBackground => IsDarkMode ? HoverBackgroundDark : HoverBackgroundLight;
        public Color HoverBackgroundDark { get; } = Color.FromArgb(85, 85, 85);
        public Color HoverBackgroundLight { get; } = Color.FromArgb(209, 216, 238);
        public Color PressedBorder => IsDarkMode ? PressedBorderDark : PressedBorderLight;
        public Color PressedBorderDark { get; } = Color.FromArgb(44, 98, 139);
        public Color PressedBorderLight { get; } = Color.FromArgb(44, 98, 139);
        public Color PressedBackground => IsDarkMode ? PressedBackgroundDark : PressedBackgroundLight;
        public Color PressedBackgroundDark { get; } = Color.FromArgb(64, 86, 141);
        public Color PressedBackgroundLight { get; } = Color.FromArgb(208, 216, 238);
        public Color DisabledText => IsDarkMode ? DisabledTextDark : DisabledTextLight;
        public Color DisabledTextDark { get; } = Color.FromArgb(132, 132, 132);
        public Color DisabledTextLight { get; } = Color.FromArgb(109, 109, 109);
        public Color DisabledBorder => IsDarkMode ? DisabledBorderDark : DisabledBorderLight;
        public Color DisabledBorderDark { get; } = Color.FromArgb(56, 56, 56);
        public Color DisabledBorderLight { get; } = Color.FromArgb(223, 223, 223);
        public Color DisabledBackground => IsDarkMode ? DisabledBackgroundDark : DisabledBackgroundLight;
        public Color DisabledBackgroundDark { get; } = Colors.Transparent;
        public Color DisabledBackgroundLight { get; } = Colors.Transparent;
    }
}
