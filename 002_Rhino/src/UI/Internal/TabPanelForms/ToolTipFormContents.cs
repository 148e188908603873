/*
 * Builds the body of a tool tip. Each ToolTipRow shows one binding as a row of cells: modifier
 * text, a mouse icon, the message, an empty cell, the shortcut and the alias. ToolTipFormContents
 * stacks these inside a rounded panel: a main table of two rows (left-button icon, then right), a
 * divider, a second table of two more rows, and a wrapping information label. Callers reach the
 * two tables through RowContainer and ExtraRowContainer, which look them up by ID, and fill each
 * row through PushData.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.TabPanelForms;

internal class ToolTipRow : TableRow
{
  const string LeftMouseButton = @"Rhino.UI.Resources.left_mouse_button.svg";
  const string RightMouseButton = @"Rhino.UI.Resources.right_mouse_button.svg";
  const string LeftMouseButtonDarkmode = @"Rhino.UI.Resources.left_mouse_button_darkmode.svg";
  const string RightMouseButtonDarkmode = @"Rhino.UI.Resources.right_mouse_button_darkmode.svg";

  private bool PrivateVisible { get; set; }
  /// <summary>
  /// Hides TableRow.Visible and passes the value on to the cells. Shortcut and alias show only when
  /// the global tool tip setting allows them, the row is visible and their text is non-empty. Their
  /// text must therefore be set before this property is set, which is the order PushData uses.
  /// </summary>
  public new bool Visible
  {
    get => PrivateVisible;
    set
    {
      PrivateVisible = value;
      MouseModifiers.Visible = value;
      MouseIcon.Visible = value;
      Label.Visible = value;
      Shortcut.Visible = (TabPanels.ToolbarSettings.Instance.ToolTips.IncludeShortcut) & value && !string.IsNullOrEmpty(Shortcut.Text);
      Alias.Visible = (TabPanels.ToolbarSettings.Instance.ToolTips.IncludeAlias) & value && !string.IsNullOrEmpty(Alias.Text);
    }
  }

  public Label MouseModifiers { get; }
  public ImageView MouseIcon { get; }
  public Label Label { get; }
  public Label Shortcut { get; }
  public Label Alias { get; }

  /// <summary>
  /// The icon side is fixed at construction by the left flag. Every cell starts hidden, so a row
  /// shows nothing until PushData sets Visible.
  /// </summary>
  public ToolTipRow(bool left)
  {
    MouseModifiers = new Label
    {
      Height = 20, Width = -1, Wrap = WrapMode.None,
      VerticalAlignment = VerticalAlignment.Center,
      TextAlignment = TextAlignment.Left, Visible = false
    };
    MouseIcon = new ImageView {Height = 16, Width = 10, Visible = false};
    Label = new Label
    {
      Height = 20, Width = -1, Wrap = WrapMode.None,
      VerticalAlignment = VerticalAlignment.Center,
      TextAlignment = TextAlignment.Left, Visible = false,
    };
    Shortcut = new Label
    {
      Height = 20, Width = -1, Wrap = WrapMode.None,
      VerticalAlignment = VerticalAlignment.Center,
      TextAlignment = TextAlignment.Left, Visible = false
    };
    Alias = new Label
    {
      Height = 20, Width = -1, Wrap = WrapMode.None,
      VerticalAlignment = VerticalAlignment.Center,
      TextAlignment = TextAlignment.Right, Visible = false,
    };
    Cells.Add(MouseModifiers);
    Cells.Add(MouseIcon);
    Cells.Add(Label);
    // Empty cell between the message and the shortcut columns.
    Cells.Add(null);
    Cells.Add(Shortcut);
    Cells.Add(Alias);
    SetIcons(left);
  }

  /// <summary>
  /// Empties the texts only; visibility and the icon are left as they were.
  /// </summary>
  internal void Clear()
  {
    MouseModifiers.Text = string.Empty;
    Label.Text = string.Empty;
    Shortcut.Text = string.Empty;
    Alias.Text = string.Empty;
  }

  /// <summary>
  /// Icons are created lazily and kept per side and theme, so later SetIcons calls reuse them. Dark
  /// mode is read on every call, so calling again after a theme change swaps the image.
  /// </summary>
  private Icon DarkLeft { get; set; }
  private Icon LightLeft { get; set; }
  private Icon DarkRight { get; set; }
  private Icon LightRight { get; set; }

  public void SetIcons(bool left)
  {
    int width = 10;
    int height = 16;

    if (left)
    {
      MouseIcon.Image = HostUtils.RunningInDarkMode
        ? DarkLeft ??= ImageResources.CreateEtoIcon(LeftMouseButtonDarkmode, typeof(ImageResources).Assembly, width, height, false)
        : LightLeft ??= ImageResources.CreateEtoIcon(LeftMouseButton, typeof(ImageResources).Assembly, width, height, false);
    }
    else
    {
      MouseIcon.Image = HostUtils.RunningInDarkMode
        ? DarkRight ??= ImageResources.CreateEtoIcon(RightMouseButtonDarkmode, typeof(ImageResources).Assembly, width, height, false)
        : LightRight ??= ImageResources.CreateEtoIcon(RightMouseButton, typeof(ImageResources).Assembly, width, height, false);
    }
  }

  /// <summary>
  /// Returns before touching any cell when the message is null or empty, so the row keeps its
  /// previous texts and visibility.
  /// </summary>
  internal void PushData(ToolTipForm.ToolTipPairing pairing)
  {
    var content = pairing.Message;
    // Key text plus a button suffix; for example Keys.None with ShortcutButtons Alternate gives "
    // RMB".
    var shortcut = (pairing.Shortcut == Keys.None ? string.Empty : pairing.Shortcut.ToShortcutString(" ")) +
      (pairing.ShortcutButtons switch
        {
          MouseButtons.Primary => " LMB",
          MouseButtons.Alternate => " RMB",
          MouseButtons.Middle => " MMB",
          _ => ""
        }
      );
    var label = string.Empty;
    if (pairing.Alias is not null)
      label = $"   {pairing.Alias.Alias}";
    string mouseModifiers = pairing.MouseModifiers == Keys.None ? string.Empty : pairing.MouseModifiers.ToShortcutString(" ");
    if (string.IsNullOrEmpty(content))
      return;

    // Removes any literal "None" left in the formatted key strings.
    shortcut = shortcut.Replace("None", string.Empty);
    mouseModifiers = mouseModifiers.Replace("None", string.Empty);
    // A trailing " +" makes the modifiers read as a prefix to the mouse icon cell that follows.
    if (!string.IsNullOrEmpty(mouseModifiers))
      mouseModifiers += " +";
    if (TabPanels.ToolbarSettings.Instance.ToolTips.TitleCase)
      content = ToolTipForm.TitleCaseString(content);
    MouseModifiers.Text = mouseModifiers;
    Label.Text = content;
    // The macOS font is swapped before the text is measured below, so the row height comes from
    // that font.
    if (HostUtils.RunningOnOSX)
      Label.Font = Resources.EtoFonts.SmallFont;
    Shortcut.Text = shortcut;
    Alias.Text = label;
    Visible = true;
    // Runs after Visible = true and overrides the icon visibility that setter chose: the icon
    // shows only when some button is set.
    MouseIcon.Visible = (uint)pairing.Buttons != 0;
    var height = Label.Font.MeasureString(content);
    // Heights above 25 are used as measured (32.6 becomes 32); anything up to 25, such as 24,
    // falls back to 20. All four text cells share this height.
    int buttonSize = height.Height > 25 ? (int)height.Height : 20;
    MouseModifiers.Height = buttonSize;
    Label.Height = buttonSize;
    Shortcut.Height = buttonSize;
    Alias.Height = buttonSize;
  }
}

internal sealed class ToolTipFormContents : RoundedPanel
{
  private DynamicLayout Layout { get; }
  public Drawable Divider { get; }

  private static IToolbarSettings TS => ToolbarSettings.Instance;

  private TableLayout ExtraShortcuts { get; }
  public Label ExtraInformation { get; }

  public ToolTipFormContents() : base (2)
  {
    Layout = new DynamicLayout();
    // Hidden by default; its 9-pixel height gives room for the line drawn in Paint.
    Divider = new Drawable {Height = 9, Visible = false};

    ExtraShortcuts = new TableLayout { Spacing = new Size(4, 0), Padding = HostUtils.RunningOnOSX ? new Padding(3, 0) : new Padding(5, 0), ID = "extra-layout" };
    ExtraShortcuts.Rows.Add(new ToolTipRow(true));
    ExtraShortcuts.Rows.Add(new ToolTipRow(false));

    ExtraInformation = new Label
    {
      Wrap = WrapMode.Word,
      VerticalAlignment = VerticalAlignment.Center,
      TextAlignment = TextAlignment.Left,
      Visible = false,
    };

    Padding = Padding.Empty;
    // Draws one horizontal line through the vertical middle of the clip rectangle in the border
    // colour, and nothing when the height or the clip area is empty.
    Divider.Paint += (s, e) =>
    {
      if (Divider.Height <= 0)
        return;
      var r = e.ClipRectangle;
      if (r.IsEmpty)
        return;
      e.Graphics.DrawLine(TS.Style.Border, r.MiddleLeft, r.MiddleRight);
    };
    InitLayout();

    FillColor = TS.Style.FrameBackground;
  }

  private void InitLayout()
  {
    Layout.BeginVertical(new Padding(4, 4, 6, 4), new Size(4, 0), true, true);
    // The "layout" ID is what RowContainer looks up, and "extra-layout" is what ExtraRowContainer
    // looks up, so renaming either breaks those lookups.
    var toolTips = new TableLayout { Spacing = new Size(4, 0), ID = "layout" };
    toolTips.Rows.Add(new ToolTipRow(true));
    toolTips.Rows.Add(new ToolTipRow(false));
    Layout.Add(toolTips, true, true);
    Layout.AddSeparateRow(Divider);
    Layout.AddSeparateRow(ExtraShortcuts);
    Layout.AddSeparateRow(ExtraInformation);

    Layout.EndVertical();
    Content = Layout;
    BackgroundColor = Colors.Transparent;
  }

  public TableLayout RowContainer()
  {
    return FindChild<TableLayout>("layout");
  }

  public TableLayout ExtraRowContainer()
  {
    return FindChild<TableLayout>("extra-layout");
  }
}
