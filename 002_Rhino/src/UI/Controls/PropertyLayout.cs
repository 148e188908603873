/*
 * Stacks headings and label/content rows in a DynamicLayout. A run of property rows shares one
 * vertical table, opened by the first row and closed by the next heading, so the labels in a group
 * line up. Unless some row asked to expand, OnPreLoad adds a closing empty row to take any spare
 * height.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class PropertyLayout : Panel
  {
    readonly DynamicLayout layout;
    DynamicTable currentTable;
    bool inProperty;
    bool hasExpanded;

    public Size Spacing
    {
      get { return layout.DefaultSpacing ?? Size.Empty; }
      set { layout.DefaultSpacing = value; }
    }

    public Padding LabelPadding { get; set; }

    public PropertyLayout()
    {
      layout = new DynamicLayout { DefaultSpacing = Size.Empty };
      Content = layout;
    }

    public void AddHeading(Control header)
    {
      // The open property group has to end first, or the heading would land inside its table.
      if (inProperty)
      {
        layout.EndVertical();
        inProperty = false;
      }
      header = new Panel { Content = header, Style = "property-header" };
      layout.Add(header);
    }

    public void AddPropertyRow(Control label, Control content, HorizontalAlignment alignment = HorizontalAlignment.Left, bool expand = false)
    {
      if (!inProperty)
      {
        currentTable = layout.BeginVertical();
        inProperty = true;
      }
      // Null cells scale, so they pad the content to the left, centered or right position. Any
      // other alignment leaves the content unwrapped.
      switch (alignment)
      {
        case HorizontalAlignment.Left:
          content = TableLayout.Horizontal(content, null);
          break;
        case HorizontalAlignment.Center:
          content = TableLayout.Horizontal(null, content, null);
          break;
        case HorizontalAlignment.Right:
          content = TableLayout.Horizontal(null, content);
          break;
      }
      label = new Panel { Content = label, Style = "property-label", Padding = LabelPadding };
      // An expanding row makes both its own row and the enclosing group table scale vertically.
      if (expand && currentTable != null)
        currentTable.YScale = true;
      hasExpanded |= expand;
      layout.BeginHorizontal(yscale: expand);
      layout.Add(label);
      layout.Add(content);
      layout.EndHorizontal();
    }

    protected override void OnPreLoad(System.EventArgs e)
    {
      // When a row already absorbs extra height, the empty closing row is not needed.
      if (!hasExpanded)
      {
        layout.Add(null);
      }
      base.OnPreLoad(e);
    }
  }
}
