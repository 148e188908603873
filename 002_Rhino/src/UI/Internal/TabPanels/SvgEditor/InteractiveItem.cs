/*
 * Wraps SVG objects as tree-grid rows and builds the tree from an SvgRelationshipTree.
 * InteractiveTreeStore walks the relationship tree from its root, creating an InteractiveItem for
 * each resolvable node and skipping defs children. It forwards each item's Invalidated event to
 * the view's workspace. Each InteractiveItem passes fill, stroke and selection through to its SVG
 * object and renders a cached thumbnail per colour mode. It also tracks a three-way visibility
 * that it pushes down to its descendants whenever it is set, and property-change notifications
 * cascade from an item to all its descendants.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class InteractiveItem : TreeGridItem, INotifyPropertyChanged
{
  public enum SvgVisibility
  {
    Visible,
    Invisible,
    HiddenByParent
  }

  public InteractiveSvgObject? Item { get; set; }

  /// <summary>
  /// When Item is not an InteractiveSvgElement or has no fill, the getter returns a NoFill and the
  /// setter does nothing. The other three paint properties follow the same rule.
  /// </summary>
  public ISFill Fill
  {
    get => GetFill(((Item as InteractiveSvgElement)?.Fill));
    set
    {
      if (Item is InteractiveSvgElement n)
      {
        n.Fill = value;
      }
    }
  }
  public ISFill Stroke
  {
    get => GetFill(((Item as InteractiveSvgElement)?.Stroke));
    set
    {
      if (Item is InteractiveSvgElement n)
      {
        n.Stroke = value;
      }
    }
  }

  public ISFill FillDark
  {
    get => GetFill(((Item as InteractiveSvgElement)?.FillDark));
    set
    {
      if (Item is InteractiveSvgElement n)
      {
        n.FillDark = value;
      }
    }
  }
  public ISFill StrokeDark
  {
    get => GetFill(((Item as InteractiveSvgElement)?.StrokeDark));
    set
    {
      if (Item is InteractiveSvgElement n)
      {
        n.StrokeDark = value;
      }
    }
  }

  private ISFill GetFill(ISFill? fill)
  {
    if (fill is not null)
    {
      return fill;
    }

    return new NoFill();
  }

  private Image? DarkImage { get; set; }
  private Image? LightImage { get; set; }


  /// <summary>
  /// Each mode's thumbnail is built on first read and then kept, so later changes to Item do not
  /// appear in an already cached image.
  /// </summary>
  public Image? Image => SvgStyles.Instance.Mode == SvgStyles.CurrentMode.LightMode ? LightImage ??= GetImage(false) : DarkImage ??= GetImage(true);

  private Image GetImage(bool darkMode)
  {
    int size = 24;
    // The document is laid out at twice the target size, 48x48, and rasterised down to 24x24.
    int bSize = size * 2;

    SvgDocument n = new(bSize, bSize, "1.1");

    // The background rectangle carries both the light and dark background colours, so it matches
    // whichever mode the bitmap is rendered in.
    n.AddElement(n, new InteractiveSvgRectangleElement(
      new SRectangle(bSize, bSize, 0, 0)
      {
        Fill = new ColorFill(SvgStyles.Instance.GetColourFromKey("Content.Background", darkMode: false)),
        FillDark = new ColorFill(SvgStyles.Instance.GetColourFromKey("Content.Background", darkMode: true)),
      }));

    if (Item is not null)
    {
      n.AddElement(n, Item);
    }


    if (SvgSerializer.Serialize(n, out string content, new SvgSerializerOptions(true, false, SvgEditorFeatures.Stable)))
    {
      return ImageResources.CreateEtoBitmap(content, size, size, darkMode);
    }

    // If serialisation fails, the row gets a blank transparent 24x24 bitmap instead of null.
    return new Bitmap(new Size(size, size), PixelFormat.Format32bppRgba);
  }

  public bool Enabled
  {
    // A root row is always enabled. Any other row is enabled only while its parent is enabled and
    // its own state is Visible, which in effect requires every ancestor to be enabled.
    get
    {
      if (RealParent is null)
      {
        return true;
      }

      if (!RealParent.Enabled)
      {
        return false;
      }

      return VisibleState == SvgVisibility.Visible;
    }
  }

  public bool Selected
  {
    get => Item?.Selected == true;
    set
    {
      // Rows without an SVG object cannot be selected; the assignment is ignored and no events
      // fire.
      if (Item is null)
      {
        return;
      }

      Item.Selected = value;
      RaisePropertyChanged(nameof(Selected));
      RaiseInvalidate();
    }
  }

  private SvgVisibility InternalVisibility { get; set; }

  public SvgVisibility VisibleState
  {
    get => InternalVisibility;
    set
    {
      // HiddenByParent still counts as visible on the SVG object; only Invisible clears
      // Item.Visible. Any state other than Visible also drops the selection.
      InternalVisibility = value;

      if (Item is not null)
      {
        Item.Visible = VisibleState != SvgVisibility.Invisible;
      }

      if (Selected && VisibleState is not SvgVisibility.Visible)
      {
        Selected = false;
      }

      // Reset the visibility of all the children
      foreach (InteractiveItem child in Children.OfType<InteractiveItem>())
      {
        // SetChildren works out each child's new state and also recurses into grandchildren.
        SetChildren(child, value);
      }

      RaisePropertyChanged(nameof(VisibleState));
      RaisePropertyChanged(nameof(Enabled));
      RaiseInvalidate();
    }
  }

  public event EventHandler? Invalidated;
  public event PropertyChangedEventHandler? PropertyChanged;

  public string Name => Item switch
  {
    InteractiveSvgGroupElement => "Group",
    InteractiveSvgDefsElement => "Properties",
    _ => Item?.Name ?? "Null",
  };

  public InteractiveItem(InteractiveSvgObject? interactive, InteractiveSvgObject? parent)
  {
    Item = interactive;
    // Embedded SVG elements start collapsed; every other row starts expanded.
    Expanded = interactive is not EmbeddedSvgElement;
    Selected = interactive?.Selected ?? false;

    // Root rows skip this step and keep the enum default, Visible. A visible object under a hidden
    // parent becomes HiddenByParent, and a hidden or missing object becomes Invisible.
    if (parent is not null)
    {
      VisibleState = interactive?.Visible switch
      {
        true when parent.Visible => SvgVisibility.Visible,
        true when !parent.Visible => SvgVisibility.HiddenByParent,
        _ => SvgVisibility.Invisible,
      };
    }

    // This handler is subscribed after the initial state is set. It forwards every named change to
    // each child, which forwards it again, so one notification reaches the whole subtree.
    PropertyChanged += (s, e) =>
    {
      if (string.IsNullOrEmpty(e?.PropertyName))
      {
        return;
      }

      foreach (ITreeGridItem child in Children)
      {
        if (child is InteractiveItem c)
        {
          c.RaisePropertyChanged(e.PropertyName);
        }
      }
    };
  }

  private void SetChildren(InteractiveItem? child, SvgVisibility newState)
  {
    if (child is null)
    {
      return;
    }

    // A child's own Invisible choice survives any change to its parent, while HiddenByParent can
    // be undone. A Visible child becomes HiddenByParent when the parent goes Invisible, and
    // returns to Visible when the parent is Visible again. Matching states fall through to
    // newState.
    SvgVisibility newChildState = child.VisibleState switch
    {
      SvgVisibility.Visible when newState == SvgVisibility.Invisible => SvgVisibility.HiddenByParent,
      SvgVisibility.Visible when newState == SvgVisibility.HiddenByParent => SvgVisibility.HiddenByParent,

      SvgVisibility.Invisible when newState == SvgVisibility.Visible => SvgVisibility.Invisible,
      SvgVisibility.Invisible when newState == SvgVisibility.HiddenByParent => SvgVisibility.Invisible,

      SvgVisibility.HiddenByParent when newState == SvgVisibility.Visible => SvgVisibility.Visible,
      SvgVisibility.HiddenByParent when newState == SvgVisibility.Invisible => SvgVisibility.HiddenByParent,

      _ => newState
    };

    child.VisibleState = newChildState;

    foreach (InteractiveItem c in child.Children.OfType<InteractiveItem>())
    {
      SetChildren(c, newChildState);
    }
  }

  public void RaiseInvalidate()
  {
    Invalidated?.Invoke(this, EventArgs.Empty);
  }
  public void RaisePropertyChanged(string name)
  {
    PropertyChanged?.Invoke(this, new(name));
  }

  private InteractiveItem? RealParent => Parent as InteractiveItem;

  private string InternalVisState => VisibleState switch
  {
    SvgVisibility.Visible => "vis",
    SvgVisibility.HiddenByParent => "hidd",
    SvgVisibility.Invisible => "invis",
    _ => "?"
  };

  private string InternalSelectedString => Selected ? "🖱\uFE0F" : "";

  /// <summary>
  /// Produces debug text such as "rect1 (hidd)", with a mouse glyph appended when the row is
  /// selected.
  /// </summary>
  public override string ToString()
  {
    return $"{Item?.Name} ({InternalVisState}{InternalSelectedString})";
  }
}
internal sealed class InteractiveTreeStore : DataStoreCollection<InteractiveItem>, ITreeGridStore<InteractiveItem>
{
  /// <summary>
  /// Creates an empty store with no workspace forwarding.
  /// </summary>
  public InteractiveTreeStore()
  {
  }
  public InteractiveTreeStore(SvgRelationshipTree tree, SvgView? view)
  {
    Update(tree);
    // Invalidations raised inside each item's constructor happen before AddValue wires that item
    // up. Only later invalidations reach the workspace.
    Invalidated += (s, e) =>
    {
      view?.Workspace?.Invalidate(true);
    };
  }
  public event EventHandler? Invalidated;

  private void Update(SvgRelationshipTree tree)
  {
    InteractiveItem? baseNode = AddValue(tree, tree.Root, null);

    if (baseNode is null)
    {
      return;
    }

    Add(baseNode);
  }

  private InteractiveItem? AddValue(SvgRelationshipTree tree, SvgNode node, InteractiveSvgObject? parent)
  {
    // A node whose id does not resolve is dropped together with its whole subtree.
    if (!tree.TryGetElementById(node.Id, out InteractiveSvgObject obj))
    {
      return null;
    }

    InteractiveItem treeItem = new(obj, parent);
    treeItem.Invalidated += Invalidate;

    IEnumerable<InteractiveItem> children = GetFilteredChildren(tree, node.Children)
      .Select(c => AddValue(tree, c, obj))
      .Where(n => n is not null)!;

    // Children are stored in reverse of the node order, so the last child in the node list appears
    // first in the grid.
    treeItem.Children.AddRange(children.Reverse());

    return treeItem;
  }

  private static List<SvgNode> GetFilteredChildren(SvgRelationshipTree tree, List<SvgNode> nodes)
  {
    List<SvgNode> allow = new();

    foreach (SvgNode n in nodes)
    {
      // Nodes that fail to resolve or are defs elements are filtered out here; the root itself
      // never passes through this filter.
      if (tree.TryGetElementById(n.Id, out ISvgObject obj) && obj is not InteractiveSvgDefsElement)
      {
        allow.Add(n);
      }
    }

    return allow;
  }

  public void PerformRecursively(Action<InteractiveItem> action)
  {
    UpdateRecursively(Items, action);
  }

  /// <summary>
  /// Walks depth-first in pre-order, visiting each item before its children.
  /// </summary>
  private static void UpdateRecursively(IEnumerable<InteractiveItem> items, Action<InteractiveItem> action)
  {
    foreach (InteractiveItem b in items)
    {
      action.Invoke(b);
      UpdateRecursively(b.Children.OfType<InteractiveItem>(), action);
    }
  }

  private void Invalidate(object? sender, EventArgs e)
  {
    Invalidated?.Invoke(this, EventArgs.Empty);
  }
}
