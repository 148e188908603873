/*
 * Provides a panel with two colour pickers, one for display and one for print, each choosing a
 * source mode (by layer, by object, an explicit colour and so on), with an optional lock that
 * copies the display settings into the print side. Public setters and the two pickers'
 * ValueChanged handlers all write the same mode, explicit-colour and resolved-colour fields, then
 * push them back into the pickers through UpdateButtons. m_internal_update stops the pickers' own
 * change events from feeding back into the handlers while that happens. Each setter raises
 * PropertyChanged after its state is consistent, and the link is switched on or off automatically
 * from ColorsMatch. Layout is rebuilt when mode or visibility flags change and trimmed by width on
 * every resize.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using static Rhino.UI.Localization;
using Rhino.Resources;
using System.ComponentModel;
using Convert = System.Convert;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Localized labels shared by the picker, its headers and its picker buttons, each looked up once
  /// by text and resource id when the class is first used.
  /// </summary>
  internal static class DisplayAndPrintColorStrings
  {
    internal static readonly string ByLayer = LocalizeString("By Layer", 2514);
    internal static readonly string ByObject = LocalizeString("By Object", 4419);
    internal static readonly string ByParent = LocalizeString("By Parent", 2149);
    internal static readonly string HatchPatternColor = LocalizeString("By Pattern Color", 4973);
    internal static readonly string Viewport = LocalizeString("Viewport", 4420);
    internal static readonly string None = LocalizeString("None", 4421);
    internal static readonly string Black = LocalizeString("Black", 4422);
    internal static readonly string White = LocalizeString("White", 4423);
    internal static readonly string Red = LocalizeString("Red", 4480);
    internal static readonly string Yellow = LocalizeString("Yellow", 4481);
    internal static readonly string Green = LocalizeString("Green", 4482);
    internal static readonly string Cyan = LocalizeString("Cyan", 4483);
    internal static readonly string Blue = LocalizeString("Blue", 4484);
    internal static readonly string Magenta = LocalizeString("Magenta", 4485);
    internal static readonly string OtherColor = LocalizeString("Other Color...", 4486);
    internal static readonly string Varies = LocalizeString("(varies)", 337);
    internal static readonly string SyncPrint = LocalizeString("Sync Print Color", 4487);
    internal static readonly string DisplayColor = LocalizeString("Display Color", 4488);
    internal static readonly string PrintColor = LocalizeString("Print Color", 4489);
    internal static readonly string Display = LocalizeString("Display", 4490);
    internal static readonly string Print = LocalizeString("Print", 4491);
  }

  /// <summary>
  /// Shows a display picker and, in Dual mode, a print picker, with a lock button between them that
  /// controls LinkPrintToDisplay.
  /// </summary>
  public class DisplayAndPrintColorPicker : Panel, INotifyPropertyChanged
  {
    private readonly ImageView m_display_icon;
    private readonly DisplayAndPrintColorPickerButton m_display_picker;
    private readonly DisplayAndPrintColorLockButton m_lock_button;
    private readonly ImageView m_print_icon;
    private readonly DisplayAndPrintColorPickerButton m_print_picker;
    private readonly TableLayout m_table;
    private readonly Label m_header_display_label;
    private readonly Label m_header_print_label;
    private Icon m_blocks;
    private Icon m_block_def;
    private Icon m_display;
    private Icon m_hatch_pattern;
    private Icon m_layers;
    private Icon m_print;
    private Icon m_viewport;

    /// <summary>
    /// The explicit colour only counts while the matching source mode is Color; the resolved colour
    /// is what that mode produces, supplied by the caller for the other modes.
    /// </summary>
    private Color m_display_color;
    private Color m_display_resolved_color;
    private Color m_print_color;
    private Color m_print_resolved_color;

    private DisplayAndPrintColorPickerMode m_picker_mode;
    private DisplayAndPrintColorSourceMode m_display_source_mode;
    private DisplayAndPrintColorSourceMode m_print_source_mode;

    /// <summary>
    /// Set while this class writes into the pickers, so OnDisplayPickerValueChanged and
    /// OnPrintPickerValueChanged ignore the echoes.
    /// </summary>
    private bool m_internal_update;
    private bool m_is_modified;
    private bool m_link_print_to_display;
    /// <summary>
    /// Widths in pixels: below 130 the lock button is hidden, below 90 the dropdown arrows are
    /// dropped too.
    /// </summary>
    private const int c_compact_threshold = 130;
    private const int c_tiny_threshold = 90;
    private bool m_show_column_headers;
    private bool m_show_link_button;
    bool m_show_side_icons = true;
    private bool m_display_varies;
    private bool m_print_varies;

    public DisplayAndPrintColorPicker()
    {
      BackgroundColor = Colors.Transparent;

      m_display_icon = new ImageView { Size = new Size(12, 12), BackgroundColor = Colors.Transparent };

      m_print_icon = new ImageView { Size = new Size(14, 14), BackgroundColor = Colors.Transparent };

      m_display_picker = new DisplayAndPrintColorPickerButton
      {
        Role = ColorPickerButtonRole.Display,
        Label = DisplayAndPrintColorStrings.DisplayColor,
      };
      m_display_picker.ValueChanged += OnDisplayPickerValueChanged;

      m_print_picker = new DisplayAndPrintColorPickerButton
      {
        Role = ColorPickerButtonRole.Print,
        Label = DisplayAndPrintColorStrings.PrintColor,
      };
      m_print_picker.ValueChanged += OnPrintPickerValueChanged;
      // The lambdas read the fields when the picker calls them, so each picker always sees the
      // other side's current mode and colour.
      m_display_picker.GetSiblingState = () => (m_print_source_mode, m_print_color);
      m_print_picker.GetSiblingState = () => (m_display_source_mode, m_display_color);
      m_display_picker.GetLockState = () => m_link_print_to_display;
      // Toggling the lock from the display picker goes through the LinkPrintToDisplay setter, so
      // print values are copied and events raised as for any other change.
      m_display_picker.OnLockToggled = locked => LinkPrintToDisplay = locked;

      m_lock_button = new DisplayAndPrintColorLockButton();
      m_lock_button.Click += OnLockButtonClick;

      m_header_display_label = new Label { Text = DisplayAndPrintColorStrings.Display, TextAlignment = TextAlignment.Center, Visible = false };
      m_header_print_label = new Label { Text = DisplayAndPrintColorStrings.Print, TextAlignment = TextAlignment.Center, Visible = false };

      m_table = new TableLayout();
      m_table.Spacing = new Size(4, 0);
      m_table.Padding = new Padding(0);
      m_table.BackgroundColor = Colors.Transparent;
      Content = m_table;

      m_picker_mode = DisplayAndPrintColorPickerMode.Dual;
      m_display_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
      m_print_source_mode = DisplayAndPrintColorSourceMode.ByLayer;
      m_display_color = Colors.Black;
      m_print_color = Colors.Black;
      // Both sides start as ByLayer, whose resolved colour is unknown until the caller sets it, so
      // the theme background is used until then.
      m_display_resolved_color = ThemeSettings.Content.Background;
      m_print_resolved_color = ThemeSettings.Content.Background;
      // Both sides start as ByLayer, so ColorsMatch is true and the control starts linked.
      m_link_print_to_display = ColorsMatch();

      RebuildLayout();
      UpdateButtons();
      UpdateLockState();

      // Dynamic sizing: drop optional elements at narrow widths
      SizeChanged += (_, _) => UpdateCompactState();
    }

    /// <summary>
    /// A width of 0 (not yet laid out) counts as neither tiny nor compact, so nothing is dropped
    /// before the first real size. At width 100 the arrows stay (100 is not below 90) but the lock
    /// hides (100 is below 130).
    /// </summary>
    private void UpdateCompactState()
    {
      var w = Width;
      var tiny = w > 0 && w < c_tiny_threshold;
      var compact = w > 0 && w < c_compact_threshold;

      m_display_picker.DrawArrow = !tiny;
      m_print_picker.DrawArrow = !tiny;

      // ShowLinkButton still decides first; a narrow width can only hide the lock, never show it.
      var should_show_lock = m_show_link_button && !compact;
      if (m_lock_button.Visible != should_show_lock)
        m_lock_button.Visible = should_show_lock;

      m_display_picker.Invalidate();
      m_print_picker.Invalidate();
    }

    /// <summary>
    /// Switching mode changes the number of columns, so the table is rebuilt and the print picker's
    /// enabled state recomputed.
    /// </summary>
    public DisplayAndPrintColorPickerMode PickerMode
    {
      get => m_picker_mode;
      set
      {
        if (m_picker_mode == value) return;
        m_picker_mode = value;
        RebuildLayout();
        UpdateLockState();
        RaisePropertyChanged(nameof(PickerMode));
      }
    }

    public DisplayAndPrintColorSourceMode DisplaySourceMode
    {
      get => m_display_source_mode;
      set
      {
        if (m_display_source_mode == value) return;
        m_display_source_mode = value;
        // In Color mode the resolved colour is the explicit colour itself; other modes keep the
        // last resolved colour until the caller sets one.
        if (value == DisplayAndPrintColorSourceMode.Color)
          m_display_resolved_color = m_display_color;
        // The source mode and resolved colour are mirrored here; colours are already equal while
        // linked, so ColorsMatch keeps holding.
        if (m_link_print_to_display)
        {
          m_print_source_mode = value;
          m_print_resolved_color = m_display_resolved_color;
        }
        UpdateButtons();
        RaisePropertyChanged(nameof(DisplaySourceMode));
        if (value == DisplayAndPrintColorSourceMode.Color)
          RaisePropertyChanged(nameof(DisplayResolvedColor));
        if (m_link_print_to_display)
          RaisePropertyChanged(nameof(PrintSourceMode));
        // Changing display mode while unlinked can make both sides equal again, for example both
        // ByObject, which turns the link back on and copies display into print.
        if (!m_link_print_to_display && ColorsMatch())
          LinkPrintToDisplay = true;
      }
    }

    public Color DisplayColor
    {
      get => m_display_color;
      set
      {
        if (m_display_color == value) return;
        m_display_color = value;
        if (m_display_source_mode == DisplayAndPrintColorSourceMode.Color)
          m_display_resolved_color = value;
        // While linked, print follows display exactly, so the link stays valid without calling
        // ColorsMatch.
        if (m_link_print_to_display)
        {
          m_print_color = m_display_color;
          m_print_resolved_color = m_display_resolved_color;
        }
        UpdateButtons();
        RaisePropertyChanged(nameof(DisplayColor));
        if (m_display_source_mode == DisplayAndPrintColorSourceMode.Color)
          RaisePropertyChanged(nameof(DisplayResolvedColor));
        if (m_link_print_to_display)
        {
          RaisePropertyChanged(nameof(PrintColor));
          RaisePropertyChanged(nameof(PrintResolvedColor));
        }
        if (!m_link_print_to_display && ColorsMatch())
          LinkPrintToDisplay = true;
      }
    }

    /// <summary>
    /// Resolved colours are not compared by ColorsMatch, so this setter never changes the link
    /// state.
    /// </summary>
    public Color DisplayResolvedColor
    {
      get => m_display_resolved_color;
      set
      {
        if (m_display_resolved_color == value) return;
        m_display_resolved_color = value;
        if (m_link_print_to_display)
          m_print_resolved_color = value;
        UpdateButtons();
        RaisePropertyChanged(nameof(DisplayResolvedColor));
        if (m_link_print_to_display)
          RaisePropertyChanged(nameof(PrintResolvedColor));
      }
    }

    /// <summary>
    /// Print changes never flow back to display. If linked and the new mode differs from display's,
    /// the link breaks; if unlinked and the sides now match, the link is restored and print is
    /// overwritten from display.
    /// </summary>
    public DisplayAndPrintColorSourceMode PrintSourceMode
    {
      get => m_print_source_mode;
      set
      {
        if (m_print_source_mode == value) return;
        m_print_source_mode = value;
        if (value == DisplayAndPrintColorSourceMode.Color)
          m_print_resolved_color = m_print_color;
        UpdateButtons();
        RaisePropertyChanged(nameof(PrintSourceMode));
        if (m_link_print_to_display && !ColorsMatch())
          LinkPrintToDisplay = false;
        else if (!m_link_print_to_display && ColorsMatch())
          LinkPrintToDisplay = true;
      }
    }

    /// <summary>
    /// Same link rules as PrintSourceMode. In Color mode, changing only the explicit print colour
    /// to differ from display's breaks the link.
    /// </summary>
    public Color PrintColor
    {
      get => m_print_color;
      set
      {
        if (m_print_color == value) return;
        m_print_color = value;
        if (m_print_source_mode == DisplayAndPrintColorSourceMode.Color)
        {
          m_print_resolved_color = value;
          RaisePropertyChanged(nameof(PrintResolvedColor));
        }
        UpdateButtons();
        RaisePropertyChanged(nameof(PrintColor));
        if (m_link_print_to_display && !ColorsMatch())
          LinkPrintToDisplay = false;
        else if (!m_link_print_to_display && ColorsMatch())
          LinkPrintToDisplay = true;
      }
    }

    /// <summary>
    /// Sets only the print-side resolved colour; linking and display are untouched.
    /// </summary>
    public Color PrintResolvedColor
    {
      get => m_print_resolved_color;
      set
      {
        if (m_print_resolved_color == value) return;
        m_print_resolved_color = value;
        UpdateButtons();
        RaisePropertyChanged(nameof(PrintResolvedColor));
      }
    }

    /// <summary>
    /// Turning the link on copies all three display values into print. Turning it off leaves print
    /// as it is and only updates the lock button.
    /// </summary>
    public bool LinkPrintToDisplay
    {
      get => m_link_print_to_display;
      set
      {
        if (m_link_print_to_display == value) return;
        m_link_print_to_display = value;
        if (value)
        {
          m_print_source_mode = m_display_source_mode;
          m_print_color = m_display_color;
          m_print_resolved_color = m_display_resolved_color;
          UpdateButtons();
          RaisePropertyChanged(nameof(PrintSourceMode));
          RaisePropertyChanged(nameof(PrintColor));
          RaisePropertyChanged(nameof(PrintResolvedColor));
        }
        UpdateLockState();
        RaisePropertyChanged(nameof(LinkPrintToDisplay));
      }
    }

    public bool ShowLinkButton
    {
      get => m_show_link_button;
      set
      {
        if (m_show_link_button == value) return;
        m_show_link_button = value;
        RebuildLayout();
        RaisePropertyChanged(nameof(ShowLinkButton));
      }
    }

    public bool ShowSideIcons
    {
      get => m_show_side_icons;
      set
      {
        if (m_show_side_icons == value) return;
        m_show_side_icons = value;
        RebuildLayout();
        RaisePropertyChanged(nameof(ShowSideIcons));
      }
    }

    public bool ShowColumnHeaders
    {
      get => m_show_column_headers;
      set
      {
        if (m_show_column_headers == value) return;
        m_show_column_headers = value;
        RebuildLayout();
        RaisePropertyChanged(nameof(ShowColumnHeaders));
      }
    }

    /// <summary>
    /// These option setters go to both pickers; each getter reports only the display picker's
    /// value.
    /// </summary>
    public bool ShowByLayer
    {
      get => m_display_picker.ShowByLayer;
      set { m_display_picker.ShowByLayer = value; m_print_picker.ShowByLayer = value; }
    }

    public bool ShowByObject
    {
      get => m_display_picker.ShowByObject;
      set { m_display_picker.ShowByObject = value; m_print_picker.ShowByObject = value; }
    }

    public bool ShowByParent
    {
      get => m_display_picker.ShowByParent;
      set { m_display_picker.ShowByParent = value; m_print_picker.ShowByParent = value; }
    }

    public bool UseHatchPatternForByObject
    {
      get => m_display_picker.UseHatchPatternForByObject;
      set { m_display_picker.UseHatchPatternForByObject = value; m_print_picker.UseHatchPatternForByObject = value; }
    }

    /// <summary>
    /// The Display/Print variants set one picker only, while ShowViewport and ShowNone set both and
    /// read back the display picker.
    /// </summary>
    public bool DisplayShowViewport
    {
      get => m_display_picker.ShowViewport;
      set => m_display_picker.ShowViewport = value;
    }

    public bool PrintShowViewport
    {
      get => m_print_picker.ShowViewport;
      set => m_print_picker.ShowViewport = value;
    }
    
    public bool ShowViewport
    {
      get => m_display_picker.ShowViewport;
      set { m_display_picker.ShowViewport = value; m_print_picker.ShowViewport = value; }
    }
    
    public bool DisplayShowNone
    {
      get => m_display_picker.ShowNone;
      set => m_display_picker.ShowNone = value;
    }

    public bool PrintShowNone
    {
      get => m_print_picker.ShowNone;
      set => m_print_picker.ShowNone = value;
    }
    
    public bool ShowNone
    {
      get => m_display_picker.ShowNone;
      set { m_display_picker.ShowNone = value; m_print_picker.ShowNone = value; }
    }

    public bool IsModified
    {
      get => m_is_modified;
      set
      {
        if (m_is_modified == value) return;
        m_is_modified = value;
        m_display_picker.IsModified = value;
        m_print_picker.IsModified = value;
        RaisePropertyChanged(nameof(IsModified));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Marks the display side as holding mixed values; the flag is only passed to the display
    /// picker and does not affect linking.
    /// </summary>
    public bool DisplayVaries
    {
      get => m_display_varies;
      set
      {
        if (m_display_varies == value) return;
        m_display_varies = value;
        m_display_picker.Varies = value;
        RaisePropertyChanged(nameof(DisplayVaries));
      }
    }

    public bool PrintVaries
    {
      get => m_print_varies;
      set
      {
        if (m_print_varies == value) return;
        m_print_varies = value;
        m_print_picker.Varies = value;
        RaisePropertyChanged(nameof(PrintVaries));
      }
    }

    /// <summary>
    /// Icons load here rather than in the constructor, and the theme subscription is paired with
    /// the removal in OnUnLoad so an unloaded control is not kept alive by the static event.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      LoadIcons();
      ThemeSettings.ThemeChanged += OnThemeChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      ThemeSettings.ThemeChanged -= OnThemeChanged;
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);
      m_display_picker.Enabled = Enabled;
      // The print picker is only enabled in Dual mode, where it is also visible.
      m_print_picker.Enabled = Enabled && m_picker_mode == DisplayAndPrintColorPickerMode.Dual;
    }

    /// <summary>
    /// Work is deferred to the UI thread. By the time it runs the control may have been removed or
    /// unloaded, so in that case it does nothing.
    /// </summary>
    private void OnThemeChanged(object sender, EventArgs e)
    {
      var ctl = this;
      Application.Instance.AsyncInvoke(() =>
      {
        if (ctl.Parent == null || !ctl.Loaded)
          return;
        LoadIcons();
        m_display_picker.Invalidate();
        m_print_picker.Invalidate();
      });
    }

    /// <summary>
    /// Handles a user edit in the display picker. The old field values are compared with the
    /// picker's new ones so only the properties that really changed are reported.
    /// </summary>
    private void OnDisplayPickerValueChanged(object sender, EventArgs e)
    {
      if (m_internal_update) return;
      m_internal_update = true;

      // Snapshot picker values to detect which ones changed
      var next_display_source_mode = m_display_picker.SourceMode;
      var next_display_color = m_display_picker.ExplicitColor;
      var next_display_resolved_color = m_display_picker.ResolvedColor;

      var source_changed = m_display_source_mode != next_display_source_mode;
      var color_changed = m_display_color != next_display_color;
      var resolved_changed = m_display_resolved_color != next_display_resolved_color;

      m_display_source_mode = next_display_source_mode;
      m_display_color = next_display_color;
      m_display_resolved_color = next_display_resolved_color;

      // The picker's resolved colour is overridden in Color mode so the resolved colour always
      // equals the explicit one there.
      if (m_display_source_mode == DisplayAndPrintColorSourceMode.Color)
        m_display_resolved_color = m_display_color;
      // While linked, print takes the same values, so the link survives any display edit.
      if (m_link_print_to_display)
      {
        m_print_source_mode = m_display_source_mode;
        m_print_color = m_display_color;
        m_print_resolved_color = m_display_resolved_color;
      }
      UpdateButtons();
      // The flag is cleared before events are raised, so subscribers see finished state and a
      // later picker change is processed again.
      m_internal_update = false;

      if (source_changed)
        RaisePropertyChanged(nameof(DisplaySourceMode));
      if (color_changed)
        RaisePropertyChanged(nameof(DisplayColor));
      // DisplayResolvedColor is also reported when only the explicit colour changed in Color mode,
      // because the override above moved it too.
      if (resolved_changed || (m_display_source_mode == DisplayAndPrintColorSourceMode.Color && color_changed))
        RaisePropertyChanged(nameof(DisplayResolvedColor));
      // While linked, all three print properties are reported even if their values happened not to
      // change.
      if (m_link_print_to_display)
      {
        RaisePropertyChanged(nameof(PrintSourceMode));
        RaisePropertyChanged(nameof(PrintColor));
        RaisePropertyChanged(nameof(PrintResolvedColor));
      }
    }

    /// <summary>
    /// Handles a user edit in the print picker. Any such edit while linked breaks the link, even if
    /// the result still matches display, and this handler never restores the link.
    /// </summary>
    private void OnPrintPickerValueChanged(object sender, EventArgs e)
    {
      if (m_internal_update) return;
      m_internal_update = true;

      var was_linked = m_link_print_to_display;
      var next_print_source_mode = m_print_picker.SourceMode;
      var next_print_color = m_print_picker.ExplicitColor;
      var next_print_resolved_color = m_print_picker.ResolvedColor;

      var source_changed = m_print_source_mode != next_print_source_mode;
      var color_changed = m_print_color != next_print_color;
      var resolved_changed = m_print_resolved_color != next_print_resolved_color;

      m_print_source_mode = next_print_source_mode;
      m_print_color = next_print_color;
      m_print_resolved_color = next_print_resolved_color;

      if (m_print_source_mode == DisplayAndPrintColorSourceMode.Color)
        m_print_resolved_color = m_print_color;
      if (was_linked)
      {
        m_link_print_to_display = false;
        UpdateLockState();
      }

      UpdateButtons();
      m_internal_update = false;

      // LinkPrintToDisplay is reported before the value events, so listeners know print is now
      // independent when they see the new print values.
      if (was_linked)
        RaisePropertyChanged(nameof(LinkPrintToDisplay));
      if (source_changed)
        RaisePropertyChanged(nameof(PrintSourceMode));
      if (color_changed)
        RaisePropertyChanged(nameof(PrintColor));
      if (resolved_changed)
        RaisePropertyChanged(nameof(PrintResolvedColor));
    }

    private void OnLockButtonClick(object sender, EventArgs e)
    {
      LinkPrintToDisplay = !LinkPrintToDisplay;
    }

    /// <summary>
    /// Rebuilds the table from scratch: an optional header row and one picker row. The display
    /// picker and print picker cells are the scaled cells, so in Dual mode they share the spare
    /// width.
    /// </summary>
    private void RebuildLayout()
    {
      if (m_table == null) return;

      m_table.Rows.Clear();
      var dual = m_picker_mode == DisplayAndPrintColorPickerMode.Dual;

      // Optional header row
      if (m_show_column_headers)
      {
        // The header row keeps its height, so any extra height goes to the picker row.
        var header_row = new TableRow { ScaleHeight = false };

        // When we have icons, pad the label rows to match the horizontal scale to the rows below 
        if (m_show_side_icons)
          header_row.Cells.Add(new TableCell(new Panel { Size = new Size(12, 1), BackgroundColor = Colors.Transparent }));
        
        header_row.Cells.Add(new TableCell(m_header_display_label, true));
        // The empty cell fills the lock button's column so the print header stays over the print
        // picker.
        header_row.Cells.Add(new TableCell(null));

        if (dual)
        {
          if (m_show_side_icons)
            header_row.Cells.Add(new TableCell(new Panel { Size = new Size(14, 1), BackgroundColor = Colors.Transparent }));
          
          header_row.Cells.Add(new TableCell(m_header_print_label, true));
        }  

        m_table.Rows.Add(header_row);
      }

      var row = new TableRow();

      if (m_show_side_icons)
        row.Cells.Add(new TableCell(m_display_icon));

      row.Cells.Add(new TableCell(m_display_picker, true));
      // The lock cell is always added; only the lock's visibility changes, so the column count is
      // the same whichever way ShowLinkButton is set.
      row.Cells.Add(new TableCell(m_lock_button));

      if (dual)
      {
        if (m_show_side_icons)
          row.Cells.Add(new TableCell(m_print_icon));

        row.Cells.Add(new TableCell(m_print_picker, true));
      }        

      m_table.Rows.Add(row);

      m_header_display_label.Visible = m_show_column_headers;
      m_header_print_label.Visible = m_show_column_headers && dual;
      m_display_icon.Visible = m_show_side_icons;
      m_print_icon.Visible = m_show_side_icons && dual;
      // This follows the flag alone; UpdateCompactState then hides the lock again if the control
      // is narrow.
      m_lock_button.Visible = m_show_link_button;
      m_print_picker.Visible = dual;
      // Reapplies the width rules, since this line and the visibility lines above it reset what
      // the last resize set.
      UpdateCompactState();
    }

    /// <summary>
    /// Loads the icon set matching the current light or dark mode and hands it to both pickers.
    /// Viewport and the display side icon use the same resource at 16 and 12 pixels.
    /// </summary>
    private void LoadIcons()
    {
      var ctheme = Rhino.Runtime.HostUtils.RunningInDarkMode;
      m_layers = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.LayerSvg, new Size(16, 16), ctheme);
      m_blocks = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.BoxSvg, new Size(16, 16), ctheme);
      m_block_def = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.BlockSvg, new Size(16, 16), ctheme);
      m_hatch_pattern = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_ObjectManagerHatchSvg, new Size(16, 16), ctheme);
      m_viewport = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DisplayDisplayPanelSvg, new Size(16, 16), ctheme);
      m_display = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.DisplayDisplayPanelSvg, new Size(12, 12), ctheme);
      m_print = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_Print16x16Svg, new Size(14, 14), ctheme);

      m_display_icon.Image = m_display;
      m_print_icon.Image = m_print;
      m_display_picker.ByLayerImage = m_layers;
      m_display_picker.ByObjectImage = m_blocks;
      m_display_picker.ByParentImage = m_block_def;
      m_display_picker.HatchPatternImage = m_hatch_pattern;
      m_display_picker.ViewportImage = m_viewport;
      m_print_picker.ByLayerImage = m_layers;
      m_print_picker.ByObjectImage = m_blocks;
      m_print_picker.ByParentImage = m_block_def;
      m_print_picker.HatchPatternImage = m_hatch_pattern;
      m_print_picker.ViewportImage = m_viewport;
    }

    /// <summary>
    /// Pushes the fields into the pickers. Outside Color mode a picker gets black as its explicit
    /// colour, and its resolved colour comes from the resolved field. In Color mode both come from
    /// the explicit colour.
    /// </summary>
    private void UpdateButtons()
    {
      m_internal_update = true;
      m_display_picker.SourceMode = m_display_source_mode;
      m_display_picker.ExplicitColor = m_display_source_mode == DisplayAndPrintColorSourceMode.Color
        ? m_display_color
        : Colors.Black;
      m_display_picker.ResolvedColor = m_display_source_mode == DisplayAndPrintColorSourceMode.Color
        ? m_display_color
        : m_display_resolved_color;

      m_print_picker.SourceMode = m_print_source_mode;
      m_print_picker.ExplicitColor = m_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? m_print_color
        : Colors.Black;
      m_print_picker.ResolvedColor = m_print_source_mode == DisplayAndPrintColorSourceMode.Color
        ? m_print_color
        : m_print_resolved_color;
      // The flag is cleared here even when this runs inside a ValueChanged handler; that handler
      // clears it again right after, so the result is the same.
      m_internal_update = false;
    }

    /// <summary>
    /// Only the lock image depends on the link; the print picker stays enabled while linked, and
    /// editing it breaks the link.
    /// </summary>
    private void UpdateLockState()
    {
      m_lock_button.IsLocked = m_link_print_to_display;
      m_print_picker.Enabled = Enabled && m_picker_mode == DisplayAndPrintColorPickerMode.Dual;
    }

    /// <summary>
    /// Resolved colours are ignored. Both ByLayer matches even if their resolved colours differ;
    /// both Color matches only when the explicit colours are equal, and ByLayer against Color never
    /// matches.
    /// </summary>
    private bool ColorsMatch()
    {
      if (m_display_source_mode != m_print_source_mode) return false;
      if (m_display_source_mode == DisplayAndPrintColorSourceMode.Color)
        return m_display_color == m_print_color;
      return true;
    }

    private void RaisePropertyChanged(string property_name)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
    }
  }
}
