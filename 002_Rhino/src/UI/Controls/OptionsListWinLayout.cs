/*
 * Builds the Windows layout for an options list. OptionsListWinLayout reads the integer
 * Options/Advanced/OptionsListStyle setting once, in its constructor, and forwards every
 * IOptionsListLayout call to one of three inner layouts: a tree grid for 1, a flat grid for 2, or
 * a table for any other value. The table layout strips control borders, indents each item with
 * SectionItemTableLayout and draws dividers beneath items. The two grid layouts wrap items in
 * OptionsListTreeGridItem, and OptionsGridListCustomItemCell builds each row's control when the
 * grid asks for it.
 */
using System;
using static Rhino.PersistentSettings;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Layout class. OptionsList sub items list layout on windows.
  /// </summary>
  internal class OptionsListWinLayout : Eto.Forms.TableLayout, IOptionsListLayout
  {
    public OptionsListWinLayout(OptionsList optionsList, bool showToolTips, int sectionSpacing, bool centerDivider)
    {
      // A missing setting reads as 0, which selects the table layout.
      var optionsListType = RhinoAppSettings.AddChild("Options").AddChild("Advanced").GetInteger("OptionsListStyle", 0);
      switch (optionsListType)
      {
        // Use tree grid view
        case 1:
          OptionsListLyout = new OptionsListTreeGridView(optionsList);
          break;
        // Use grid view
        case 2:
          OptionsListLyout = new OptionsListGridView(optionsList);
          break;
        // Use table layout (default)
        default:
          OptionsListLyout = new OptionsListWinTableLayout(optionsList, showToolTips, sectionSpacing, centerDivider);
          break;
      }
    }

    /// <summary>
    /// The wrapper is itself an empty TableLayout. Hosts must show ContentControl, which is the
    /// inner layout.
    /// </summary>
    IOptionsListLayout OptionsListLyout { get; }

    public OptionsList ListControl => OptionsListLyout.ListControl;

    public Eto.Forms.Control ContentControl => OptionsListLyout.ContentControl;

    public void AddItem(IOptionsListItem item, int index) => OptionsListLyout.AddItem(item, index);
  }

  internal class OptionsListWinTableLayout : Eto.Forms.TableLayout, IOptionsListLayout
  {
    public OptionsListWinTableLayout(OptionsList optionsList, bool showToolTips, int sectionSpacing, bool centerDivider)
    {
      ListControl = optionsList;
      Padding = Eto.Drawing.Padding.Empty;
      Spacing = new Eto.Drawing.Size(0, 1);
      ShowToolTips = showToolTips;
      SectionSpacing = sectionSpacing;
      CenterDivider = centerDivider;
    }

    public bool CenterDivider { get; private set; }

    public int SectionSpacing { get; private set; }

    public bool ShowToolTips { get; private set; }

    public OptionsList ListControl { get; private set; }

    public Eto.Forms.Control ContentControl => this;

    public void AddItem(IOptionsListItem item, int index)
    {
      if (item == null) throw new ArgumentNullException("item");

      // Borders are removed from every control of non-header items before the row is built.
      if (item.Type != OptionsListItemType.SectionHeader)
      {
        SetShowBorderFalse(item.Control);
        SetShowBorderFalse(item.FirstControl);
        SetShowBorderFalse(item.SecondControl);
      }

      switch (item.Type)
      {
        case OptionsListItemType.SectionHeader:
          AddSection(item, index, CenterDivider);
          break;
        case OptionsListItemType.FullRow:
          AddFullRow(item);
          break;
        default:
          AddLabelAndControl(item);
          break;
      }
    }

    void SetShowBorderFalse(Eto.Forms.Control control)
    {
      // DropDown controls keep their border. On other controls, ShowBorder is set to false through
      // reflection when the type has a settable property of that name. A null control or a missing
      // property does nothing.
      if (!(control is Eto.Forms.DropDown))
        control?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(control, new object[] { false });
    }

    protected override void OnPreLoad(EventArgs e)
    {
      // Trailing null row, which Eto treats as an empty scaling row, so spare height stays below
      // the items.
      Rows.Add(null);
      base.OnPreLoad(e);
    }

    protected void AddSection(IOptionsListItem item, int index, bool bCentered)
    {
      var label = RhinoLayout.NewLabelSeparator(item.Text, Eto.Forms.WrapMode.None);
      // When tooltips are on, the tooltip repeats the heading text, e.g. for a heading cut off by
      // WrapMode.None.
      label.ToolTip = ShowToolTips ? label.Text : null; // tool tips on label
      label.Font = Rhino.Resources.EtoFonts.HeadingFont;
      // For an OptionsListSectionHeader, the label created here, and later the uncentered divider,
      // are stored back on the item so it can reach them.
      var sectionHeader = item as OptionsListSectionHeader;
      if (sectionHeader != null)
        sectionHeader.Control = label;

      var tableLayout = new SectionItemTableLayout(item);
      var sectionPadding = tableLayout.Padding;
      // SectionSpacing is added above every section except the first, and 2 pixels always go
      // below. With SectionSpacing 10 and index 2, an unindented header gets top 10, bottom 2.
      if (0 < index)
        sectionPadding.Top += SectionSpacing;
      sectionPadding.Bottom += 2;
      tableLayout.Padding = sectionPadding;

      if (item.DrawGridLine)
      {
        // Centered: the heading and a 1-pixel divider share one line, and the divider takes the
        // scaled width.
        if (bCentered)
        {
          var rows = tableLayout.Rows;
          rows.Add(new Eto.Forms.TableLayout
          {
            Spacing = new Eto.Drawing.Size(2,0),
            Rows = {
              new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, false), new Eto.Forms.TableCell(new Divider{Height = 1}, true))
            }
          });
        }
        else
        {
          // Uncentered: the heading sits above the divider, with 2 pixels between them.
          tableLayout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, true)));
          tableLayout.Spacing = new Eto.Drawing.Size(0,2);
          tableLayout.Rows.Add(NewDivider(out var divider));
          if (null != sectionHeader)
            sectionHeader.SecondControl = divider;
        }
      }
      else
        tableLayout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, true)));

      Rows.Add(new Eto.Forms.TableRow(tableLayout));
    }

    protected void AddFullRow(IOptionsListItem item)
    {
      // An item without a control shows its text label.
      var control = item.Control != null ? item.Control : item.TextLabel;

      SectionItemTableLayout tableLayout;

      var row = new SectionItemTableLayout(item);
      row.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(control, true)));
      tableLayout = row;

      // A full-row button with a grid line gets 1 pixel of top padding instead of a divider row.
      // Any other full-row item with a grid line gets a divider below it.
      if( item.DrawGridLine && control is Eto.Forms.Button button )
        tableLayout.Padding = new Eto.Drawing.Padding(tableLayout.Padding.Left, 1, tableLayout.Padding.Right, tableLayout.Padding.Bottom);
      else if (item.DrawGridLine)
        tableLayout.Rows.Add(NewDivider(out _));
      Rows.Add(tableLayout);
    }

    protected void AddLabelAndControl(IOptionsListItem item)
    {
      SectionItemTableLayout row;
      row = new SectionItemTableLayout(item);
      row.Rows.Add(new Eto.Forms.TableRow(NewLabelCell(item.TextLabel), new Eto.Forms.TableCell(item.Control, true)));
      Rows.Add(row);
      // The divider is its own indented row, placed after the item's row.
      if (item.DrawGridLine)
        Rows.Add(new SectionItemTableLayout(item) { Rows = { NewDivider(out _) } });
    }

    protected Eto.Forms.TableRow NewDivider(out Eto.Forms.Control divider)
    {
      // The divider is also returned through the out parameter so a caller can keep it, as
      // AddSection does.
      var line = new Divider { Height = 1 };
      divider = line;
      return new Eto.Forms.TableRow(new Eto.Forms.TableCell[] { new Eto.Forms.TableCell(line, true) });
    }

    protected Eto.Forms.TableCell NewLabelCell(Eto.Forms.Label label)
    {
      return new Eto.Forms.TableCell(label, true);
    }

    /// <summary>
    /// Shared row container that applies an item's indent and horizontal spacing.
    /// </summary>
    private class SectionItemTableLayout : Eto.Forms.TableLayout
    {
      public SectionItemTableLayout(IOptionsListItem item)
      {
        var top = 0;
        // A checkbox gets 1 pixel of top padding. Every other item gets none.
        if (item.Control is Eto.Forms.CheckBox checkBox)
        {
          top = 1;
        }

        // Left indent is the clamped indent level times the indented left padding. Horizontal
        // spacing follows the properties-page spacing width, with no vertical spacing.
        Padding = new Eto.Drawing.Padding(System.Math.Max(0, item.IndentLevel) * RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left, top, 0, 0);
        Spacing = new Eto.Drawing.Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0);
      }
    }
  }

  /// <summary>
  /// Builds the control for each grid row from the OptionsListTreeGridItem behind it.
  /// </summary>
  class OptionsGridListCustomItemCell : Eto.Forms.CustomCell
  {
    protected override Eto.Forms.Control OnCreateCell(Eto.Forms.CellEventArgs args)
    {
      var item = args.Item as OptionsListTreeGridItem;
      if (item != null)
      {
        var p = item.ListItem;
        // Indent padding is used only in the flat grid. In the tree grid, nesting shows the
        // hierarchy.
        var AllowIndenting = args.Grid is Eto.Forms.TreeGridView ? false : true;

        if (p.Type != OptionsListItemType.SectionHeader)
        {
          // Same border stripping as the table layout, but DropDown controls are included here.
          p.Control?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(p.Control, new object[] { false });
          p.FirstControl?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(p.FirstControl, new object[] { false });
          p.SecondControl?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(p.SecondControl, new object[] { false });
        }
        switch (p.Type)
        {
          case OptionsListItemType.SectionHeader:
            // A section header is shown as a plain label holding its text.
            return new ItemTableLayout(p, AllowIndenting)
            {
              Rows = {
              new Eto.Forms.Label{Text = p.Text}
            }
            };
          case OptionsListItemType.FullRow:
            return new ItemTableLayout(p, AllowIndenting)
            {
              Rows = {
              p.Control
            }
            };
          default:
            var layout = new ItemTableLayout(p, AllowIndenting);
            layout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(p.TextLabel, true), new Eto.Forms.TableCell(p.Control, true)));
            return layout;
        }
      }
      // Shown when the row item is not an OptionsListTreeGridItem.
      return new Eto.Forms.Label { Text = "*error* Can't get IOptionsListItem" };
    }

    class ItemTableLayout : Eto.Forms.TableLayout
    {
      public ItemTableLayout(IOptionsListItem item, bool indent)
      {
        Spacing = new Eto.Drawing.Size(0, 0);
        // Each row gets 1 pixel of bottom padding to separate it from the next.
        var left = indent ? System.Math.Max(0, item.IndentLevel) * RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left : 0;
        Padding = new Eto.Drawing.Padding(left, 0, 0, 1);
        BackgroundColor = Eto.Drawing.SystemColors.Control;
      }
    }
  }

  /// <summary>
  /// Grid Item class that stores ListItem control information.
  /// </summary>
  class OptionsListTreeGridItem : Eto.Forms.TreeGridItem
  {
    public OptionsListTreeGridItem(IOptionsListItem item)
    {
      ListItem = item;
      // Starting expanded keeps the items under a section visible.
      Expanded = true;
    }

    public IOptionsListItem ListItem { get; }
  }

  class OptionsListGridView : Eto.Forms.GridView, IOptionsListLayout
  {
    Eto.Forms.TreeGridItemCollection Collection { get; } = new Eto.Forms.TreeGridItemCollection();

    public OptionsListGridView(OptionsList optionsList)
    {
      ListControl = optionsList;
      BackgroundColor = Eto.Drawing.SystemColors.Control;
      GridLines = Eto.Forms.GridLines.None;
      Border = Eto.Forms.BorderType.None;
      ShowHeader = false;
      AllowMultipleSelection = false;
      AllowColumnReordering = false;
      AllowDrop = false;
      Columns.Add(new Eto.Forms.GridColumn { HeaderText = "Items", DataCell = new OptionsGridListCustomItemCell() });
      // Flat grid: every item, header or not, is a top-level row in insertion order.
      DataStore = Collection;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // The single column follows the control's width so cells span the whole row.
      Columns[0].Width = Width;
    }

    public OptionsList ListControl { get; }

    public Eto.Forms.Control ContentControl => this;

    public void AddItem(IOptionsListItem item, int index)
    {
      if (item == null) throw new ArgumentNullException("item");

      Collection.Add(new OptionsListTreeGridItem(item));
    }
  }

  class OptionsListTreeGridView : Eto.Forms.TreeGridView, IOptionsListLayout
  {
    /// <summary>
    /// The most recent section header. Later non-header items become its children, and items added
    /// before any header stay top-level.
    /// </summary>
    OptionsListTreeGridItem _sectionHeader;

    Eto.Forms.TreeGridItemCollection Collection { get; } = new Eto.Forms.TreeGridItemCollection();

    public OptionsListTreeGridView(OptionsList optionsList)
    {
      ListControl = optionsList;
      BackgroundColor = Eto.Drawing.SystemColors.Control;
      GridLines = Eto.Forms.GridLines.None;
      Border = Eto.Forms.BorderType.None;
      ShowHeader = false;
      AllowMultipleSelection = false;
      AllowColumnReordering = false;
      AllowDrop = false;
      Columns.Add(new Eto.Forms.GridColumn { HeaderText = "Items", DataCell = new OptionsGridListCustomItemCell() });
      // The collection is attached as DataStore only once loading completes, so items added before
      // load appear then.
      LoadComplete += (s,e) => DataStore = Collection;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      Columns[0].Width = Width;
    }

    public OptionsList ListControl { get; }

    public Eto.Forms.Control ContentControl => this;

    public void AddItem(IOptionsListItem item, int index)
    {
      if (item == null) throw new ArgumentNullException("item");

      if (item.Type == OptionsListItemType.SectionHeader)
        Collection.Add(_sectionHeader = new OptionsListTreeGridItem(item));
      else if (_sectionHeader != null)
        _sectionHeader.Children.Add(new OptionsListTreeGridItem(item));
      else
        Collection.Add(new OptionsListTreeGridItem(item));
    }
  }
}
