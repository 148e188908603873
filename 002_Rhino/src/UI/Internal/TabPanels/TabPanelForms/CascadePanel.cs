/*
 * Shows a toolbar's buttons as a borderless pop-up grid beside an owner panel, and turns it into a
 * floating container in the current workspace when the user drags it away. Every open panel is
 * kept in one static chain. Only the newest panel reacts to focus loss and keys, and closing any
 * panel closes the rest in turn. The inner container drops spacers and parentless items, and names
 * icon controls by their item for shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.TabPanelForms;


internal class CascadePanel : MenuForm
{
    private ToolbarSettings TS => ToolbarSettings.Instance;
    
    private UIInstance Instance { get; }
    private Panel PseudoOwner { get; }
    
    /// <summary>
    /// Screen position at creation; mouse-up compares the current location with it to tell a drag
    /// from a click.
    /// </summary>
    public Point StartLocation { get; }
    
    private NewToolBar ToolbarData { get; }

    /// <summary>
    /// The panel is added to the chain before it is shown, so it is already the last entry when
    /// focus and key events arrive.
    /// </summary>
    public static void Show(UIInstance instance, Panel owner, NewToolBar toolbar, PointF location)
    {
        var f = new CascadePanel(instance, owner, toolbar, location);
        Chain.Add(f);
        f.Show();
    }

    protected bool IgnoreFocusLoss { get; set; } = false;
    
    private CascadePanel(UIInstance instance, Panel owner, NewToolBar toolbar, PointF location)
    {
        Instance = instance;
        
        MovableByWindowBackground = true;
        Padding = new Padding(4, 12, 4, 4);
        BackgroundColor = TS.Style.Background;
        WindowStyle = WindowStyle.None;

        PseudoOwner = owner;
        Location = owner.PointToScreen(location);
        StartLocation = Location;
        Focus();
        InitLayout(toolbar);
        ToolbarData = toolbar;
    }

    private void InitLayout(NewToolBar toolbar)
    {
        var notSpacerCount = toolbar.Children
                                    .OfType<ToolbarItem>()
                                    .Where(c => c.Style == ButtonStyle.Normal)
                                    .Count();
        // Caps the count at 48 so the grid never exceeds 7 columns; e.g. 10 buttons gives width
        // ceil(sqrt(10)) = 4 and height ceil(10 / 4) = 3.
        notSpacerCount = Math.Min(notSpacerCount, 7 * 7 - 1);
        // With no normal buttons the count is 0, so width and height are both forced to 1 and the
        // panel stays one button square.
        var width = Math.Max((int)Math.Ceiling(Math.Sqrt(notSpacerCount)), 1);
        var height = Math.Max((notSpacerCount + width - 1) / width, 1);
        var panel = new Panel
        {
            Content = new CascadeContainer(toolbar, Instance),
            MinimumSize = new Size(TS.Buttons.TotalButtonSize, TS.Buttons.TotalButtonSize),
            BackgroundColor = TS.Style.FrameBackground,
            Width = width * TS.Buttons.TotalButtonSize,
            Height = height * TS.Buttons.TotalButtonSize,
        };

        Content = panel;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        e.Handled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // Movement under 2 units counts as a click, and the panel stays open as a pop-up.
        if (StartLocation.Distance(Location) < 2) return;
        if (Instance.State.Cache.CurrentWorkspace == null) return;

        //Move this to the current workspace
        var floatingData = new UnOrientatedContainerData(Guid.NewGuid())
        { 
            Placement = new Rectangle(Bounds.X,  Bounds.Y, Bounds.Width, Bounds.Height),
        };
        floatingData.TryAdd(ToolbarData);
        
        // The workspace file is updated only when the workspace accepts the new container, but the
        // pop-up closes either way.
        if (Instance.State.Cache.CurrentWorkspace.TryAddFloatingContainer(floatingData))
        {
            Instance.State.Cache.TrySetCurrentWorkspaceFile(Instance.State.Cache.CurrentWorkspace);
        }

        Application.Instance.Invoke(Close);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        // Panels earlier in the chain ignore focus loss, so only the newest one closes through
        // MenuForm's focus-loss handling. A panel already removed from the chain ignores it too.
        var index = Chain.IndexOf(this);
        if (index < 0) return;

        var isLast = index == Chain.Count - 1;
        if (isLast)
            base.OnLostFocus(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        var index = Chain.IndexOf(this);
        if (index < 0) return;

        // Same rule as focus loss: only the newest panel gets MenuForm's Escape handling.
        var isLast = index == Chain.Count - 1;
        if (isLast)
            base.OnKeyDown(e);
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        base.OnClosing(e);
        Chain.Remove(this);
        // Despite its name, this takes the oldest remaining panel. Closing it re-enters this
        // method, which removes that panel first, so the chain empties one panel at a time.
        var last = Chain.FirstOrDefault();
        if(last is not null)
        {
            last.PseudoOwner.Focus();
            last.Close();
        }
    }
    
    
    private static List<CascadePanel> Chain { get; } = new List<CascadePanel>();


    internal class CascadeContainer : FlexiContainer
    {
        public CascadeContainer(NewToolBar toolbar, UIInstance instance) : base(instance)
        {
            Child = new ToolbarTabContents(toolbar)
            {
                Filter = (i) => 
                {
                    return i.Parent is not null && 
                        i.Style != ButtonStyle.Spacer;
                },
            };
            
            DataContext = DataNodeViewModel.NodeToModel(toolbar);
        }

        public override void PreDrawPass()
        {
            if (Child is not InteractiveFlexControl flexControl) return;
            flexControl.SetShortcuts(GetControlName);
        }

        private string GetControlName(FlexControl control)
        {
            // Controls that are not toolbar icons, or whose item or name is missing, get an empty
            // name.
            if (control is not ToolbarIconControl iconControl) return string.Empty;
            return iconControl?.Item?.Name?.GetText() ?? string.Empty;
        }
    }
}
