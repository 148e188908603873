/*
 * Base node for a tree of lightweight layout and paint controls owned by a FlexiContainer host. A
 * new control takes its host, layout direction and starting sizing from its parent. Settings
 * resolve from the control's own value, then the host's, then the shared instance. Subclasses
 * supply painting and child creation. InitChildren builds children once, Draw skips invisible
 * controls and empty clips, and NodeToControl maps each toolbar data type to its control class.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex;

abstract class FlexControl
{
  public bool CanBeSelected { get; protected set; } = false;
  public WrapStyle Wrapping { get; set; }
  protected abstract void OnPaint(PaintEventArgs e);

  private IToolbarSettings? PrivateSettings { get; set; }
  public IToolbarSettings Settings
  {
    get => PrivateSettings ?? Host?.Settings ?? ToolbarSettings.Instance;
    set => PrivateSettings = value;
  }

  protected FlexControl(FlexControl? parent, FlexiContainer? flexi = null)
  {
    Parent = parent;
    Host = flexi ?? parent?.Host;

    LayoutDirection = parent?.LayoutDirection ?? FLayoutDirection.LeftToRight;
    // This writes the private property, so OriginalSizing stays unset here. The first Sizing a
    // subclass assigns becomes the size that ResetSize returns to.
    PrivateSizing = parent?.Sizing ?? FSize.Fit();
  }

  public FlexiContainer? Host { get; set; }
  public DataNodeViewModel? DataModel { get; set; }
  public IToolbarNode? Data => DataModel?.Data;
  public bool Enabled { get; set; } = true;
  public bool Visible { get; set; } = true;
  public string ID { get; set; } = string.Empty;
  public List<int> WrapIndicies { get; } = new();
  public Padding Padding { get; protected set; } = new(0, 0);
  public Size Spacing { get; protected set; } = new(0,0);
  public FAlignment Alignment { get; protected set; } = new(AlignmentStyle.Center, AlignmentStyle.Center);

  protected FSize? OriginalSizing { get; set; }
  private FSize PrivateSizing { get; set; }
  public FSize Sizing
  {
    get => PrivateSizing;
    set
    {
      PrivateSizing = value;
      // Only the first assignment is recorded, so later resizes can be undone by ResetSize.
      OriginalSizing ??= value;
    }
  }
  public void ResetSize()
  {
    if (OriginalSizing == null) return;
    Sizing = OriginalSizing.Value;
  }

  public int ZIndex { get; set; } = 0;
  public Point Location { get; set; } = Point.Empty;
  /// <summary>
  /// Bounds combine Location with the current Sizing values, so they follow every change of Sizing.
  /// </summary>
  public Rectangle Bounds => new(Location, new Size(Sizing.WidthValue, Sizing.HeightValue));

  public FLayoutDirection LayoutDirection { get; set; }
  public List<FlexControl> Children { get; } = new();
  public void Add(FlexControl control)
  {
    // The child must have been constructed with this control as its parent. Children itself
    // accepts duplicates.
    Always.Assert(control.Parent == this, "Parent fed into constructor was not the same!");
    Children.Add(control);
  }

  public FlexControl? Parent { get; }
  public void Draw(PaintEventArgs e)
  {
    if (e is null) return;
    if (!this.Visible) return;
    if (e.ClipRectangle.IsEmpty) return;
    this.OnPaint(e);
  }

  protected abstract bool CreateChildren();

  public void EvaluateConditionalElements() => ConditionalElements();
  protected virtual void ConditionalElements() { }
  public void EvaluatePostLayoutPass() => PostLayoutPass();
  protected virtual void PostLayoutPass() { }

  public bool InitChildren()
  {
    // Any existing child returns true at once, so CreateChildren runs only while the list is
    // empty.
    if (Children.Count > 0) return true;
    return CreateChildren();
  }

  public List<FlexControl> GetDescendants()
  {
    // Direct children come first, then each child's descendants in turn. For A with children B and
    // C, where B has child D, the result is B, C, D.
    var results = new List<FlexControl>(Children);
    foreach (var child in Children) results.AddRange(child.GetDescendants());
    return results;
  }

  public List<TType> GetDescendants<TType>() where TType : FlexControl
  {
    // Recursion also passes through children of other types, so a matching grandchild under a
    // non-matching child is still found.
    List<TType> results = Children.OfType<TType>().ToList();
    foreach (var child in Children) results.AddRange(child.GetDescendants<TType>());

    return results;
  }

  public override string ToString() => GetType().Name;

  /// <summary>
  /// The first matching case wins, so a node that fits several patterns gets the earlier control.
  /// Unlisted node types give null.
  /// </summary>
  public static FlexControl? NodeToControl(IToolbarNode data, FlexControl? parent = null, FlexiContainer? flexi = null) => data switch
  {
    ToolbarItem tool => new ToolbarIconControl(tool, parent, flexi),
    NewToolBar tab => new ToolbarTabContents(tab, parent, flexi),
    LongBandData lband => new LongBand(lband, parent, flexi),
    OrientatedDockSite docksite => new BandContainer(docksite, parent, flexi),
    FloatingDockSite floatingDockSite => new FloatingTabbedContainer(floatingDockSite, parent, flexi),
    ContainerData container => new TabbedControl(container, parent, flexi),
    NewToolbarGroup newToolbarGroup => new TabbedControl(newToolbarGroup, parent, flexi),
    _ => null
  };

  public void HideElement()
  {
    // OriginalSizing is overwritten first because the Sizing setter only records it while it is
    // unset. Without this, ResetSize would bring back the earlier visible size.
    this.OriginalSizing = FSize.Fixed(0, 0);
    this.Sizing = FSize.Fixed(0, 0);
  }
}
