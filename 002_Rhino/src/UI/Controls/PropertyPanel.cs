/*
 * Lays out a vertical list of settings made of headers, label-plus-control rows, checkbox rows and
 * full-width rows, optionally inside a scroll area. Rows that can be highlighted are kept as
 * SettingsRow objects, so callers can toggle visibility, enabling and a modified highlight. Labels
 * from every AddRow call register with a LabelColumnGroup, which can be shared between lists. On
 * LoadComplete the group widens all label hosts to the widest label, so the controls line up in
 * one column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Control = Eto.Forms.Control;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A panel for displaying a list of settings, each with a label and control.
  /// </summary>
  internal sealed class SettingsList : Panel
  {
    /// <summary>
    /// Collects each label together with the layout that hosts it. Apply then gives every host the
    /// same width, equal to the widest label's preferred width.
    /// </summary>
    public sealed class LabelColumnGroup
    {
      internal void Add(Label label, Control host)
      {
        _labels.Add((label, host));
      }

      internal void Apply()
      {
        // Pairs whose label or host has been disposed are dropped first, so a group shared across
        // lists still works after one list is torn down.
        _labels.RemoveAll(l => l.Label.IsDisposed || l.Host.IsDisposed);
        if (_labels.Count == 0)
          return;

        // Preferred widths are rounded up before the maximum is taken. For example, 71.2 and 90
        // become 72 and 90, so every host is set to 90.
        int maxWidth = _labels.Max(l => (int)Math.Ceiling(l.Label.GetPreferredSize().Width));

        foreach (var (_, host) in _labels)
          host.Width = maxWidth;
      }

      private readonly List<(Label Label, Control Host)> _labels = new List<(Label, Control)>();
    }

    /// <summary>
    /// Entries of the shading page's colour-and-material usage list, in list order.
    /// </summary>
    public enum ColorMaterial
    {
      ObjectColor = 0,
      Texture = 1,
      SingleColor = 2,
      Custom = 3,
    }

    /// <summary>
    /// Entries of the shading page's backface usage list, in list order.
    /// </summary>
    public enum Backface
    {
      UseFrontFaceSettings = 0,
      CullBackfaces = 1,
      ObjectColor = 2,
      SingleColor = 3,
      RenderingMaterial = 4,
      CustomMaterial = 5,
    }

    /// <summary>
    /// Rows are indented by RowInset on the left, with RowTopBottomPadding above and below. Headers
    /// after the first get an extra SectionSpacing on top.
    /// </summary>
    private const int RowInset = 11;
    private const int SectionSpacing = 5;
    private const int RowTopBottomPadding = 2;
    private const int LabelControlSpacing = 8;

    private readonly StackLayout m_stack;
    private readonly LabelColumnGroup m_column_group;
    private readonly List<SettingsRow> m_rows;

    public SettingsList(bool scrollable = true, LabelColumnGroup columnGroup = null)
    {
      m_rows = new List<SettingsRow>();
      // Without a shared group, each list aligns only its own labels.
      m_column_group = columnGroup ?? new LabelColumnGroup();

      m_stack = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        Spacing = 0,
      };

      if (scrollable)
      {
        // By default the scrollable's content will be as wide as the scrollable.
        // We need the stack to be as narrow as its children.
        m_stack.Width = 1;

        Content = new Scrollable
        {
          Border = BorderType.None,
          Content = m_stack,
        };
      }
      else
      {
        Content = m_stack;
      }

      // Alignment waits for LoadComplete because preferred label sizes are measured only after the
      // controls are loaded.
      LoadComplete += (sender, e) => m_column_group.Apply();
    }

    public Padding ContentPadding
    {
      get => m_stack.Padding;
      set => m_stack.Padding = value;
    }

    /// <summary>
    /// Headers are not registered in m_rows, so only rows added through Add count here.
    /// </summary>
    public bool HasModifiedRows => m_rows.Any(row => row.Modified);

    private static Padding RowPadding => new Padding(RowInset, RowTopBottomPadding, 0, RowTopBottomPadding);

    public SettingsRow AddHeader(string text)
    {
      var headerLabel = new StaticAlignedLabel
      {
        Text = text,
        Font = EtoFonts.HeadingFont,
        UseMnemonic = false
      };

      var table = new TableLayout
      {
        Padding = new Padding(0, RowTopBottomPadding + ((m_stack.Items.Count > 0) ? SectionSpacing : 0), 0, RowTopBottomPadding),
        Spacing = new Size(0, 2),
        Rows =
        {
          new TableRow(headerLabel),
          new Divider { Height = 1 }
        }
      };

      m_stack.Items.Add(table);
      // The returned header row has no highlight action, so SetHighlight and Modified only affect
      // its visibility state.
      return new SettingsRow(table, null);
    }

    public SettingsRow AddRow(string text, Control control)
    {
      var label = new StaticAlignedLabel
      {
        Text = text,
        Wrap = WrapMode.None,
        UseMnemonic = false,
      };

      // The label sits in the middle cell of a 2-column, 3-row table. This table is also the host
      // whose width the column group sets.
      var labelLayout = new TableLayout(2, 3)
      {
        Spacing = Size.Empty,
        Padding = Padding.Empty,
      };

      // This is for VerticalAlignment.Center
      labelLayout.SetColumnScale(1);
      // Scaling the spare column keeps the label left-aligned when the host is widened to the
      // group's width.
      labelLayout.SetRowScale(0);
      labelLayout.SetRowScale(2);

      labelLayout.Add(label, 0, 1);
      m_column_group.Add(label, labelLayout);

      var layout = new TableLayout
      {
        Padding = RowPadding,
        Spacing = new Size(LabelControlSpacing, 0),
        Rows =
        {
          new TableRow
          {
            Cells =
            {
              new TableCell(labelLayout),
              new TableCell(control, true),
            }
          }
        }
      };

      // A null colour resets the label background to transparent, which is how the modified
      // highlight is cleared.
      return Add(layout, color => label.BackgroundColor = color ?? Colors.Transparent);
    }

    public SettingsRow AddCheckBox(string text, CheckBox checkBox)
    {
      checkBox.Text = text;
      checkBox.UseMnemonic = false;
      // The checkbox is wrapped so that the highlight can be painted behind its text only.
      var highlight = new CheckBoxTextHighlight(checkBox);

      var layout = new TableLayout
      {
        Padding = RowPadding,
        Rows =
        {
          new TableRow
          {
            // The empty scaled cell takes up the spare width, so the checkbox keeps its natural
            // size.
            Cells =
            {
              new TableCell(highlight),
              new TableCell(null, true),
            }
          }
        }
      };

      return Add(layout, color => highlight.HighlightColor = color);
    }

    public SettingsRow AddFullRow(Control control)
    {
      var layout = new TableLayout
      {
        Padding = RowPadding,
        Rows =
        {
          new TableRow
          {
            Cells =
            {
              new TableCell(control, true),
            }
          }
        }
      };

      // Full rows get no highlight action, so marking them modified changes nothing visible.
      return Add(layout, null);
    }

    private SettingsRow Add(Control row, Action<Color?> setHighlight)
    {
      // Rows appear in the order they are added. Each row is also tracked for HasModifiedRows.
      m_stack.Items.Add(row);

      var settingsRow = new SettingsRow(row, setHighlight);
      m_rows.Add(settingsRow);
      return settingsRow;
    }

    private void ApplyColumnGroup(object sender, EventArgs e)
    {
      m_column_group.Apply();
    }
  }

  /// <summary>
  /// A handle on one row's outer layout, which forwards visibility and enabling to it and applies
  /// highlight colours through the action its list supplied.
  /// </summary>
  internal sealed class SettingsRow
  {
    private readonly Control m_row;
    private readonly Action<Color?> m_set_highlight;
    private bool m_modified;

    internal SettingsRow(Control row, Action<Color?> setHighlight)
    {
      m_row = row;
      m_set_highlight = setHighlight;
    }

    public bool Visible
    {
      get => m_row.Visible;
      set => m_row.Visible = value;
    }

    public bool Enabled
    {
      get => m_row.Enabled;
      set => m_row.Enabled = value;
    }

    public void SetHighlight(Color? color) => m_set_highlight?.Invoke(color);

    public bool Modified
    {
      get => m_modified;
      set
      {
        m_modified = value;
        // Setting the flag to true paints the row in the shared modified colour, and setting it to
        // false clears the highlight.
        SetHighlight(value ? PropertyPanelControl.ModifiedValueColor : (Color?)null);
      }
    }
  }

  /// <summary>
  /// Hosts a checkbox and paints a coloured band behind the right-hand part of its width, which is
  /// sized to the text.
  /// </summary>
  internal sealed class CheckBoxTextHighlight : Drawable
  {
    private readonly CheckBox m_check_box;
    private Color? m_color;

    public CheckBoxTextHighlight(CheckBox checkBox)
    {
      m_check_box = checkBox;
      Content = checkBox;
    }

    public Color? HighlightColor
    {
      get => m_color;
      set
      {
        m_color = value;
        Invalidate();
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // The band's position depends on the client width, so it is repainted on every resize.
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (!m_color.HasValue || string.IsNullOrEmpty(m_check_box.Text))
        return;

      float textWidth = m_check_box.Font.MeasureString(m_check_box.Text).Width;
      // The band starts where the measured text would begin if it were right-aligned, with 2
      // pixels of margin. For example, a width of 120 and text 80 wide give x = 38, so 38 to 120
      // is filled. The value is clamped at 0 when the text is wider than the control.
      float x = Math.Max(0, ClientSize.Width - textWidth - 2);
      e.Graphics.FillRectangle(m_color.Value, x, 0, ClientSize.Width - x, ClientSize.Height);
    }
  }
}
