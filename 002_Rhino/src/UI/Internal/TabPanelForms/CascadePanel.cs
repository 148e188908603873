/*
 * Shows a toolbar as a borderless, rounded pop-up window, either cascading from a button in
 * another toolbar or centred on a point as a stand-alone pop-up. Every open panel is kept in the
 * static Chain in the order it was opened. A panel opened from inside a cascade closes every panel
 * after its parent, and losing focus or closing collapses the chain. Dragging a shown panel by its
 * background and releasing the primary button tears the toolbar off into a floating window.
 * GetCorrectSize lays the toolbar out to find the size that just fits its visible buttons, and
 * SetToLastSize applies it to the container, frame and window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Flex;
using ToolbarSettings = Rhino.UI.Internal.TabPanels.ToolbarSettings;

namespace Rhino.UI.Internal.TabPanelForms;

internal class CascadePanel : MenuForm
{
  /// <summary>
  /// Open panels, oldest first; a panel removes itself in OnClosing, so loops that close panels
  /// iterate over a copy.
  /// </summary>
  private static List<CascadePanel> Chain { get; } = [];

  private static int Index { get; set; } = 1;

  internal class CascadeContainer : FlexiContainer
  {
    /// <summary>
    /// The toolbar becomes the container's only child, and the id gets a "cascade-" prefix.
    /// </summary>
    public CascadeContainer(NewToolBar toolbar, UIInstance instance)
      : base(instance)
    {
      SetChild(toolbar);
      ID = "cascade-" + ID;
    }
  }

  private UIInstance Instance { get; }
  protected bool IgnoreFocusLoss { get; set; }

  /// <summary>
  /// Kept so a tear-off in the older layout can pass the toolbar's RUI file along.
  /// </summary>
  public RuiFile RuiFile { get; }
  /// <summary>
  /// Screen position recorded when the panel was placed; OnMouseUp compares it with Location to
  /// tell a drag from a click, and Show compares it to find repeat openings.
  /// </summary>
  public Point StartLocation { get; set; }
  private NewToolBar ToolbarData { get; }
  public Panel? PseudoOwner { get; }

  public static void Hide()
  {
    if (Chain.Count == 0)
    {
      return;
    }

    // Closing removes a panel from Chain, so the loop walks a snapshot.
    foreach (CascadePanel panel in Chain.ToArray())
    {
      panel.Close();
    }
  }

  /// <summary>
  /// The source container's tooltip setting is turned off while the cascade is open and restored
  /// when it closes.
  /// </summary>
  public static void Show(UIInstance instance, FlexiContainer flexi, RuiFile ruiFile, NewToolBar toolbar, PointF location, Size lastTornOffSize)
  {
    bool originalValue = flexi.Options.AllowToolTips;

    CascadePanel cascade = new CascadePanel(instance, flexi, ruiFile, toolbar, location);
    SetToLastSize(cascade, lastTornOffSize);
    cascade.Closed += (_, _) => flexi.Options.AllowToolTips = originalValue;
    cascade.Shown += (_, _) => flexi?.Invalidate(forceRecalc: true, invalidateChildren: true);

    // During a long mouse hold, a panel starting within 2 px of an open one is a repeat and is not
    // shown. Otherwise, opening at exactly the same point as an open panel closes that panel and
    // shows nothing, so a second click on the same button toggles the cascade.
    if (instance.UIState.InMouseLongHold)
    {
      if (Chain.Any(c => c.StartLocation.Distance(cascade.StartLocation) < 2f))
      {
        return;
      }
    }
    else
    {
      List<CascadePanel> repeats = Chain.Where(c => c.StartLocation.Equals(cascade.StartLocation)).ToList();
      for (int i = 0; i < repeats.Count; i++)
      {
        repeats[i].Close();
      }

      if (repeats.Count > 0)
      {
        return;
      }
    }

    // Returns false when the source sits in a cascade that has left the chain; Hide has then
    // already closed everything.
    if (!CloseUnnecessaryPanels(flexi))
    {
      return;
    }

    flexi.Options.AllowToolTips = false;
    Chain.Add(cascade);

    // A toolbar docked on the right opens its cascade to the left of the point, and one docked at
    // the bottom opens it upward, by the frame's width or height; other sides open at the point
    // itself.
    Point offset = flexi.Orientation switch
    {
      RhinoWorkspacePosition.Right => new Point(-cascade.Panel.Width, 0),
      RhinoWorkspacePosition.Bottom => new Point(0, -cascade.Panel.Height),
      _ => Point.Empty
    };

    cascade.Location += offset;

    cascade.Show();
  }

  /// <summary>
  /// Opens a single pop-up centred on a screen point and moved onto the screen, replacing any open
  /// cascade or pop-up.
  /// </summary>
  public static void ShowAsPopUp(UIInstance instance, Window owner, RuiFile ruiFile, NewToolBar toolbar, PointF location, Size lastTornOffSize)
  {
    CascadePanel panel = new CascadePanel(instance, owner, ruiFile, toolbar, location);

    SetToLastSize(panel, lastTornOffSize);

    // There should only ever be one pop up at a time.
    foreach (CascadePanel cascade in Chain.ToArray())
    {
      cascade.Close();
    }

    Chain.Add(panel);

    // The size is read and thrown away; only the property access is wanted here.
    _ = panel.Content.Size;

    panel.LoadComplete += (_, _) =>
    {
      // Moves the window up and left by half its size so its centre lands on the requested point.
      // StartLocation moves with it, so this placement does not count as a drag.
      Point center = panel.Location = panel.StartLocation = panel.Location - new Point(panel.Bounds.Width / 2, panel.Bounds.Height / 2);

      // Uses the screen under the point, or the owner's screen when none is found.
      Screen? screen = Screen.FromPoint(location) ?? owner.Screen;
      if (panel.TryGetOnScreen(screen, out RectangleF onScreen))
      {
        panel.Bounds = (Rectangle)onScreen;
      }
    };

    panel.Closing += (_, _) => Rhino.RhinoApp.SetFocusToMainWindow(instance.Doc);

    HandleAutoClick(panel);

    panel.Show(instance.Doc);
  }

  /// <summary>
  /// When the pop-up appears while the middle button is still down, a middle MouseDown is passed to
  /// the click handler, and the later release decides whether the press counts as a click. `now` is
  /// reset when the container is shown, so the delay is measured from then.
  /// </summary>
  private static void HandleAutoClick(CascadePanel panel)
  {
    DateTime now = DateTime.UtcNow;
    panel.Flexi.Shown += TryHandleAutoClick;

    void TryHandleAutoClick(object? _, EventArgs e)
    {
      now = DateTime.UtcNow;
      panel.Shown -= TryHandleAutoClick;

      if (panel is null || panel.IsDisposed || !panel.Visible)
      {
        return;
      }

      if (Mouse.Buttons != MouseButtons.Middle)
      {
        return;
      }

      // Focus and mouse capture make sure the container receives the release even when it happens
      // outside the panel.
      panel.Flexi.MouseUp += FindReleaseLocation;
      panel.Flexi.Focus();
      panel.Flexi.CaptureMouse();
      MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Middle, Keys.None, panel.PointFromScreen(Mouse.Position));

      panel.Instance.UIState.ClickHandler.Update(panel.Flexi, mouse, "MouseDown");
    }

    void FindReleaseLocation(object? s, MouseEventArgs e)
    {
      try
      {
        panel.Flexi.MouseUp -= FindReleaseLocation;
        if (panel is null || panel.IsDisposed || !panel.Visible)
        {
          return;
        }

        // A release inside the panel, or one before MiddleMouseDelay milliseconds have passed,
        // drops the stored press instead of completing it.
        if (panel.Bounds.Contains((Point)e.Location))
        {
          panel.Instance.UIState.ClickHandler.ClearMouseData();
          return;
        }

        TimeSpan timeSpan = DateTime.UtcNow - now;
        if (timeSpan.TotalMilliseconds < panel.Flexi.Settings.Buttons.MiddleMouseDelay)
        {
          panel.Instance.UIState.ClickHandler.ClearMouseData();
          return;
        }

        panel.Instance.UIState.ClickHandler.Update(panel.Flexi, e, "MouseUp");
      }
      finally
      {
        // Capture is released on every path, including the early returns.
        panel.Flexi.ReleaseMouseCapture();
      }
    }
  }

  /// <summary>
  /// A last torn-off size counts only when both sides are positive; otherwise the toolbar's own
  /// fitted size is used. The frame adds its padding plus 2 in each dimension, and the window adds
  /// its own padding. For example, a 100x40 container with frame padding (8,12,8,8) gives a 118x62
  /// frame.
  /// </summary>
  private static void SetToLastSize(CascadePanel panel, Size lastTornOffSize)
  {
    FlexiContainer? flexi = panel.FindChild<FlexiContainer>();
    if (flexi is null)
    {
      return;
    }

    Size size = lastTornOffSize is { Width: > 0, Height: > 0 } ? GetCorrectSize(flexi, lastTornOffSize) : GetCorrectSize(flexi);

    panel.Flexi.Size = size;
    panel.Panel.Size = panel.Flexi.Size + panel.Panel.Padding.Size + 2;
    panel.Size = panel.Panel.Size + panel.Padding.Size;
  }

  /// <summary>
  /// Makes sure that the cascade panel calling this position is in correct positional or ordinal.
  /// </summary>
  /// <param name="control">The caller.</param>
  /// <returns><c>true</c> when the flow is correct. Otherwise, <c>false</c>.</returns>
  private static bool CloseUnnecessaryPanels(Control control)
  {
    // Close unncessary panels.
    if (control.ParentWindow is CascadePanel panel)
    {
      // The source panel is no longer in the chain, so the whole chain is closed and the caller
      // must not open a new panel.
      int index = Chain.IndexOf(panel);
      if (index == -1)
      {
        Hide();
        return false;
      }

      // Panels after the source's index are its older descendants and are closed. With a chain of
      // four and the source at index 1, the last two are closed.
      int count = index + 1;
      int removeCount = Chain.Count;
      if (count < removeCount)
      {
        foreach (CascadePanel other in Chain.GetRange(count, removeCount - count))
        {
          other.Close();
        }
      }
    }

    return true;
  }

  public CascadeContainer Flexi { get; }

  /// <summary>
  /// An owner that is a FlexiContainer gives a location relative to itself, which is converted to
  /// screen coordinates; any other owner's location is already in screen coordinates.
  /// </summary>
  private CascadePanel(UIInstance instance, Panel? owner, RuiFile ruiFile, NewToolBar toolbar, PointF location)
  {
    Instance = instance;

    MovableByWindowBackground = true;
    Padding = 0;
    BackgroundColor = Colors.Transparent;
    WindowStyle = WindowStyle.None;

    CanFocus = true;

    PseudoOwner = owner;
    Location = (Point)(PseudoOwner is not FlexiContainer ? location : PseudoOwner.PointToScreen(location));
    StartLocation = Location;

    Flexi = new CascadeContainer(toolbar, Instance)
    {
      Options =
      {
        AllowToolTips = true
      }
    };

    ToolbarData = toolbar;
    RuiFile = ruiFile;

    InitLayout();

    // A mouse-down in a view or an application activation change closes the panel; both handlers
    // are removed in OnClosing.
    RhinoView.BeginMouseDown += CloseOnLeaving;
    Application.Instance.IsActiveChanged += CloseOnLeaving;
  }
  public RoundedPanel Panel { get; private set; } = null!;
  private void InitLayout()
  {
    // The top padding of 12 leaves room for the top handle; the other sides use the style radius.
    // The minimum size is one button in each dimension.
    Panel = new RoundedPanel
    {
      Padding = new Padding(ToolbarSettings.Instance.Style.Radius, 12, ToolbarSettings.Instance.Style.Radius, ToolbarSettings.Instance.Style.Radius),
      TopHandle = true,
      FillColor = ToolbarSettings.Instance.Style.FrameBackground,
      Content = Flexi,
      MinimumSize = new Size(TS.Buttons.TotalButtonSize, TS.Buttons.TotalButtonSize)
    };

    Content = Panel;

    // No last size is passed, so this first sizing fits the toolbar's starting dimensions.
    SetToLastSize(this, Size.Empty);
  }

  /// <summary>
  /// True whenever Chain has entries, including a panel added just before it is shown.
  /// </summary>
  public static bool AnyVisible()
  {
    return Chain.Count > 0;
  }

  /// <summary>
  /// Alternative to using MouseDragOut.
  /// </summary>
  protected override void OnMouseUp(MouseEventArgs e)
  {
    base.OnMouseUp(e);

    if (!HasBeenShown)
    {
      return;
    }

    if (e.Buttons != MouseButtons.Primary)
    {
      return;
    }

    // A release less than 2 px from the start position counts as a click, not a drag, so no
    // tear-off happens.
    if (StartLocation.Distance(Location) < 2) // Hacky way to avoid risk of quick screams.
    {
      return;
    }

    // Restore the original fixed layout
    if (!ToolbarSettings.UseNewWindowLayouts)
    {
      RoundedPanel panel = (RoundedPanel)Content;
      // The space inside the frame, without its padding, is refitted to the toolbar. The bounds
      // get 1 px extra width and 3 px extra height.
      Size container = new Size(panel.Width - panel.Padding.Horizontal, panel.Height - panel.Padding.Vertical);
      Size size = GetCorrectSize(Flexi, container);
      RectangleF bounds = new RectangleF(x: Location.X, y: Location.Y, width: size.Width + 1f, height: size.Height + 3f);

      OldCodeExtensions.TearOff(Instance.DocumentSerialNumber, RuiFile, ToolbarData, ref bounds, true);
    }
    // Add a new window to the workspace a serialize it
    else
    {
      if (Instance.CurrentWorkspace != null) // I don't desire to support instances without the new layout
      {
        // The floating site takes the window's current screen bounds. The workspace file is
        // written only when the site was added.
        FloatingDockSite stack = new FloatingDockSite(Guid.NewGuid()) { Placement = new Rectangle(x: Bounds.X, y: Bounds.Y, width: Bounds.Width, height: Bounds.Height) };

        stack.TryAdd(ToolbarData);

        if (Instance.CurrentWorkspace.TryAddFloatingContainer(stack))
        {
          Instance.TrySetCurrentWorkspaceFile(Instance.CurrentWorkspace);
        }
      }
    }

    // In both layouts the cascade closes once the tear-off has been handed over.
    Application.Instance.Invoke(Close);
  }

  protected override void OnShown(EventArgs e)
  {
    Flexi.Invalidate(forceRecalc: true, invalidateChildren: true);
    base.OnShown(e);
  }

  protected override void OnLostFocus(EventArgs e)
  {
    if (!HasBeenShown)
    {
      return;
    }

    if (!Visible)
    {
      return;
    }

    // First, we want to see if we are our own parents, or over another instance of ourselves.
    if (Instance.TryGetFlexiAtPoint(Instance.UIState.CurrentMouseLocation, out FlexiContainer? under))
    {
      if (under.ParentWindow is CascadePanel)
      {
        return;
      }

      // Prevent slides from somewhere to completely random location targets from closing the entire chain.
      if (Instance.UIState.InMouseLongHold && Chain.Count > 1)
      {
        foreach (CascadePanel panel in Chain.GetRange(0, Chain.Count - 1))
        {
          panel.Close();
        }

        return;
      }

      Hide();
      return;
    }

    base.OnLostFocus(e);
    Hide();
  }

  protected override void OnLoadComplete(EventArgs e)
  {
    base.OnLoadComplete(e);
    // The result of the on-screen check is ignored, and the returned bounds are applied either
    // way.
    _ = this.TryGetOnScreen(out RectangleF bounds);
    Bounds = (Rectangle)bounds;
  }

  protected override void OnClosing(CancelEventArgs e)
  {
    Application.Instance.IsActiveChanged -= CloseOnLeaving;
    RhinoView.BeginMouseDown -= CloseOnLeaving;

    if (Flexi.IsMouseCaptured)
    {
      Flexi.ReleaseMouseCapture();
    }

    base.OnClosing(e);
    // The panel leaves Chain only after base closing has run. Once the last panel is gone,
    // tooltips are hidden and focus goes back to the main window.
    Instance.TryRemoveFlexi(Flexi);
    Chain.Remove(this);

    if (Chain.Count == 0)
    {
      ToolTipForm.HideAll();
      Rhino.RhinoApp.SetFocusToMainWindow(Instance.Doc);
    }
  }

  protected override void CloseOnLeaving(object? sender, EventArgs __)
  {
    // Before the panel has loaded, the view mouse-down handler is removed here, so a mouse-down
    // that closes an unloaded panel does not fire it again.
    if (!Loaded)
    {
      RhinoView.BeginMouseDown -= CloseOnLeaving;
    }

    base.CloseOnLeaving(sender, __);

    if (Flexi.IsMouseCaptured)
    {
      Flexi.ReleaseMouseCapture();
    }
  }

  /// <summary>
  /// Returns -1 x -1 when the container holds no tab contents or its data is not a NewToolBar;
  /// otherwise fits the toolbar's starting dimensions.
  /// </summary>
  public static Size GetCorrectSize(FlexiContainer container)
  {
    Size result = new Size(width: -1, height: -1);
    if (!container.Child.TryGetChild(out ToolbarTabContents? tabContents))
    {
      return result;
    }

    if (tabContents.Data is not NewToolBar toolbar)
    {
      return result;
    }

    Size size = container.GetPerfectStartingDimensionsFor(toolbar);

    return GetCorrectSize(container, size);
  }

  /// <summary>
  /// Lays the container out at the starter size and shrinks the result to the visible buttons. A
  /// starter smaller than one button in either dimension becomes a one-button square, widened by
  /// one more button when there are two or more children to make room for overflow. For example,
  /// with a 32 px button, 20x50 becomes 32x32, or 64x32 with three children.
  /// </summary>
  public static Size GetCorrectSize(FlexiContainer container, Size starterSize)
  {
    Size size = starterSize;

    // Proposal 2: Get the full layout of toolbar bounds.
    container.SizingSource = FSizingSource.Flexi;
    container.Size = starterSize;
    FlexLayoutHandler.Layout(container, true);

    if (!container.Child.TryGetChild(out ToolbarTabContents? contents))
    {
      return size;
    }

    int minimumSize = container.Settings.Buttons.TotalButtonSize;
    if (size.Width < minimumSize || size.Height < minimumSize)
    {
      size.Width = minimumSize;
      size.Height = minimumSize;

      if (contents.Children.Count >= 2) // Given an overflow.
      {
        size.Width += minimumSize;
      }
      return size;
    }

    int maxWidth = 0;
    int maxHeight = 0;
    bool clean = true;

    for (int i = 0; i < contents.Children.Count; i++)
    {
      FlexControl child = contents.Children[i];
      if (!child.Visible)
      {
        clean = false;
        continue;
      }

      // A trailing overflow control, separator icons and icons without an item do not count toward
      // the extent.
      if (i == contents.Children.Count - 1 && child is OverflowControl)
      {
        continue;
      }

      if (child is not ToolbarIconControl icon || icon.Item != null && !icon.Item.IsSeparator())
      {
        if (maxWidth < child.Bounds.Right)
        {
          maxWidth = child.Bounds.Right;
        }

        if (maxHeight < child.Bounds.Bottom)
        {
          maxHeight = child.Bounds.Bottom;
        }
      }
    }

    // The furthest right and bottom edges replace the width and height when positive. For example,
    // icons ending at 32, 64 and 96 followed by an overflow control give a width of 96.
    if (clean)
    {
      if (maxWidth > 0)
      {
        size.Width = maxWidth;
      }

      if (maxHeight > 0)
      {
        size.Height = maxHeight;
      }
    }
    else
    {
      if (maxWidth > 0)
      {
        size.Width = maxWidth;
      }

      if (maxHeight > 0)
      {
        size.Height = maxHeight;
      }
    }

    return size;
  }
}
