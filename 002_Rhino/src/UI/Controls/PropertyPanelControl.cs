#pragma warning disable CA1416 // This call site is reachable on MacOS but will fail at runtime because the API is unsupported

using System;
using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// An Eto container that lays out property rows in sections (collapsible expanders or
  /// plain titled blocks) with a shared label column whose width is owned by the panel.
  /// Consumers supply the right-hand control of a row and never set the label width
  /// themselves — see <see cref="AddRow"/>.
  /// </summary>
  class PropertyPanelControl : Panel
  {
    const int MinColumnWidth = 24;
    const int ContentLeftInset = 0;
    const int GripWidth = 4;
    const int LabelTextLeftPadding = 4;
    const int DefaultLabelRightPadding = 2;
    const int RowSpacing = 0;
    const int SplitterSnapDistance = 12;
    internal const int HeaderTextInset = 11;

    private readonly StackLayout m_stack;
    private readonly Scrollable m_scroll;
    private readonly List<Expander> m_expanders = new List<Expander>();
    private readonly List<(Expander expander, Panel panel)> m_rows = new List<(Expander expander, Panel panel)>();
    private readonly List<(Expander expander, Panel panel, int baseInset, int adjust)> m_full_rows = new List<(Expander expander, Panel panel, int baseInset, int adjust)>();
    private readonly HashSet<Divider> m_interior_lines = new HashSet<Divider>();

    private bool m_applying_expand_all;

    /// <summary>
    /// The Expander currently being populated by AddRow. Becomes null when the
    /// current section was created without an Expander.
    /// </summary>
    private Expander m_current_expander;

    /// <summary>
    /// Divider placed after the most recently added row; it becomes an interior line
    /// once another row follows it in the same section.
    /// </summary>
    private Divider m_section_last_divider;

    /// <summary>
    /// Current interior table or expander content (distinct from the outer content container).
    /// </summary>
    private StackLayout m_current_body;

    /// <summary>Whether any section has been added; section spacing applies only to later sections.</summary>
    private bool m_have_section;

    private int m_label_width = 120; // viewport auto default; overwritten in OnLoadComplete via ApplyColumnLayout
    private int m_user_label_width;
    private bool m_in_layout;

    // True once the user has dragged the column boundary. Before that the column is
    // viewport-relative: it grows (up to a share of the viewport) for longer labels.
    private double m_max_label_extent;
    private bool m_user_set_column;
    private LabelColumnGroup m_column_group;

    // The viewport-relative label share is what remains after the control keeps MinControlColumnWidth;
    // AllowControlColumnCrush additionally lets a drag crush the control column for labels longer than
    // that share, down to MinUsefulControlWidth.
    private int m_min_control_column_width = MinColumnWidth;
    private int m_min_label_column_width;
    private static int? s_min_useful_control_width;

    private bool m_uniform_row_height;
    private int m_scrollbar_reserve;
    private bool m_reserve_check_queued;

    private bool m_show_grid_lines = true;

    private static int IndentUnit { get { return RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left; } }

    // Column and separator widths are measured with the same font the labels render in.
    private static Font PanelLabelFont => HostUtils.RunningOnOSX ? Rhino.Resources.EtoFonts.SmallFont : EtoFonts.NormalFont;

    // Style applied to editors whose text should line up with the label column.
    internal const string AlignEditorTextStyle = "rhino-align-editor-text";

    /// <summary>
    /// Columns whose measured label extent and user-set width should move together across
    /// stacked panels.
    /// </summary>
    public sealed class LabelColumnGroup
    {
      readonly List<PropertyPanelControl> m_members = new List<PropertyPanelControl>();
      bool m_applying;

      internal double MaxLabelExtent { get; set; }

      internal bool UserSetColumn { get; set; }

      internal int UserLabelWidth { get; set; }

      internal void Add(PropertyPanelControl control)
      {
        if (control == null || m_members.Contains(control))
          return;

        m_members.Add(control);
      }

      internal void Remove(PropertyPanelControl control)
      {
        m_members.Remove(control);
      }

      internal void ApplyColumnLayout()
      {
        // Members call back into the group through ApplyColumnLayoutToGroup. This guard turns
        // those nested sweeps into no-ops.
        if (m_applying)
          return;

        m_applying = true;
        try
        {
          // Iterate over a copy, because disposed members are removed from the list during the
          // loop.
          foreach (var member in m_members.ToArray())
          {
            if (member.IsDisposed)
              m_members.Remove(member);
            else
              member.ApplyColumnLayout();
          }
        }
        finally
        {
          m_applying = false;
        }
      }
    }
    double MaxLabelExtent
    {
      // While the panel is grouped, the group's value is used and the local field is left unread.
      get => m_column_group?.MaxLabelExtent ?? m_max_label_extent;
      set
      {
        if (m_column_group != null)
          m_column_group.MaxLabelExtent = value;
        else
          m_max_label_extent = value;
      }

    }
    bool UserSetColumn
    {
      get => m_column_group?.UserSetColumn ?? m_user_set_column;
      set
      {
        if (m_column_group != null)
          m_column_group.UserSetColumn = value;
        else
          m_user_set_column = value;
      }
    }
    int UserLabelWidth
    {
      get => m_column_group?.UserLabelWidth ?? m_user_label_width;
      set
      {
        if (m_column_group != null)
          m_column_group.UserLabelWidth = value;
        else
          m_user_label_width = value;
      }
    }
    void ApplyColumnLayoutToGroup()
    {
      if (m_column_group != null)
        m_column_group.ApplyColumnLayout();
      else
        ApplyColumnLayout();
    }

    internal Font HeaderFont { get; set; } = EtoFonts.HeadingFont;

    public bool Collapsible { get; set; } = true;
    public bool TruncateLabels { get; set; } = true;
    public bool AllowHorizontalScroll { get; set; } = true;

    /// <summary>
    /// When true (default), a drag may widen the label column until the control column is
    /// down to <see cref="MinUsefulControlWidth"/>; when false, drags stop at the auto width.
    /// </summary>
    public bool AllowControlColumnCrush { get; set; } = true;

    /// <summary>
    /// Whether rows get a draggable splitter grip between the label and control columns;
    /// when false a plain spacer of the same width is used.
    /// </summary>
    public bool ShowSplitter { get; set; } = true;

    public PropertyPanelControl(bool scrollable = true)
    {
      Padding = 0;
      m_stack = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 0,
      };

      if (scrollable)
      {
        m_scroll = new Scrollable
        {
          Border = BorderType.None,
          ExpandContentWidth = false,
          ExpandContentHeight = true,
          Content = m_stack
        };
        // Label wraps must reflow when scrollbar presence toggles at natural height,
        // not only after the next ApplyColumnLayout sweep.
        m_scroll.SizeChanged += (_, _) => ApplyColumnLayout();
        Content = m_scroll;
      }
      else
      {
        Content = m_stack;
      }

      EnabledChanged += (_, _) => this.Invalidate(invalidateChildren: true); // whole subtree; only sub-controls invalidate

      this.ApplyTheme(() => this.Invalidate(invalidateChildren: true));
    }

    /// <summary>
    /// Raised after an expander is toggled. The column width adapts automatically
    /// (a collapsed long row does not pin it), so this is only a
    /// non-authoritative notification.
    /// </summary>
    public event EventHandler LayoutChanged;

    /// <summary>Vertical space between major sections (only applied before headers that already follow another section).</summary>
    public int SectionSpacing { get; set; }

    /// <summary>
    /// Minimum width of the label column. The auto column never shrinks below it; drags
    /// stop at it when the control-column floor allows. Default 0.
    /// </summary>
    public int MinLabelColumnWidth
    {
      get => m_min_label_column_width;
      set
      {
        // Negative values become 0. Setting the current value again skips the relayout.
        var width = Math.Max(0, value);
        if (m_min_label_column_width == width)
          return;
        m_min_label_column_width = width;
        ApplyColumnLayout();
      }
    }

    /// <summary>
    /// Minimum width reserved for the control column beside the label column. Default
    /// <see cref="MinColumnWidth"/>; raise it where a wide control column is required.
    /// </summary>
    public int MinControlColumnWidth
    {
      get => m_min_control_column_width;
      set
      {
        var width = Math.Max(0, value);
        if (m_min_control_column_width == width)
          return;
        m_min_control_column_width = width;
        ApplyColumnLayout();
      }
    }

    /// <summary>
    /// Gives every row at least text height, so controls of differing natural heights
    /// (caption labels, dropdowns, edit controls) center on one line instead of each
    /// sitting at its own ascent origin.
    /// </summary>
    public bool UniformRowHeight
    {
      get => m_uniform_row_height;
      set
      {
        if (m_uniform_row_height == value)
          return;
        m_uniform_row_height = value;
        // Only label panels of property rows already added are updated here. Rows added later take
        // the height when they are created.
        var minHeight = RowMinHeight();
        foreach (var row in m_rows)
          row.panel.MinimumSize = new Size(0, minHeight);
      }
    }

    /// <summary>
    /// Toggles the interior divider lines drawn between rows.
    /// </summary>
    public bool ShowGridLines
    {
      get => m_show_grid_lines;
      set
      {
        if (m_show_grid_lines == value)
          return;
        m_show_grid_lines = value;
        foreach (var l in m_interior_lines)
          l.Visible = value;
      }
    }

    /// <summary>
    /// Toggles whether dropdowns and text/number fields draw their native borders in edit
    /// rows. Off (default) gives those field types a flat look.
    /// </summary>
    public bool ShowControlBorders { get; set; }

    /// <summary>
    /// Width (in pixels) of the fixed-width label section. Defaults to 120. Row controls
    /// expand into the control column to the right.
    /// </summary>
    public int LabelColumnWidth
    {
      get => m_label_width;
      set
      {
        // The stored user width is clamped on each layout. The getter returns the width actually
        // applied, which may differ from the value set.
        UserSetColumn = true;
        UserLabelWidth = value;
        ApplyColumnLayoutToGroup();
      }
    }

    /// <summary>
    /// Shares the auto/user-set label column anchor with other controls (e.g. two panels
    /// stacked in a SplitterGridLayout). Assign before rows are added.
    /// </summary>
    public LabelColumnGroup ColumnGroup
    {
      get => m_column_group;
      set
      {
        if (ReferenceEquals(m_column_group, value))
          return;
        // Leave the old group first so its sweeps stop touching this panel.
        m_column_group?.Remove(this);
        m_column_group = value;
        if (value != null)
        {
          value.Add(this);
          // Merge the widest label this panel has already measured, so joining a group cannot
          // narrow the shared auto column.
          value.MaxLabelExtent = Math.Max(value.MaxLabelExtent, m_max_label_extent);
        }
        ApplyColumnLayoutToGroup();
      }
    }

    /// <summary>Reverts a user drag back to the viewport-relative auto column.</summary>
    public void ResetColumnAnchor()
    {
      // With no drag anchor in place there is nothing to revert and no layout is forced.
      if (!UserSetColumn)
        return;

      UserSetColumn = false;
      ApplyColumnLayoutToGroup();
    }
    /// <summary>
    /// Adds a section. An empty <paramref name="text"/> opens one with no header and no
    /// padding — for full-width content.
    /// </summary>
    public void AddHeaderRow(string text) => AddHeaderPropertyRow(text);

    /// <summary>
    /// Header form of <see cref="AddPropertyRow"/>; the returned row wraps the section's
    /// header control (none for a section without header).
    /// </summary>
    public PropertyPanelRow AddHeaderPropertyRow(string text)
    {
      Control selectable = null;
      var body = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 0,
      };

      if (string.IsNullOrEmpty(text))
      {
        // Section with no header: the body is added directly, without padding.
        body.Padding = new Padding(0, 0, 0, 0);
        // The current expander is null here, so rows in this section are included in every layout
        // sweep.
        m_stack.Items.Add(body);
        m_current_expander = null;
      }
      else if (Collapsible)
      {
        var label = new Label { Text = text ?? string.Empty };
        label.Font = HeaderFont; label.UseMnemonic = false;
        var expander = new Expander
        {
          Expanded = true,
          Header = label,
          Padding = new Padding(0, 2 + LeadingSectionSpace(), 0, 2),
          Content = body
        };
        expander.ExpandedChanged += OnExpanderExpandedChanged;
        selectable = expander;
        m_expanders.Add(expander);
        m_stack.Items.Add(expander);
        m_current_expander = expander;
      }
      else
      {
        var label = new StaticAlignedLabel { Text = text ?? string.Empty, Font = HeaderFont, UseMnemonic = false };

        // Hairline underlines the title.
        var header = new TableLayout
        {
          Padding = new Padding(0, 2 + LeadingSectionSpace(), 0, 2),
          Spacing = new Size(0, 2),
          Rows =
          {
            new TableRow(new TableCell(label, true)),
            new TableRow(new TableCell(new Divider { Height = 1 }, true))
          }
        };
        body.Padding = new Padding(0, 0, 0, 0);
        selectable = header;
        m_stack.Items.Add(header);
        m_stack.Items.Add(body);
        m_current_expander = null;
      }

      m_current_body = body;
      m_have_section = true;
      // Clearing this keeps the first row of the new section from turning the previous section's
      // last divider into a line.
      m_section_last_divider = null;

      return new PropertyPanelRow(selectable, null, null, null);
    }

    private int LeadingSectionSpace()
    {
      return m_have_section ? Math.Max(0, SectionSpacing) : 0;
    }

    private void OnExpanderExpandedChanged(object sender, EventArgs e)
    {
      // Setting Expanded on the other expanders raises this handler again for each one. The flag
      // stops those nested calls from re-broadcasting or relaying out, so only the outer call does
      // the layout and raises LayoutChanged.
      if (m_applying_expand_all)
        return;

      // Shift+click expands/collapses every section together.
      if (Keyboard.Modifiers.HasFlag(Keys.Shift))
      {
        if (sender is Expander toggled)
        {
          m_applying_expand_all = true;
          try
          {
            var expanded = toggled.Expanded;
            foreach (var expander in m_expanders)
              if (!ReferenceEquals(expander, toggled))
                expander.Expanded = expanded;
          }
          finally
          {
            m_applying_expand_all = false;
          }
        }
      }

      ApplyColumnLayout();
      LayoutChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Append a row to the most recently added section (or a default empty header
    /// if none exists). <paramref name="control"/> fills the right-hand slot;
    /// callers don't touch any container geometry. Returns the label control.
    /// </summary>
    public TruncatingLabel AddRow(string label, Control control, int indent = 1) =>
      AddPropertyRow(label, control, indent).Label;

    /// <summary>
    /// Like <see cref="AddRow"/> but returns a <see cref="PropertyPanelRow"/> whose
    /// <see cref="PropertyPanelRow.Visible"/> toggles the entire row (label and control).
    /// </summary>
    public PropertyPanelRow AddPropertyRow(string label, Control control, int indent = 1)
    {
      if (control == null)
        throw new ArgumentNullException(nameof(control));

      if (m_current_body == null)
        AddHeaderRow(string.Empty);

      StyleControl(control);

      // Indent 1 or less gives the header inset of 11. Each further level adds one IndentUnit, so
      // indent 3 gives 11 + 2 × IndentUnit.
      var inset = HeaderTextInset + Math.Max(0, indent - 1) * IndentUnit;
      var labelText = label ?? string.Empty;
      var labelWidthExtent = (float)PanelLabelFont.MeasureString(labelText).Width;
      // MaxLabelExtent only ever grows. Hiding or collapsing a row does not shrink it. Example:
      // indent 1 gives inset 11, so a label measuring 70.4 contributes 81.4.
      var labelExtent = Math.Max(MaxLabelExtent, inset + labelWidthExtent);
      MaxLabelExtent = labelExtent;

      TruncatingLabel truncating = null;
      Control labelControl;
      int labelPaddingLeft;
      if (TruncateLabels)
      {
        truncating = new TruncatingLabel { Text = labelText, LeftInset = inset };
        labelControl = truncating;
        // The label draws its own inset; the panel must not add a second gap.
        labelPaddingLeft = 0;
      }
      else
      {
        labelControl = new Label
        {
          Text = labelText,
          Wrap = WrapMode.Word,
          VerticalAlignment = VerticalAlignment.Center,
          UseMnemonic = false
        };
        labelPaddingLeft = inset;
      }

      // Left panel is pinned to the label column width; the control cell fills the rest.
      var labelPanel = new Panel
      {
        Padding = new Padding(labelPaddingLeft, 0, 0, 0),
        Content = labelControl,
        Width = m_label_width,
        MinimumSize = new Size(0, RowMinHeight())
      };
      // A tooltip the caller already set on the control is kept.
      if (!string.IsNullOrEmpty(label) && string.IsNullOrEmpty(control.ToolTip))
        control.ToolTip = label;

      Panel splitterGrip;
      if (!ShowSplitter)
      {
        // Pure spacer keeps the control column on the same seam as splitter-enabled grids.
        splitterGrip = new Panel { Width = GripWidth };
      }
      else
      {
        splitterGrip = new SplitterGrip(this);
      }

      var tableLayout = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(0, RowSpacing),
        Rows =
        {
          new TableRow(new TableCell(labelPanel), new TableCell(splitterGrip), new TableCell(control, true))
        }
      };

      // Must track the inner labelPanel, not the TableLayout, whose last cell fills.
      m_rows.Add((m_current_expander, labelPanel));

      // Each row ends with a hidden divider below the table; it is shown as an interior
      // line once the next row is added to the same section.
      var divider = new Divider { Height = 1, Visible = false };
      var section = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Padding = new Padding(inset, 0, 0, 0),
        Items = { divider }
      };
      // The previous row's divider becomes visible as an interior line. The newest row's divider
      // stays hidden, so no line is drawn under the last row of a section.
      if (m_section_last_divider != null)
      {
        // It is registered so that a later ShowGridLines change can toggle it.
        m_interior_lines.Add(m_section_last_divider);
        m_section_last_divider.Visible = ShowGridLines;
      }

      m_section_last_divider = divider;

      var row = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 2,
        Items = { tableLayout, section }
      };

      m_current_body.Items.Add(row);

      // Before load, OnLoadComplete performs the first layout. After load, every added row
      // relayouts the whole group.
      if (Loaded)
        ApplyColumnLayoutToGroup();

      return new PropertyPanelRow(row, truncating, labelControl as Label, control);
    }

    /// <summary>
    /// Adds a boolean property whose label click also toggles the check
    /// (<see cref="CheckBox"/> only commits toggles from clicks on its own box).
    /// </summary>
    public PropertyPanelRow AddCheckBoxRow(string label, CheckBox checkBox, int indent = 1)
    {
      var row = AddPropertyRow(label, checkBox, indent);
      // Label is null when TruncateLabels is off, so the wrapping plain label takes the click
      // instead.
      var labelControl = (Control)row.Label ?? row.PlainLabel;
      if (labelControl != null)
      {
        labelControl.MouseUp += (_, e) =>
        {
          // Match CheckBox's own control-click behavior at whole-row scope.
          if (checkBox.Enabled && e.Buttons == MouseButtons.Primary)
          {
            // An indeterminate (null) state counts as unchecked, so a click makes it checked.
            checkBox.Checked = !checkBox.Checked.GetValueOrDefault();
            e.Handled = true;
          }
        };
      }

      return row;
    }

    /// <summary>
    /// Adds a full-width row that spans both columns — e.g. a button, notice or preview
    /// beneath the property rows.
    /// </summary>
    public void AddFullRow(Control control, int indent = 1, int leftAdjust = 0) =>
      AddFullPropertyRow(control, indent, leftAdjust);

    /// <summary>
    /// <see cref="AddFullRow"/> variant that returns a <see cref="PropertyPanelRow"/>.
    /// </summary>
    public PropertyPanelRow AddFullPropertyRow(Control control, int indent = 1, int leftAdjust = 0)
    {
      if (control == null)
        throw new ArgumentNullException(nameof(control));

      if (m_current_body == null)
        AddHeaderRow(string.Empty);

      StyleControl(control);

      var inset = HeaderTextInset + Math.Max(0, indent - 1) * IndentUnit;

      // The left padding is recomputed in ApplyColumnLayout.
      var panel = new Panel
      {
        Padding = new Padding(Math.Max(0, inset + leftAdjust), 0, 0, 0),
        Content = control,
        MinimumSize = new Size(0, RowMinHeight())
      };
      m_full_rows.Add((m_current_expander, panel, inset, leftAdjust));

      var divider = new Divider { Height = 1, Visible = false };
      if (m_section_last_divider != null)
      {
        m_interior_lines.Add(m_section_last_divider);
        m_section_last_divider.Visible = ShowGridLines;
      }
      m_section_last_divider = divider;

      var row = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 2,
        Items = { panel, divider }
      };
      m_current_body.Items.Add(row);

      if (Loaded)
        ApplyColumnLayoutToGroup();

      return new PropertyPanelRow(row, null, null, control);
    }

    public void AddFooterRow(Control control, int indent = 1, int leftAdjust = 0)
    {
      if (control == null)
        throw new ArgumentNullException(nameof(control));

      StyleControl(control);

      // Unlike property rows, footer rows omit HeaderTextInset, so indent 1 gives an inset of 0.
      var inset = Math.Max(0, indent - 1) * IndentUnit;
      var panel = new Panel
      {
        Padding = new Padding(Math.Max(0, inset + leftAdjust), 0, 0, 0),
        Content = control,
        MinimumSize = new Size(0, RowMinHeight())
      };
      // The null expander means the footer is always included in layout sweeps.
      m_full_rows.Add((null, panel, inset, leftAdjust));
      m_stack.Items.Add(panel);

      // A footer closes the current section. A row added after it opens a new header-less section
      // through AddHeaderRow(string.Empty).
      m_current_body = null;
      m_current_expander = null;
      m_section_last_divider = null;

      if (Loaded)
        ApplyColumnLayout();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      ApplyColumnLayout();
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // This runs before the first layout, so the initial sweep already sees the final scrollbar
      // policy.
      DisableHorizontalScrollbar();
      ApplyColumnLayout();
    }

    private void DisableHorizontalScrollbar()
    {
      if (AllowHorizontalScroll || m_scroll == null || !HostUtils.RunningOnWindows)
        return;

      // Reach the native scroll viewer either directly or through its Child property.
      var native = m_scroll.ControlObject;
      // Windows only. The property is looked for on the native control first, then on its Child.
      var scrollView = native?.GetType().GetProperty("HorizontalScrollBarVisibility") != null
        ? native
        : native?.GetType().GetProperty("Child")?.GetValue(native, null);
      var prop = scrollView?.GetType().GetProperty("HorizontalScrollBarVisibility");
      if (prop == null)
        return;
      try
      {
        // Enum.Parse throws if the enum has no "Disabled" member. That exception is caught below.
        prop.SetValue(scrollView, Enum.Parse(prop.PropertyType, "Disabled"));
      }
      catch
      {
        // The scrollbar stays as it is when the value can't be set.
      }
    }

    /// <summary>
    /// The width of the area the columns must fit: the panel width minus the measured
    /// strip of a vertical scrollbar, if any.
    /// </summary>
    private int ViewportWidth()
    {
      if (m_scroll == null)
        return ClientSize.Width;

      QueueScrollbarReserveCheck();
      var usable = ClientSize.Width - m_scrollbar_reserve;
      // If the reserve would leave no width, the full client width is used instead, so the layout
      // never runs against a zero or negative viewport.
      return usable > 0 ? usable : ClientSize.Width;
    }

    // Reserve = panel width - scroll viewport client width (0 without a bar); measured
    // deferred, and re-applies the layout when it changes.
    private void QueueScrollbarReserveCheck()
    {
      if (m_reserve_check_queued || !Loaded)
        return;

      m_reserve_check_queued = true;
      // The scrollbar strip can only be measured after the scroller has laid out, so the check
      // runs on a later UI turn. The queued flag keeps at most one check pending, however many
      // times ViewportWidth is called before it runs.
      Application.Instance.AsyncInvoke(() =>
      {
        m_reserve_check_queued = false;
        if (IsDisposed || m_scroll == null)
          return;

        var measured = ClientSize.Width - m_scroll.ClientSize.Width;
        // Only a strip between 0 and 40 is accepted, and the layout is redone only when the value
        // actually changes. Example: a panel 300 wide with a scroll viewport 283 wide gives a
        // reserve of 17, so ViewportWidth returns 283.
        if (measured != m_scrollbar_reserve && measured >= 0 && measured <= 40)
        {
          m_scrollbar_reserve = measured;
          ApplyColumnLayout();
        }
      });
    }

    private void ApplyColumnLayout()
    {
      // ApplyColumnLayout changes row and stack widths, which can raise SizeChanged on this panel
      // or the scroller and call straight back in here. This flag makes those nested calls return
      // at once, so each sweep runs exactly once.
      if (m_in_layout)
        return;

      var viewport = ViewportWidth();
      if (viewport <= 0)
        return;

      m_in_layout = true;
      try
      {
        const int gripWidth = GripWidth;
        // Never below both column minimums.
        var panelWidth = Math.Max(viewport - gripWidth, m_min_label_column_width + m_min_control_column_width);
        var autoLabelWidth = AutoLabelWidth(viewport);
        // User drag wins; otherwise the viewport-relative auto column.
        var width = UserSetColumn
          ? Math.Max(m_min_label_column_width, Math.Min(UserLabelWidth, MaxDragLabelWidth(viewport, autoLabelWidth)))
          : autoLabelWidth;
        m_label_width = width;

        // The content is fixed to the panel width; any shortfall is the horizontal scroll range.
        if (m_scroll != null)
          m_stack.Width = gripWidth + panelWidth;

        // Rows in expanded (or header-less) sections get the label column width.
        foreach (var (expander, panel) in m_rows)
        {
          // Rows in collapsed sections keep their old width. Expanding a section raises
          // ExpandedChanged, which re-runs this layout for them.
          if (expander == null || expander.Expanded)
            panel.Width = width;
        }

        // Full-span rows get their left padding clamped to the control column's left edge.
        var targetRight = width + gripWidth;
        foreach (var (expander, panel, baseInset, adjust) in m_full_rows)
        {
          if (expander == null || expander.Expanded)
            panel.Padding = new Padding(Math.Max(0, Math.Min(targetRight, baseInset) + adjust), 0, 0, 0);
        }

      }
      finally
      {
        m_in_layout = false;
      }
    }

    /// <summary>
    /// The non-squeezing label width for the content's columns — the widest label
    /// plus fixed padding, floored at <see cref="MinLabelColumnWidth"/> and capped so the
    /// label column never squeezes the control column below <see cref="MinControlColumnWidth"/>.
    /// </summary>
    private int AutoLabelWidth(int viewport)
    {
      const int gripWidth = GripWidth;
      // Same usable-width rule as ApplyColumnLayout so the cap can't overprune the control column.
      var panelWidth = Math.Max(viewport - gripWidth, m_min_label_column_width + m_min_control_column_width);
      var extent = (int)Math.Ceiling(MaxLabelExtent) + DefaultLabelRightPadding;
      var controlReserve = m_min_control_column_width;
      // Example: viewport 300 gives panelWidth 296. A MaxLabelExtent of 90.3 gives extent
      // ceil(90.3) + 2 = 93. The cap is min(93, 296 − 24) = 93.
      var cap = Math.Min(extent, panelWidth - controlReserve);

      // When the cap falls under MinUsefulLabelWidth, drop the label column rather than
      // ship a squashed one.
      if (cap < MinUsefulLabelWidth)
        return 0;
      return Math.Max(m_min_label_column_width, cap);
    }

    // The label panel's own inset plus "nnnn" at the label font's proportional measure.
    private static int MinUsefulLabelWidth =>
      LabelTextLeftPadding + (int)Math.Ceiling(PanelLabelFont.MeasureString("nnnn").Width);

    /// <summary>
    /// The drag cap: always at least the auto width; unless
    /// <see cref="AllowControlColumnCrush"/>, it is the auto width itself, otherwise a drag
    /// may crush the control column down to <see cref="MinUsefulControlWidth"/>.
    /// </summary>
    private int MaxDragLabelWidth(int viewport, int autoLabelWidth)
    {
      if (!AllowControlColumnCrush)
        return autoLabelWidth;
      const int gripWidth = GripWidth;
      var panelWidth = Math.Max(viewport - gripWidth, m_min_label_column_width + m_min_control_column_width);
      var controlReserve = Math.Max(m_min_control_column_width, MinUsefulControlWidth);
      // With crush allowed the cap is the usable width less the larger of the two control floors.
      // Example: panelWidth 296 and MinUsefulControlWidth 60 give 236. The result is never below
      // the auto width.
      return Math.Max(autoLabelWidth, panelWidth - controlReserve);
    }

    // Six characters plus dropdown chrome covers short enum names.
    private static int MinUsefulControlWidth
    {
      get
      {
        // Measured once, on first use, and shared by every panel for the life of the process.
        if (!(s_min_useful_control_width is int width))
        {
          width = (int)Math.Ceiling(PanelLabelFont.MeasureString("nnnnnn").Width) + 20;
          s_min_useful_control_width = width;
        }
        return width;
      }
    }

    /// The floor row height that centers a text-height control against the label column.
    private int RowMinHeight()
    {
      if (!m_uniform_row_height)
        return 0;
      // Example: a line height of 15.2 gives 16 + 6 = 22. Zero leaves rows at their natural
      // height.
      return (int)Math.Ceiling(PanelLabelFont.LineHeight) + 6;
    }

    /// <summary>
    /// Resizes the label column from a drag on the splitter grip: the boundary follows
    /// the cursor (clamped in <see cref="ApplyColumnLayout"/>: at least the auto width,
    /// at most what the control-column floor leaves); a drop near the auto width
    /// re-links to
    /// the viewport-relative layout.
    /// </summary>
    internal void SetColumnBoundary(float xInControl)
    {
      var requested = (int)Math.Round(xInControl);
      var viewport = ViewportWidth();
      if (viewport > 0)
      {
        var autoLabelWidth = AutoLabelWidth(viewport);
        // A drop within 12 pixels of the auto width drops the user anchor instead of storing a
        // width. Example: auto 93 and pointer at 100 differ by 7, so the column relinks to the
        // viewport-relative layout.
        if (Math.Abs(requested - autoLabelWidth) <= SplitterSnapDistance)
        {
          ResetColumnAnchor();
          return;
        }
        requested = Math.Min(requested, MaxDragLabelWidth(viewport, autoLabelWidth));
      }
      // This runs even when the viewport is not yet known, so the request always respects the
      // label floor. ApplyColumnLayout clamps the value again against the drag cap.
      requested = Math.Max(m_min_label_column_width, requested);
      LabelColumnWidth = requested; // sets UserLabelWidth and forces layout
    }

    private void StyleControl(Control control)
    {
      // A nested PropertyPanelControl styles its own rows. It must be excluded before the Panel
      // branch below, since it is itself a Panel.
      if (control == null || control is PropertyPanelControl)
        return;

      if (control is TableLayout tableLayout)
      {
        foreach (var row in tableLayout.Rows)
        {
          if (row == null)
            continue;

          foreach (var cell in row.Cells)
            StyleControl(cell?.Control);
        }
        return;
      }

      if (control is StackLayout stackLayout)
      {
        foreach (var item in stackLayout.Items)
          StyleControl(item?.Control);
        return;
      }

      if (control is Panel panel)
      {
        StyleControl(panel.Content);
        return;
      }

      if (control is DropDown dropDown && !ShowControlBorders)
        dropDown.Style = "noborder " + AlignEditorTextStyle;

      // Flags read by the platform handlers to pad the editor text.
      if (control is ComboBox)
        control.Properties["PadComboText"] = true;
      if (control is NumericUpDownWithUnitParsing)
        control.Properties["PadNSText"] = true;

      // Flat unless ShowControlBorders; DropDown is handled through its style above.
      if (control is not DropDown)
        SetShowBorder(control, ShowControlBorders);

      // Text editors align their text with the label column.
      if (control is ComboBox || (!ShowControlBorders && control is TextStepper or TextBox))
        AddStyle(control, AlignEditorTextStyle);
    }

    private static void AddStyle(Control control, string style)
    {
      var existing = control.Style;
      if (string.IsNullOrEmpty(existing))
      {
        control.Style = style;
        return;
      }

      var parts = existing.Split(' ');
      // The style is treated as space-separated tokens, so adding the same token twice leaves it
      // unchanged.
      if (Array.IndexOf(parts, style) < 0)
        control.Style = existing + " " + style;
    }

    private static void SetShowBorder(Control control, bool value) =>
      control?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(control, new object[] { value });

    /// <summary>Shared modified-value cue: light blue, a translucent blue under dark mode.</summary>
    public static Color ModifiedValueColor =>
      HostUtils.RunningInDarkMode
        ? new Color(0.28235295f, 0.5372549f, 1f, 1f) { A = 0.36f }
        : Colors.LightBlue;

    public sealed class PropertyPanelRow
    {
      readonly Control m_item;

      internal PropertyPanelRow(Control item, TruncatingLabel truncatingLabel, Label plainLabel, Control control)
      {
        m_item = item;
        Label = truncatingLabel;
        PlainLabel = plainLabel;
        Control = control;
      }

      /// <summary>Left column text for truncating rows; null for multiline property rows.</summary>
      public TruncatingLabel Label { get; }

      /// <summary>Left column wrapping label for multiline property rows.</summary>
      public Label PlainLabel { get; }

      /// <summary>Row editor (control column).</summary>
      public Control Control { get; }

      /// <summary>Label + control together; true when the row has no container.</summary>
      public bool Visible
      {
        // A section without a header has no container, so it always reports visible and ignores
        // the setter.
        get { return m_item == null || m_item.Visible; }
        set { if (m_item != null) m_item.Visible = value; }
      }

      public bool Enabled
      {
        get { return m_item == null || m_item.Enabled; }
        set { if (m_item != null) m_item.Enabled = value; }
      }

      bool m_modified;

      /// <summary>
      /// Highlights the row's label with <see cref="ModifiedValueColor"/>: painted behind the
      /// text on truncating labels, as background on plain labels.
      /// </summary>
      public bool Modified
      {
        get { return m_modified; }
        set
        {
          m_modified = value;
          var modifiedColor = value ? ModifiedValueColor : (Color?)null;
          if (Label != null)
            Label.HighlightColor = modifiedColor;
          if (PlainLabel != null)
            PlainLabel.BackgroundColor = modifiedColor ?? Colors.Transparent;
        }
      }
    }

    /// <summary>
    /// Property-row left label: paints left-aligned, vertically centered, in the content
    /// text color. Overflow is cut and an ellipsis appended; the full text goes in the tooltip.
    /// </summary>
    public sealed class TruncatingLabel : Drawable
    {
      private const string Ellipsis = "…";
      string m_text = string.Empty;
      bool m_is_truncated;
      int m_left_inset;
      Color? m_text_color;
      Color? m_highlight_color;

      // Extra height so descenders aren't clipped by the row spacing.
      const int DescenderPad = 4;

      public TruncatingLabel()
      {
        MinimumSize = new Size(0, (int)Math.Ceiling(PanelLabelFont.LineHeight) + DescenderPad);
      }

      public string Text
      {
        get => m_text;
        set
        {
          m_text = value ?? string.Empty;
          // A label that is already truncated updates its tooltip right away. Otherwise
          // SetTruncated sets the tooltip at the next paint.
          if (m_is_truncated)
            ToolTip = m_text;
          Invalidate();
        }
      }

      /// <summary>Caption override; null lets the label follow enabled/disabled state.</summary>
      public Color? TextColor
      {
        get => m_text_color;
        set
        {
          if (m_text_color == value)
            return;
          m_text_color = value;
          Invalidate();
        }
      }

      /// <summary>Caption backing fill (modified highlight); null leaves the row unstyled.</summary>
      public Color? HighlightColor
      {
        get => m_highlight_color;
        set
        {
          if (m_highlight_color == value)
            return;
          m_highlight_color = value;
          Invalidate();
        }
      }

      /// <summary>Left offset at which the text starts.</summary>
      public int LeftInset
      {
        get => m_left_inset;
        set
        {
          m_left_inset = Math.Max(0, value);
          Invalidate();
        }
      }

      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        Invalidate();
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);

        if (string.IsNullOrEmpty(m_text))
        {
          SetTruncated(false);
          return;
        }

        var font = PanelLabelFont;
        var availableWidth = ClientSize.Width - m_left_inset;
        if (availableWidth <= 0)
        {
          // Even with no room to draw, the label counts as truncated so the tooltip still shows
          // the full text.
          SetTruncated(true);
          return;
        }

        // Drop characters until the text plus ellipsis fits the available width.
        var displayed = m_text;
        var size = font.MeasureString(displayed);
        var wasTruncated = false;
        if (size.Width > availableWidth)
        {
          wasTruncated = true;
          // Characters are dropped one at a time, with a new measurement each time. If nothing
          // fits, only the ellipsis is drawn. Example: "Thickness" in 40 pixels might become
          // "Thi…".
          while (displayed.Length > 0 && font.MeasureString(displayed + Ellipsis).Width > availableWidth)
            displayed = displayed.Substring(0, displayed.Length - 1);
          displayed += Ellipsis;
          size = font.MeasureString(displayed);
        }

        SetTruncated(wasTruncated);

        var enabled = EffectiveEnabled();
        var textColor = enabled
          ? (m_text_color ?? ThemeSettings.Content.Text.Enabled)
          : ThemeSettings.Content.Text.Disabled;
        // Centering uses the height of the displayed text, so an ellipsized string stays on the
        // same baseline.
        var y = (ClientSize.Height - size.Height) / 2f;

        // The modified cue sits behind the label text with a small margin on each side.
        if (m_highlight_color is Color cue)
        {
          // The cue starts 2 pixels left of the text and is 4 pixels wider, giving 2 pixels on
          // each side. It is clipped to the client width.
          var cueLeft = Math.Max(0f, m_left_inset - 2f);
          var cueWidth = Math.Min(ClientSize.Width - cueLeft, size.Width + 4f);
          if (cueWidth > 0)
            e.Graphics.FillRectangle(cue, cueLeft, y, cueWidth, size.Height);
        }

        e.Graphics.DrawText(font, textColor, m_left_inset, y, displayed);
      }

      private void SetTruncated(bool truncated)
      {
        if (m_is_truncated != truncated)
        {
          m_is_truncated = truncated;
          // Assigning null clears any previously-set truncation tooltip.
          ToolTip = truncated ? m_text : null;
        }
      }

      // Disabled if this control or any ancestor is disabled.
      private bool EffectiveEnabled()
      {
        for (Control c = this; c != null; c = c.Parent)
        {
          if (!c.Enabled)
            return false;
        }
        return true;
      }
    }

    private sealed class SplitterGrip : Drawable
    {
      readonly PropertyPanelControl m_owner;
      bool m_dragging;
      bool m_hover;

      public SplitterGrip(PropertyPanelControl owner)
      {
        m_owner = owner;
        Width = GripWidth;
        Cursor = Cursors.Cached(CursorType.VerticalSplit);
        BackgroundColor = Colors.Transparent;
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        m_hover = true;
        SetNativeCursor(Cursor);
        Invalidate();
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        m_hover = false;
        if (!m_dragging)
          SetNativeCursor(Cursors.Arrow);
        Invalidate();
      }

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        if (e.Buttons == MouseButtons.Primary)
        {
          m_dragging = true;
          e.Handled = true;
        }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        // Mid-drag the split cursor must override the grid's arrow.
        SetNativeCursor(Cursor);
        if (!m_dragging)
          return;

        // The grip's own coordinates are relative to the grip cell. Going through screen
        // coordinates gives the pointer's x in the owner panel, and that x is used directly as the
        // requested label width.
        var screen = PointToScreen(e.Location);
        var local = m_owner.PointFromScreen(screen);
        m_owner.SetColumnBoundary(local.X);
        e.Handled = true;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        // Ending the drag restores the arrow cursor only when the pointer has already left the
        // grip.
        m_dragging = false;
        if (!m_hover)
          SetNativeCursor(Cursors.Arrow);
        e.Handled = true;
      }

      protected override void OnMouseDoubleClick(MouseEventArgs e)
      {
        base.OnMouseDoubleClick(e);
        m_dragging = false;
        // A double-click relinks the column to the auto width.
        m_owner.ResetColumnAnchor();
        e.Handled = true;
      }

      private static MethodInfo m_ns_cursor_set;

      /// Force the native cursor now by invoking its "Set" method. macOS-only.
      private static void SetNativeCursor(Cursor cursor)
      {
        if (!HostUtils.RunningOnOSX)
          return;
        var control = cursor?.ControlObject;
        if (control == null)
          return;

        // The method is looked up once, from the first cursor's native type, and reused for every
        // later cursor.
        m_ns_cursor_set ??= control.GetType().GetMethod("Set", Type.EmptyTypes);
        m_ns_cursor_set?.Invoke(control, null);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        if (!m_hover && !m_dragging)
          return;

        // Line drawn down the middle of the grip in the frame edge color while hovering or dragging.
        var x = ClientSize.Width / 2f;
        e.Graphics.DrawLine(ThemeSettings.Frame.Edge, x, 0f, x, ClientSize.Height);
      }
    }
  }
}
