using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Controls
{
  class ExpanderHeader : StackLayout
  {
    public Divider Divider { get; }
    Panel HeaderLayout { get; }
    public Panel Header { get; }
    public ExpanderIconDrawable IconDrawable { get; }
    public Panel ContentPanel { get; }

    /// <summary>
    /// A Label argument only donates its text when a header Label already exists; the passed
    /// instance is then discarded.
    /// </summary>
    public void SetHeaderContent(Control value)
    {
      if (value is Label old_label)
      {
        var label = Header.Content as Label;
        if (label != null)
        {
          // If we already created a label then just update the text
          // to avoid useless allocations. Text is much cheaper than
          // new Label objects.
#pragma warning disable CS0618
          label.TextAlignment = TextAlignment.Left;
#pragma warning restore CS0618
          label.VerticalAlignment = VerticalAlignment.Center;
          label.Text = old_label.Text;
        }
        else
        {
#pragma warning disable CS0618
          old_label.TextAlignment = TextAlignment.Left;
#pragma warning restore CS0618
          old_label.VerticalAlignment = VerticalAlignment.Center;
          Header.Content = value;
          // This has to be done after we assign Header.Content
          FixLableFont();
        }
      }
      else
      {
        Header.Content = value;
        // This has to be done after we assign Header.Content
        FixLableFont();
      }
    }

    /// <summary>
    /// The Eto font for a Label is cached in a static var, so everytime
    /// we change our header content to a new Label, we run a new check
    /// to get the header font.
    /// </summary>
    void FixLableFont()
    {
      // Only on Windows; other platforms keep the label's default font.
      if (Header?.Content is Label newLabel && HostUtils.RunningOnWindows)
      {
#pragma warning disable CS0618 // Type or member is obsolete
        newLabel.VerticalAlignment = VerticalAlignment.Center;
#pragma warning restore CS0618 // Type or member is obsolete
        // Set the hardcoded setting to get the new font
        newLabel.Font = Resources.EtoFonts.HeadingFont;
      }
    }

    // padding to indent content on left
    int _contentIndent;
    public int ContentIndent
    {
      get
      {
        return _contentIndent;
      }
      set
      {
        _contentIndent = value;
        // Guessing here about how to indent to line up the content
        Padding padding = ContentPanel.Padding;
        // Only the left edge changes; top, right and bottom padding are preserved.
        ContentPanel.Padding = new Padding(_contentIndent, padding.Top, padding.Right, padding.Bottom);
      }
    }

    void MouseDownExpandHandler(object sender, MouseEventArgs e)
    {
      if (Collapsible)
        Expanded = !Expanded;

      // Marked handled even when not collapsible, so clicks on the header never reach parent
      // controls.
      e.Handled = true;
    }

    bool m_use_large_text = true;
    public bool UseLargeText
    {
      get { return m_use_large_text; }
      set
      {
        if (m_use_large_text == value)
          return;

        m_use_large_text = value;
        FixLableFont();
        HeaderLayout.Invalidate();
      }
    }

    bool m_collapsible = true;
    public bool Collapsible
    {
      get { return m_collapsible; }
      set
      {
        if (m_collapsible == value)
          return;

        m_collapsible = value;
        IconDrawable.Visible = value;
        // A section that cannot collapse must stay open, otherwise its content would be
        // unreachable with the icon hidden.
        if (!value)
          Expanded = true;
        HeaderLayout.Invalidate();
      }
    }

    public void AddButton(List<ButtonDrawable> buttonDrawables)
    {
      var button_panel_table = new TableLayout { Spacing = new Size(2, 2) };
      var row = new TableRow();

      foreach (var button in buttonDrawables)
      {
        row.Cells.Add(new TableCell(button));
      }

      // Empty rows above and below act as stretch rows, vertically centring the buttons in the
      // header.
      button_panel_table.Rows.Add(null);
      button_panel_table.Rows.Add(row);
      button_panel_table.Rows.Add(null);

      var header_layout_icon = new TableLayout
      {
        Rows =
                {
                    null,
                    new TableRow(IconDrawable),
                    null
                }
      };

      var header_layout_divider = new TableLayout
      {
        Rows =
                {
                    new TableRow(Divider)
                }
      };

      var header_layout = new TableLayout
      {
        Spacing = new Size(2, 0),
      Padding = new Padding(0, 0, 0, 4),
        Rows =
                {
                    new TableRow(
                        header_layout_icon,
                        Header,
                        new TableCell(header_layout_divider, true),
                        new TableCell(button_panel_table, false)
                    ),
                    null
                },
      };

      m_header_layout_panel.Content = header_layout;
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Expander"/> is expanded.
    /// </summary>
    /// <value><c>true</c> if expanded; otherwise, <c>false</c>.</value>
    public bool Expanded
    {
      get { return ContentPanel.Visible; }
      set
      {
        // Set before the early return so the icon stays in sync even when visibility is already
        // correct.
        IconDrawable.Expanded = value;
        if (ContentPanel.Visible == value)
          return;

        ContentPanel.Visible = value;
        ExpandedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler ExpandedChanged;
    Panel m_header_layout_panel;
    public ExpanderHeader()
    {
      Divider = new Divider();

      Header = new Panel();
      IconDrawable = new ExpanderIconDrawable();
      // Icon and header drive each other; both setters return early on equal values, which stops
      // the mutual updates from looping.
      IconDrawable.ExpandedChanged += (sender, args) =>
      {
        Expanded = IconDrawable.Expanded;
      };

      var expander_size = IconDrawable.Size;
      // With the 9x9 icon, padding_x is 11 and the content indent is 13, lining content up past
      // the arrow.
      var padding_x = expander_size.Width + 2;

      ContentPanel = new Panel
      {
        Visible = false,
        Padding = new Padding(padding_x + 2, 2, 0, 0)
      };

      var header_layout_icon = new TableLayout
      {
        Rows =
                {
                    null,
                    new TableRow(IconDrawable),
                    null
                }
      };

      m_header_layout_panel = new Panel();

      //adds some padding between expander, text, buttons
      var header_layout = new TableLayout
      {
        Spacing = new Size(2, 0),
        //adds padding after the panel header
        //some features (like GeometrySetDropdown) assume panel header height
        Padding = new Padding(0, 0, 0, 4),
        Rows =
                {
                    new TableRow(
                        header_layout_icon,
                        Header,
                        Divider
                    ),
                    null
                },
      };

      m_header_layout_panel.Content = header_layout;

      // Forward any mouse clicks to the button (since a Label doesn't handle mouse clicks)
      HeaderLayout = m_header_layout_panel;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;
      Items.Add(HeaderLayout);

      Items.Add(new StackLayoutItem(ContentPanel, expand: true));

      // All three header parts toggle the section because a Label does not handle clicks itself.
      HeaderLayout.MouseDown += MouseDownExpandHandler;
      Header.MouseDown += MouseDownExpandHandler;
      Divider.MouseDown += MouseDownExpandHandler;
    }
  }
}
