/*
 * Lays out options-list items as stacked rows of one table. AddItem picks the row shape from the
 * item type: a section heading with an optional divider, a full-width control, or a label beside
 * its control. Each row sits in a SectionItemTableLayout, which indents it by the item's
 * IndentLevel. For most items, controls that expose a ShowBorder property have it turned off
 * first. OnPreLoad adds a closing empty row so that any extra height collects below the items.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class OptionsListTableLayout : TableLayout, IOptionsListLayout
  {
    /// <summary>
    /// Initializes a new instance
    /// </summary>
    public OptionsListTableLayout(OptionsList optionsList, bool showToolTips, int sectionSpacing, bool centerDivider)
    {
      ListControl = optionsList;
      Padding = 0;
      Spacing = new Size(0,1);
      ShowToolTips = showToolTips;
      SectionSpacing = sectionSpacing;
      CenterDivider = centerDivider;
    }
    public bool CenterDivider { get; private set; }
    public int SectionSpacing { get; private set; }
    public bool ShowToolTips { get; private set; }
    public OptionsList ListControl { get; private set; }
    public Control ContentControl => this;
    /// <summary>
    /// Add an item to the layout
    /// </summary>
    /// <param name="item"></param>
    public void AddItem(IOptionsListItem item, int index)
    {
      // Section headers keep their borders, so only the other item types have ShowBorder cleared
      // on their three controls.
      if (item == null) { throw new ArgumentNullException("item"); }
      if (item.Type != OptionsListItemType.SectionHeader)
      {
        SetShowBorderFalse(item.Control);
        SetShowBorderFalse(item.FirstControl);
        SetShowBorderFalse(item.SecondControl);
      }

      // The default branch covers every item type other than SectionHeader and FullRow, giving it
      // a label-and-control row.
      switch (item.Type)
      {
        default:
          AddLabelAndControl(item);
          break;
        case OptionsListItemType.SectionHeader:
          AddSection(item, index, CenterDivider);
          break;
        case OptionsListItemType.FullRow:
          AddFullRow(item);
          break;
      }
    }
    private void SetShowBorderFalse(Control control)
    {
      // Reflection reaches any control type with a public settable ShowBorder property. DropDown
      // is left out, and a null control or one without the property or setter does nothing because
      // of the null-conditional chain.
      if (control is not DropDown)
        control?.GetType()?.GetProperty("ShowBorder")?.GetSetMethod()?.Invoke(control, [false]);
    }
    protected override void OnPreLoad(EventArgs e)
    {
      // The null row is the table's empty scaling row, so leftover vertical space goes there and
      // the items stay packed at the top.
      Rows.Add(null);
      base.OnPreLoad(e);
    }
    protected void AddSection(IOptionsListItem item, int index, bool bCentered)
    {
      var textLabel = RhinoLayout.NewLabelSeparator(item.Text, WrapMode.Word);
      textLabel.ToolTip = ShowToolTips ? textLabel.Text : null;
      textLabel.Font = Resources.EtoFonts.HeadingFont;

      // Only an OptionsListSectionHeader gets the new label stored in Control, and later the
      // divider in SecondControl.
      var header = item as OptionsListSectionHeader;
      if (header != null)
        header.Control = textLabel;

      Control trailingControl = header?.TrailingControl;

      var content = (Control)textLabel;
      // The label cell scales and the trailing cell doesn't, so the trailing control is pushed to
      // the right edge.
      if (trailingControl is not null)
      {
        var trailingTable = new TableLayout();
        trailingTable.Spacing = new Size(5, 0);
        trailingTable.Rows.Add(new TableRow(
          new TableCell(textLabel, true),
          new TableCell(trailingControl, false)
        ));

        content = trailingTable;
      }

      var itemTable = new SectionItemTableLayout(item);
      var padding = itemTable.Padding;
      // The first section, at index 0, gets no extra gap above it. Later ones do: at index 3 with
      // SectionSpacing 8, the top padding grows by 8. The bottom padding always grows by 2.
      if (0 < index)
      {
        padding.Top += SectionSpacing;
      }
      padding.Bottom += 2;
      itemTable.Padding = padding;
      if (item.DrawGridLine)
      {
        // In centered mode, the label, a divider that fills the middle and any trailing control
        // share one row.
        if (bCentered)
        {
          var centeredTable = new TableLayout();
          centeredTable.Spacing = new Size(2, 0);
          centeredTable.Rows.Add((trailingControl is null) ?
            new TableRow(
              new TableCell(textLabel, false),
              new TableCell(new Divider { Height = 1 }, true)
           )
          : new TableRow(
              new TableCell(textLabel, false),
              new TableCell(new Divider { Height = 1 }, true),
              new TableCell(trailingControl, false)
            )
          );
          itemTable.Rows.Add(centeredTable);
        }
        else
        {
          // Otherwise the heading row comes first, then a 1-pixel divider row below it with 2
          // pixels of vertical spacing between them.
          itemTable.Rows.Add(new TableRow(new TableCell(content, true)));
          itemTable.Spacing = new Size(0, 2);
          itemTable.Rows.Add(NewDivider(out Control divider));
          if (header != null)
            header.SecondControl = divider;
        }
      }
      else
      {
        itemTable.Rows.Add(new TableRow(new TableCell(content, true)));
      }

      Rows.Add(new TableRow(itemTable));
    }

    protected void AddFullRow(IOptionsListItem item)
    {
      // When the item has no Control, its TextLabel fills the row.
      var control = item.Control != null ? item.Control : item.TextLabel;

      SectionItemTableLayout itemTable = new SectionItemTableLayout(item);
      itemTable.Rows.Add(new TableRow(new TableCell(control, true)));

      // A Button with a grid line gets a top padding of 1 in place of a divider row.
      if (item.DrawGridLine && control is Button)
      {
        itemTable.Padding = new Padding(itemTable.Padding.Left, 1, itemTable.Padding.Right, itemTable.Padding.Bottom);
      }
      else if (item.DrawGridLine)
        itemTable.Rows.Add(NewDivider(out _));

      Rows.Add(itemTable);
    }

    protected void AddLabelAndControl(IOptionsListItem item)
    {
      SectionItemTableLayout itemTable = new SectionItemTableLayout(item);

      itemTable.Rows.Add(new TableRow(NewLabelCell(item.TextLabel), new TableCell(item.Control, true)));

      Rows.Add(itemTable);

      // The divider goes in a separate row, indented to match the item it follows.
      if (item.DrawGridLine)
        Rows.Add(new SectionItemTableLayout(item) { Rows = { NewDivider(out _) } });
    }

    protected TableRow NewDivider(out Control divider)
    {
      // The out parameter returns the new Divider so that AddSection can store it on the header.
      return new TableRow(new TableCell(divider = new Divider() { Height = 1 }, true));
    }
    protected TableCell NewLabelCell(Label label)
    {
      return new TableCell(label, true);
    }
    class SectionItemTableLayout : TableLayout
    {
      public SectionItemTableLayout(IOptionsListItem item)
      {
        // Negative indent levels clamp to 0. Level 2 gives twice the left padding of the Indented
        // padding type.
        var indent = Math.Max(0, item.IndentLevel) * RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left;

        int checkboxLeftAdjustment = 0;

        // A CheckBox row is shifted down by 1 pixel of top padding.
        if (item.Control is CheckBox)
          checkboxLeftAdjustment = 1;

        this.Padding = new Padding(indent, checkboxLeftAdjustment, 0, 0);
        this.Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0);
      }
    }
  }
}
