/*
 * Lays out an options list for macOS as one outer table that gets a nested, indented table row for
 * each item, with 8-pixel spacing throughout. AddItem sends each item, by its type, to AddSection,
 * AddFullRow or AddLabelAndControl, and each of these appends one row. The index passed with a
 * section tells whether it is the first item, which suppresses its top gap and leading divider.
 * Once items are added, OnPreLoad appends a trailing empty row.
 */
using System;
using Eto.Drawing;
namespace Rhino.UI.Controls
{
  internal class OptionsListMacLayout : Eto.Forms.TableLayout, IOptionsListLayout
  {
    protected Size TableSpacing { get; } = new Size(8, 8);

    public OptionsListMacLayout(OptionsList optionsList, bool showToolTips, int sectionSpacing, bool centerDivider)
    {
      ListControl = optionsList;
      Padding = Padding.Empty;
      Spacing = TableSpacing;
      ShowToolTips = showToolTips;
      SectionSpacing = sectionSpacing;
      CenterDivider = centerDivider;
    }

    public bool CenterDivider { get; private set; }

    public int SectionSpacing  { get; private set; }

    public bool ShowToolTips { get; private set; }

    public OptionsList ListControl { get; private set; }

    public Eto.Forms.Control ContentControl => this;

    public void AddItem(IOptionsListItem item, int index )
    {
      if (item == null) throw new ArgumentNullException("item");

      switch ( item.Type )
      {
        case OptionsListItemType.SectionHeader:
          AddSection(item,index,CenterDivider);
          break;
        case OptionsListItemType.FullRow:
          AddFullRow( item );
          break;
        default:
          AddLabelAndControl( item );
          break;
      }
    }

    protected override void OnPreLoad(EventArgs e)
    {
      // A null row is an empty scaling row in Eto, so spare height collects below the items
      // instead of stretching them.
      Rows.Add(null);
      base.OnPreLoad(e);
    }

    protected void AddSection(IOptionsListItem item, int index, bool bCentered)
    {
      // Section gap: SectionSpacing when nonzero, otherwise the 8-pixel table spacing. With
      // SectionSpacing 12, a section at index 3 gets 12 pixels of top padding, while one at index
      // 0 gets none.
      var height = TableSpacing.Height;
      if (SectionSpacing != 0)
        height = SectionSpacing;

      var tableLayout = new Eto.Forms.TableLayout
      {
        Padding = new Padding(IndentPadding(item),index < 1 ? 0 : height, 0, 0),
        Spacing = TableSpacing
      };

      var label = RhinoLayout.NewLabelSeparator(item.Text);
      label.Wrap = Eto.Forms.WrapMode.None;
      label.Font = Rhino.Resources.EtoFonts.HeadingFont;

      if (item.DrawGridLine)
      {
        // Centered: the heading is in an unscaled cell and the divider fills the rest of the same
        // line, 2 pixels away.
        if (bCentered)
        {
          var rows = tableLayout.Rows;
          rows.Add(new Eto.Forms.TableLayout
          {
            Spacing = new Size(2,0),
            Rows = {
              new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, false), NewDivider())
            }
          });
        }
        else
        {
          // Uncentered: the divider goes above the heading, except before the first item.
          if (index > 0)
            tableLayout.Rows.Add(NewDivider());
          tableLayout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, true)));
        }
      }
      else
        tableLayout.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(label, true)));

      Rows.Add(new Eto.Forms.TableRow(tableLayout));
    }

    protected void AddFullRow(IOptionsListItem item)
    {
      // An item without a control shows its text label instead.
      var control = item.Control != null ? item.Control : item.TextLabel;

      // Nested tables get the same spacing as this list, and a lone label is centered across the
      // full row.
      if (item.Control is Eto.Forms.TableLayout tableLayout)
        tableLayout.Spacing = TableSpacing;
      else if (item.Control is Eto.Forms.Label label)
        label.TextAlignment = Eto.Forms.TextAlignment.Center;

      var row = new Eto.Forms.TableLayout
      {
        Padding = new Padding(IndentPadding(item), 0, 0, 0),
        Spacing = TableSpacing,
        Rows = {
          new Eto.Forms.TableRow(new Eto.Forms.TableCell(control, true))
        }
      };
      Rows.Add(row);
    }

    protected void AddLabelAndControl(IOptionsListItem item)
    {
      // Labels in label-and-control rows are left aligned, including SecondControl when it is a
      // label.
      if (item.Control is Eto.Forms.TableLayout tableLayout)
        tableLayout.Spacing = TableSpacing;
      else if (item.Control is Eto.Forms.Label label1)
        label1.TextAlignment = Eto.Forms.TextAlignment.Left;

      if (item.SecondControl is Eto.Forms.Label label2)
        label2.TextAlignment = Eto.Forms.TextAlignment.Left;

      var row = new Eto.Forms.TableLayout()
      {
        Padding = new Padding(IndentPadding(item), 0, 0, 0),
        Spacing = TableSpacing,
        Rows = {
          new Eto.Forms.TableRow(NewLabelCell(item.TextLabel), new Eto.Forms.TableCell(item.Control, true)),
        }
      };
      Rows.Add(row);
    }

    protected int IndentPadding(IOptionsListItem item)
    {
      // Negative levels clamp to 0. Level 2 with an indented left padding of 10 gives 20 pixels.
      return System.Math.Max(0, item.IndentLevel) * RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left;
    }

    protected Eto.Forms.TableRow NewDivider()
    {
      return new Eto.Forms.TableRow(new Eto.Forms.TableCell(new Divider(), true));
    }

    protected Eto.Forms.TableCell NewLabelCell(Eto.Forms.Label label)
    {
      // The label cell scales like the control cell, so the two share the row width.
      return new Eto.Forms.TableCell(label, true);
    }
  }
}
