using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels;
using System.Linq;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class BreadCrumb : Panel
{
  /// <summary>Reference to the main browser model owning this control.</summary>
  private RuiExplorerViewModel ParentModel { get; }

  /// <summary>Returns the underlying breadcrumb model.</summary>
  public BreadCrumbViewModel Model => DataContext as BreadCrumbViewModel;

  /// <summary>Visual style for this breadcrumb segment.</summary>
  private CrumbStyle Mode { get; }

  /// <summary>Panel containing the label that gets hover and click handlers.</summary>
  private Panel NameHost { get; } = new()
  {
    Padding = new(4, 2)
  };

  /// <summary>Creates a breadcrumb for the given item in the given style.</summary>
  public BreadCrumb(RuiExplorerViewModel parentModel, PageTreeItem item, CrumbStyle mode)
  {
    this.ParentModel = parentModel;
    this.Mode = mode;

    // The view model must be set before the layout is built, because the name label binds to it
    // and ApplyStyle reads Model.IsActive.
    DataContext = new BreadCrumbViewModel(item);

    Padding = 0;
    InitialiseLayout();
    ApplyStyle();
  }

  /// <summary>True unless the breadcrumb is a ghost entry.</summary>
  private bool IsInteractive => Mode != CrumbStyle.Ghost;

  /// <summary>Builds the breadcrumb's visual structure and interaction wiring.</summary>
  private void InitialiseLayout()
  {
    var nameLabel = new Label
    {
      VerticalAlignment = VerticalAlignment.Center,
    };
    nameLabel.BindDataContext(
      a => a.Text,
      Binding.Property<BreadCrumbViewModel, PageTreeItem>(vm => vm.Item).Convert(i => i?.Name));
    NameHost.Content = nameLabel;

    // Ghost crumbs keep the default cursor so they do not look clickable; their clicks are also
    // ignored in OnNameClicked.
    NameHost.Cursor = Mode == CrumbStyle.Ghost ? Cursors.Default : Cursors.Pointer;
    NameHost.MouseEnter += (_, _) => ApplyStyle(isHovered: true);
    NameHost.MouseLeave += (_, _) => ApplyStyle(isHovered: false);

    // MouseUp rather than MouseDown, so navigation happens on release of the button.
    NameHost.MouseUp += OnNameClicked;

    var layout = new StackLayout
    {
      Orientation = Orientation.Horizontal,
      Spacing = 0,
      VerticalContentAlignment = VerticalAlignment.Center
    };

    // The current crumb gets no leading "/" separator; every other style is preceded by one.
    if (Mode != CrumbStyle.Current)
      layout.Items.Add(new StackLayoutItem(new Label { Text = "/", TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center }, VerticalAlignment.Center));

    layout.Items.Add(new StackLayoutItem(NameHost, VerticalAlignment.Center));

    Content = layout;
  }

  /// <summary>Applies theme and hover styling to all visible crumb labels.</summary>
  private void ApplyStyle(bool isHovered = false)
  {
    // Ghost and Disabled always use the disabled colour, even when their item is active; only
    // other styles show the highlight.
    var color = Mode switch
    {
      CrumbStyle.Ghost or CrumbStyle.Disabled => ToolbarSettings.Instance.Style.DisabledText,
      _ when Model.IsActive => ToolbarSettings.Instance.Style.HighlightedText,
      _ => ToolbarSettings.Instance.Style.Text
    };
    var baseStyle = Mode == CrumbStyle.Ghost ? FontStyle.Italic : FontStyle.None;
    // Underline on hover only for interactive crumbs, so a ghost entry never looks like a link.
    var fontDecorations = isHovered && IsInteractive ? FontDecoration.Underline : FontDecoration.None;

    // Only direct Label children are restyled; labels nested inside NameHost or the StackLayout
    // are not matched here.
    foreach (var label in Children.OfType<Label>())
    {
      label.TextColor = color;
      // A new Font is built each time because style and decoration are set through the
      // constructor, keeping the existing family and size.
      label.Font = new(label.Font.Family, label.Font.Size, baseStyle, fontDecorations);
    }
  }

  /// <summary>Handles left-clicks on breadcrumb parts to navigate the library.</summary>
  private void OnNameClicked(object sender, MouseEventArgs e)
  {
    if (!IsInteractive)
      return;
    if (e.Buttons != MouseButtons.Primary)
      return;
    // An empty crumb has nothing to navigate to, so the click is dropped.
    if (Model.Item == null)
      return;

    // Selection is cleared before changing page and then set to the new page's current item, so no
    // selection from the old page survives the switch.
    ParentModel.Instance?.UIState?.Clear();
    ParentModel.SetActivePageItem(Model.Item);
    ParentModel.Instance?.UIState?.SetSelected(ParentModel.CurrentPage?.Context?.Current);
  }
}
