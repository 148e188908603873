/*
 * Builds the channel list of a texture mapping editor as a scrollable stack of custom rows. Each
 * MappingChannelListItem shows one ChannelItem with an editable number box, type and name labels,
 * and three hover-highlighted icon buttons drawn by small Drawable controls. Rows raise their own
 * events for selection, number edits, widget toggling, duplication and deletion.
 * MappingChannelList subscribes to every row, re-raises those events as list-level events and
 * keeps the single selected row index itself. SetItems either refreshes rows in place, when the
 * channel numbers match one for one, or discards and rebuilds the whole layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectProperties
{
  // Simple data class used to pass channel info between the editor
  // and MappingChannelList.
  class ChannelItem
  {
    string m_name;
    string m_type;
    string m_number;

    /// <summary>
    /// Number is a string; the list compares it by string equality to decide whether rows can be
    /// reused.
    /// </summary>
    public string Number { get => m_number; set => m_number = value; }
    public string Type { get => m_type; set => m_type = value; }
    public string Name { get => m_name; set => m_name = value; }
    public bool WidgetShown { get; set; }
  }

  /// <summary>
  /// Shared by the start and the commit of a number edit: at the start only Item and OldNumber are
  /// set and a handler may set Cancel to refuse the edit, while at commit NewNumber carries the
  /// text box contents and Cancel is not read.
  /// </summary>
  class ChannelEditEventArgs : EventArgs
  {
    public ChannelItem Item;
    public string OldNumber;
    public string NewNumber;
    public bool Cancel;
  }

  class ChannelToggleEventArgs : EventArgs
  {
    public ChannelItem Item;
    /// <summary>
    /// The state the toggle was switched to, already applied to the button when the event fires.
    /// </summary>
    public bool Show;
  }

  /// <summary>
  /// Paints a 16 px icon and fills the background with the selected list colour while it is on or
  /// under the pointer.
  /// </summary>
  class MappingWidgetToggleButton : Drawable
  {
    Image m_image;
    bool m_on;
    bool m_hot;

    public event EventHandler Toggled;

    public bool On
    {
      get { return m_on; }
      // Setting On repaints at once so the highlight tracks the value.
      set { m_on = value; Invalidate(); }
    }

    public MappingWidgetToggleButton()
    {
      Size = new Size(16, 16);
      LoadImage();
      // The ApplyTheme callback reloads the icon and repaints, since the image is cached in
      // m_image.
      EtoExtensions.ApplyTheme(this, this, c => { c.LoadImage(); c.Invalidate(); });
      ToolTip = Localization.LocalizeString("Show or hide the mapping widget", 5395);
    }

    void LoadImage()
    {
      m_image = MappingIcons.Get(Rhino.Resources.ResourceIds.RenderToolsShowMappingWidgetsSvg, 16);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      m_hot = true;
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      m_hot = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // The press is marked handled and does nothing else; the toggle fires only on release of the
      // primary button.
      e.Handled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Buttons == MouseButtons.Primary)
      {
        e.Handled = true;
        // The control does not flip On itself; listeners decide, as
        // MappingChannelListItem.OnToggle does.
        Toggled?.Invoke(this, EventArgs.Empty);
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (m_on || m_hot)
        e.Graphics.FillRectangle(MappingListColors.SelectedBackground, 0, 0, Width, Height);
      MappingIcons.Draw(e.Graphics, m_image, this, new PointF(0, 0));
    }
  }

  /// <summary>
  /// Picks list colors from the current theme. Per-row state (hover/select) uses
  /// ThemeSettings.Content.List.Checked for the "highlighted" look, and unselected
  /// rows use the Enabled state so they look like plain list items in both themes.
  /// </summary>
  static class MappingListColors
  {
    /// <summary>
    /// Each property reads ThemeSettings anew on every access, so callers get the colours of the
    /// theme active at that moment.
    /// </summary>
    public static Color ListBackground => ThemeSettings.Content.List.Enabled.Background;
    public static Color Text => ThemeSettings.Content.List.Enabled.Text;
    public static Color SelectedBackground => ThemeSettings.Content.List.Checked.Background;
    // On non-Windows platforms selected text uses SystemColors.HighlightText.
    public static Color SelectedText => Rhino.Runtime.HostUtils.RunningOnWindows
      ? ThemeSettings.Content.List.Checked.Text
      : SystemColors.HighlightText;
  }

  class ChannelActionEventArgs : EventArgs
  {
    public ChannelItem Item;
  }

  /// <summary>
  /// Icon button that highlights on hover. Uses an SVG-derived image via MappingIcons.
  /// </summary>
  class MappingRowIconButton : Drawable
  {
    readonly string m_resource_id;
    Image m_image;
    bool m_hot;

    public event EventHandler Clicked;

    /// <summary>
    /// resourceId names the SVG resource loaded at 16 px; it is kept so the image can be reloaded
    /// when the theme callback runs.
    /// </summary>
    public MappingRowIconButton(string resourceId, string tooltip)
    {
      Size = new Size(16, 16);
      m_resource_id = resourceId;
      LoadImage();
      EtoExtensions.ApplyTheme(this, this, c => { c.LoadImage(); c.Invalidate(); });
      ToolTip = tooltip;
    }

    void LoadImage()
    {
      m_image = MappingIcons.Get(m_resource_id, 16);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      m_hot = true;
      Invalidate();
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      m_hot = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      e.Handled = true;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Buttons == MouseButtons.Primary)
      {
        e.Handled = true;
        Clicked?.Invoke(this, EventArgs.Empty);
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // Unlike the toggle button, the highlight here depends on hover alone.
      if (m_hot)
        e.Graphics.FillRectangle(MappingListColors.SelectedBackground, 0, 0, Width, Height);
      MappingIcons.Draw(e.Graphics, m_image, this, new PointF(0, 0));
    }
  }

  /// <summary>
  /// A single row in the channel list. Shows the number (editable on double-click),
  /// type and name, eye toggle, duplicate and delete buttons. The text area
  /// highlights when selected.
  /// </summary>
  class MappingChannelListItem : Panel
  {
    readonly TextBox m_number_tb;
    readonly Label m_type_lb;
    readonly Label m_name_lb;
    readonly MappingWidgetToggleButton m_toggle;
    readonly MappingRowIconButton m_duplicate_btn;
    readonly MappingRowIconButton m_delete_btn;
    readonly Panel m_row_panel;
    readonly Panel m_text_panel;

    bool m_selected;
    bool m_editing;
    /// <summary>
    /// Text of the number box when the current edit began, restored on cancel and reported as
    /// OldNumber on commit.
    /// </summary>
    string m_number_before_edit;

    public ChannelItem Channel { get; private set; }
    /// <summary>
    /// Index of this row in the parent list; MappingChannelList sets it at construction and uses it
    /// as the selection index when the row asks to be selected.
    /// </summary>
    public int Row { get; set; }

    public event EventHandler SelectRequested;
    public event EventHandler<ChannelEditEventArgs> EditBegin;
    public event EventHandler<ChannelEditEventArgs> EditCommit;
    public event EventHandler<ChannelToggleEventArgs> WidgetToggled;
    public event EventHandler<ChannelActionEventArgs> DuplicateRequested;
    public event EventHandler<ChannelActionEventArgs> DeleteRequested;

    public MappingChannelListItem(ChannelItem channel, int row)
    {
      Channel = channel;
      Row = row;

      // Number text box — read-only until a double-click begins an edit.
      m_number_tb = new TextBox
      {
        Text = channel.Number ?? "",
        ReadOnly = true,
        Width = 44
      };
      m_number_tb.KeyDown += OnNumberKeyDown;
      m_number_tb.LostFocus += OnNumberLostFocus;
      // A double-click turns the read-only box into an editor through BeginEdit; a single press
      // also selects the row.
      m_number_tb.MouseDoubleClick += (s, e) => BeginEdit();
      m_number_tb.MouseDown += (s, e) => SelectRequested?.Invoke(this, EventArgs.Empty);

      m_type_lb = new Label
      {
        Text = channel.Type ?? "",
        VerticalAlignment = VerticalAlignment.Center
      };
      // No wrapping and no ellipsis: the channel name is shown on one line in full.
      m_name_lb = new Label
      {
        Text = channel.Name ?? "",
        VerticalAlignment = VerticalAlignment.Center,
        Wrap = WrapMode.None
      };

      m_text_panel = new Panel
      {
        Content = new StackLayout
        {
          Orientation = Orientation.Horizontal,
          Spacing = 4,
          VerticalContentAlignment = VerticalAlignment.Center,
          Items =
          {
            new StackLayoutItem(m_type_lb),
            new StackLayoutItem(m_name_lb)
          }
        }
      };
      RhinoLayout.DisablePanelColorStyling(m_text_panel, RhinoLayout.DisablePanelColorStylingProperty.All);

      m_toggle = new MappingWidgetToggleButton { On = channel.WidgetShown };
      m_toggle.Toggled += OnToggle;

      m_duplicate_btn = new MappingRowIconButton(
        Rhino.Resources.ResourceIds.Svg_CopySvg,
        Localization.LocalizeString("Duplicate mapping", 5396));
      m_duplicate_btn.Clicked += (s, e) =>
      {
        DuplicateRequested?.Invoke(this, new ChannelActionEventArgs { Item = Channel });
      };

      m_delete_btn = new MappingRowIconButton(
        Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg,
        Localization.LocalizeString("Delete mapping", 5397));
      m_delete_btn.Clicked += (s, e) =>
      {
        DeleteRequested?.Invoke(this, new ChannelActionEventArgs { Item = Channel });
      };

      // Columns are the number, the text panel that takes the spare width, then duplicate, widget
      // toggle and delete, each at its natural width.
      var row_layout = new TableLayout
      {
        Spacing = new Size(4, 2),
        Padding = new Padding(2, 1),
        Rows =
        {
          new TableRow(
            new TableCell(m_number_tb, scaleWidth: false),
            new TableCell(m_text_panel, scaleWidth: true),
            new TableCell(m_duplicate_btn, scaleWidth: false),
            new TableCell(m_toggle, scaleWidth: false),
            new TableCell(m_delete_btn, scaleWidth: false))
        }
      };

      // Outer panel holding the row layout.
      m_row_panel = new Panel { Content = row_layout };
      Content = m_row_panel;

      // Single clicks anywhere in the row (including over labels and on the
      // row background/padding) direct to the SelectRequested event so
      // the parent list can update selection state.
      MouseDown += (s, e) => SelectRequested?.Invoke(this, EventArgs.Empty);
      m_text_panel.MouseDown += (s, e) => SelectRequested?.Invoke(this, EventArgs.Empty);
      m_type_lb.MouseDown += (s, e) => SelectRequested?.Invoke(this, EventArgs.Empty);
      m_name_lb.MouseDown += (s, e) => SelectRequested?.Invoke(this, EventArgs.Empty);

      UpdateColors();
      // The ApplyTheme callback reapplies the colours, as they are read from the theme only when
      // UpdateColors runs.
      EtoExtensions.ApplyTheme(this, this, c => c.UpdateColors());
    }

    public bool Selected
    {
      get { return m_selected; }
      set
      {
        m_selected = value;
        UpdateColors();
      }
    }

    public bool WidgetShown
    {
      get { return m_toggle.On; }
      set { m_toggle.On = value; }
    }

    /// <summary>
    /// Refreshes the row for a channel with the same number without rebuilding it. Labels are
    /// reassigned only when their text differs, and the number box is left alone while an edit is
    /// open so typed text is not overwritten; the widget state is always taken from the channel.
    /// </summary>
    public void UpdateFrom(ChannelItem channel)
    {
      Channel = channel;
      if (m_type_lb.Text != (channel.Type ?? "")) m_type_lb.Text = channel.Type ?? "";
      if (m_name_lb.Text != (channel.Name ?? "")) m_name_lb.Text = channel.Name ?? "";
      if (!m_editing)
      {
        if (m_number_tb.Text != (channel.Number ?? "")) m_number_tb.Text = channel.Number ?? "";
      }
      WidgetShown = channel.WidgetShown;
    }

    void UpdateColors()
    {
      // Only the text panel is coloured; the number box and the icon buttons keep their own
      // backgrounds.
      m_text_panel.BackgroundColor = m_selected ? MappingListColors.SelectedBackground : Colors.Transparent;
      var fg = m_selected ? MappingListColors.SelectedText : MappingListColors.Text;
      m_type_lb.TextColor = fg;
      m_name_lb.TextColor = fg;
    }

    public void BeginEdit()
    {
      // Re-entry while an edit is already open is ignored.
      if (m_editing) return;
      m_number_before_edit = m_number_tb.Text;
      var args = new ChannelEditEventArgs { Item = Channel, OldNumber = m_number_before_edit };
      EditBegin?.Invoke(this, args);
      // If a handler set Cancel, the box stays read-only and no edit starts.
      if (args.Cancel) return;

      m_editing = true;
      m_number_tb.ReadOnly = false;
      // Focus and select all so typing replaces the whole number.
      m_number_tb.Focus();
      m_number_tb.SelectAll();
    }

    void EndEdit(bool commit)
    {
      if (!m_editing) return;
      // The flag is cleared before EditCommit is raised, so a handler that calls UpdateFrom sees
      // the row as not editing and can write the number box.
      m_editing = false;
      m_number_tb.ReadOnly = true;
      if (commit)
      {
        EditCommit?.Invoke(this, new ChannelEditEventArgs
        {
          Item = Channel,
          OldNumber = m_number_before_edit,
          NewNumber = m_number_tb.Text
        });
      }
      else
      {
        // Cancel restores the text shown before the edit; no event is raised.
        m_number_tb.Text = m_number_before_edit;
      }
    }

    void OnNumberKeyDown(object sender, KeyEventArgs e)
    {
      // Keys only matter during an edit: Enter commits, Escape restores the old text, and both are
      // marked handled.
      if (!m_editing) return;
      if (e.Key == Keys.Enter)
      {
        EndEdit(commit: true);
        e.Handled = true;
      }
      else if (e.Key == Keys.Escape)
      {
        EndEdit(commit: false);
        e.Handled = true;
      }
    }

    void OnNumberLostFocus(object sender, EventArgs e)
    {
      // Leaving the box counts as confirming, so clicking elsewhere commits just like Enter.
      if (m_editing) EndEdit(commit: true);
    }

    void OnToggle(object sender, EventArgs e)
    {
      // The row flips its own toggle before raising WidgetToggled, so Show is the new state; a
      // later UpdateFrom may set it back from the channel.
      bool show = !m_toggle.On;
      m_toggle.On = show;
      WidgetToggled?.Invoke(this, new ChannelToggleEventArgs { Item = Channel, Show = show });
    }
  }

  /// <summary>
  /// Scrollable list of MappingChannelListItem rows. Selection state is owned
  /// by the list itself.
  /// </summary>
  class MappingChannelList : Panel
  {
    readonly List<MappingChannelListItem> m_items = new List<MappingChannelListItem>();
    /// <summary>
    /// -1 means no selection; otherwise it is an index into m_items.
    /// </summary>
    int m_selected_row = -1;

    public event EventHandler SelectionChanged;
    public event EventHandler<ChannelEditEventArgs> ChannelEditing;
    public event EventHandler<ChannelEditEventArgs> ChannelEdited;
    public event EventHandler<ChannelToggleEventArgs> WidgetToggled;
    public event EventHandler<ChannelActionEventArgs> ChannelDuplicated;
    public event EventHandler<ChannelActionEventArgs> ChannelDeleted;

    public MappingChannelList()
    {
      Height = 90;
    }

    public int Count => m_items.Count;

    /// <summary>
    /// Builds a new list on every read.
    /// </summary>
    public IReadOnlyList<ChannelItem> Channels =>
      m_items.Select(i => i.Channel).ToList();

    // Detect whether the new item list has the same shape (same length, same
    // channel numbers) so we can update rows in place instead of rebuilding them.
    bool SameStructure(List<ChannelItem> items)
    {
      // Empty input never counts as the same shape, so an empty item list always rebuilds. For
      // current numbers "1","2", new items "1","2" reuse the rows, while "1","3" or three items
      // force a rebuild.
      if (items == null || items.Count == 0 || items.Count != m_items.Count)
        return false;
      for (int i = 0; i < items.Count; i++)
      {
        if (m_items[i].Channel.Number != items[i].Number)
          return false;
      }
      return true;
    }

    public void SetItems(List<ChannelItem> items)
    {
      if (SameStructure(items))
      {
        // Fast path: update each row in place so hover/selection state survives.
        for (int i = 0; i < items.Count; i++)
          m_items[i].UpdateFrom(items[i]);

        if (m_selected_row >= m_items.Count)
          m_selected_row = m_items.Count - 1;
        // Reapplying selection keeps the row highlights in step with m_selected_row after the
        // refresh.
        ApplySelection();
        return;
      }

      // Detach event subscriptions from items being discarded so their
      // closures can be collected rather than accumulating across structural
      // changes.
      foreach (var existing in m_items)
      {
        existing.SelectRequested -= OnItemSelectRequested;
        existing.EditBegin -= OnItemEditBegin;
        existing.EditCommit -= OnItemEditCommit;
        existing.WidgetToggled -= OnItemWidgetToggled;
        existing.DuplicateRequested -= OnItemDuplicateRequested;
        existing.DeleteRequested -= OnItemDeleteRequested;
      }

      m_items.Clear();

      var layout = new TableLayout { Spacing = new Size(0, 0) };
      int row = 0;
      foreach (var ch in items)
      {
        // Row numbers follow the order of items, starting at 0, and OnItemSelectRequested uses
        // them as the selected index.
        var item = new MappingChannelListItem(ch, row++);
        item.SelectRequested += OnItemSelectRequested;
        item.EditBegin += OnItemEditBegin;
        item.EditCommit += OnItemEditCommit;
        item.WidgetToggled += OnItemWidgetToggled;
        item.DuplicateRequested += OnItemDuplicateRequested;
        item.DeleteRequested += OnItemDeleteRequested;
        m_items.Add(item);
        layout.Rows.Add(item);
      }

      // Trailing empty row that absorbs extra vertical space so list rows stack
      // from the top instead of being distributed across the viewport.
      layout.Rows.Add(null);

      // The Stack expands horizontally because its viewport is wider than the layout,
      // so we paint the extra width the same as the list background.
      var stack = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        VerticalContentAlignment = VerticalAlignment.Top,
        Width = 1,
        BackgroundColor = MappingListColors.ListBackground
      };
      stack.Items.Add(new StackLayoutItem(layout, expand: true));

      var scrollable = new Scrollable
      {
        Border = BorderType.None,
        Padding = 1,
        BackgroundColor = MappingListColors.ListBackground,
        Content = stack
      };
      RhinoLayout.DisablePanelColorStyling(scrollable, RhinoLayout.DisablePanelColorStylingProperty.All);
      // The theme callback repaints the stack and the scrollable with the list background of the
      // new theme.
      EtoExtensions.ApplyTheme(scrollable, () =>
      {
        stack.BackgroundColor = MappingListColors.ListBackground;
        scrollable.BackgroundColor = MappingListColors.ListBackground;
      });

      Content = scrollable;

      // Keeps the old selection index when it still fits; e.g. with row 4 selected and three new
      // items it moves to 2, and with no items to -1. This clamp does not raise SelectionChanged.
      if (m_selected_row >= m_items.Count)
        m_selected_row = m_items.Count - 1;
      ApplySelection();
    }

    public int SelectedRow
    {
      get { return m_selected_row; }
      set
      {
        // Clamps to the range -1 to Count-1; e.g. with three rows 5 becomes 2 and -4 becomes -1.
        // Only a real change reapplies the highlights and raises SelectionChanged.
        int clamped = value;
        if (clamped >= m_items.Count) clamped = m_items.Count - 1;
        if (clamped < -1) clamped = -1;
        if (m_selected_row != clamped)
        {
          m_selected_row = clamped;
          ApplySelection();
          SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    public int[] SelectedRows
    {
      // Single selection only: the array holds at most one index.
      get { return m_selected_row < 0 ? new int[0] : new[] { m_selected_row }; }
      set
      {
        // Only the first entry is used; null or empty clears the selection.
        SelectedRow = (value != null && value.Length > 0) ? value[0] : -1;
      }
    }

    public ChannelItem SelectedItem
    {
      get
      {
        if (m_selected_row < 0 || m_selected_row >= m_items.Count)
          return null;
        return m_items[m_selected_row].Channel;
      }
    }

    public IEnumerable<ChannelItem> SelectedItems
    {
      get
      {
        var sel = SelectedItem;
        if (sel != null) yield return sel;
      }
    }

    /// <summary>
    /// Out-of-range rows are ignored; otherwise the row runs its own BeginEdit, which a
    /// ChannelEditing handler may still cancel.
    /// </summary>
    public void BeginEdit(int row)
    {
      if (row < 0 || row >= m_items.Count) return;
      m_items[row].BeginEdit();
    }

    void ApplySelection()
    {
      for (int i = 0; i < m_items.Count; i++)
        m_items[i].Selected = (i == m_selected_row);
    }

    /// <summary>
    /// Rows report themselves as sender; their Row index becomes the new selection through the
    /// clamping setter.
    /// </summary>
    void OnItemSelectRequested(object sender, EventArgs e)
    {
      var item = (MappingChannelListItem)sender;
      SelectedRow = item.Row;
    }

    /// <summary>
    /// The row's event args are passed through unchanged, so a Cancel set by a ChannelEditing
    /// handler reaches the row.
    /// </summary>
    void OnItemEditBegin(object sender, ChannelEditEventArgs e) =>
      ChannelEditing?.Invoke(this, e);

    void OnItemEditCommit(object sender, ChannelEditEventArgs e) =>
      ChannelEdited?.Invoke(this, e);

    void OnItemWidgetToggled(object sender, ChannelToggleEventArgs e) =>
      WidgetToggled?.Invoke(this, e);

    void OnItemDuplicateRequested(object sender, ChannelActionEventArgs e) =>
      ChannelDuplicated?.Invoke(this, e);

    void OnItemDeleteRequested(object sender, ChannelActionEventArgs e) =>
      ChannelDeleted?.Invoke(this, e);
  }

  /// <summary>
  /// Button showing an open or closed lock icon at 24 px according to Locked.
  /// </summary>
  class TwoLockButton : Button
  {
    Icon unlocked_image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_LockSmallOpenSvg, 24);
    Icon locked_image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_LockSmallClosedSvg, 24);

    public bool Locked
    {
      get => m_locked;
      set
      {
        // The setter swaps the image even when the value is unchanged, so reassigning the same
        // value still installs a freshly loaded icon.
        m_locked = value;
        if (m_locked)
          Image = locked_image;
        else
          Image = unlocked_image;
      }
    }

    bool m_locked;

    public TwoLockButton()
    {
      Height = 24;
      Width = 24;

      Image = unlocked_image;
      Locked = false;

      // The theme callback reloads both icons and reassigns the current lock state so the button
      // picks up the new image.
      EtoExtensions.ApplyTheme(this, this, c =>
      {
        c.unlocked_image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_LockSmallOpenSvg, 24);
        c.locked_image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_LockSmallClosedSvg, 24);
        c.Locked = c.m_locked;
      });
    }
  }
}
