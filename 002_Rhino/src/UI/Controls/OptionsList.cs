/*
 * Builds a vertical list of option rows inside a panel. Each Add method wraps its arguments in an
 * item: a section header, a full-row control, a label with a control, or a pair of controls.
 * AddItem then appends the item to Items and hands it, with its index, to the layout. The layout's
 * ContentControl becomes the panel's content. The layout is made once in the constructor, so the
 * tooltip, spacing and divider choices are fixed for the list's lifetime.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using static Rhino.UI.EtoExtensions;

namespace Rhino.UI.Controls
{
  internal class OptionsList : Panel
  {
    List<IOptionsListItem> Items
    {
      get;
    } = new List<IOptionsListItem>();

    public OptionsList(bool showToolTips = true, int sectionSpacing = 0, bool centerDivider = false)
    {
      Padding = Padding.Empty;
      ShowToolTips = showToolTips;
      // The layout must exist before its ContentControl can be read as the panel's content on the
      // next line.
      Layout = new OptionsListLayout(this, showToolTips, sectionSpacing, centerDivider);
      Content = Layout.ContentControl;
    }

    public bool ShowToolTips { get; }
    public IOptionsListItem AddSection(string text, int indentLevel = 0)
    {
      var sectionHeader = new OptionsListSectionHeader(text, indentLevel);
      AddItem(sectionHeader);
      return sectionHeader;
    }

    public IOptionsListItem AddSection(string text, Control trailingControl, int indentLevel = 0)
    {
      var sectionHeader = new OptionsListSectionHeader(text, trailingControl, indentLevel);
      AddItem(sectionHeader);
      return sectionHeader;
    }

    /// <summary>
    /// Items default to indent level 1, one deeper than the default of 0 used for sections.
    /// </summary>
    public IOptionsListItem AddSectionItem(Control control, int indentLevel = 1)
    {
      var item = new OptionsListFullRowItem(control, indentLevel);
      AddItem(item);
      return item;
    }

    public IOptionsListItem AddSectionItem(Control control, bool drawGridLine, int indentLevel = 1)
    {
      var item = new OptionsListFullRowItem(control, drawGridLine, indentLevel);
      AddItem(item);
      return item;
    }

    public IOptionsListItem AddSectionItem(string text, Control control, int indentLevel = 1)
    {
      // The label shows its own text as a tooltip only when the list was built with ShowToolTips
      // set.
      var item = new OptionsListLabelControlItem(text, control, indentLevel, ShowToolTips);
      AddItem(item);
      return item;
    }

    public IOptionsListItem AddSectionItem(string text, Control control, bool drawGridLine, int indentLevel = 1)
    {
      var item = new OptionsListLabelControlItem(text, control, indentLevel, ShowToolTips)
      {
        DrawGridLine = drawGridLine
      };
      AddItem(item);
      return item;
    }

    public IOptionsListItem AddSectionItem(string text, Control firstControl, bool stretchFirst, Control secondControl,
      bool stretchSecond, int indentLevel = 1)
    {
      // Use a table to hold the two controls.
      var pair = new OptionsListControlPair(text, firstControl, stretchFirst, secondControl, stretchSecond, indentLevel);
      AddItem(pair);
      
      return pair;
    }

    public IOptionsListItem AddSectionItem(Control firstControl, bool stretchFirst, Control secondControl,
      bool stretchSecond, int indentLevel = 1)
    {
      // Use a table to hold the two controls.
      var pair = new OptionsListControlPair(firstControl, stretchFirst, secondControl, stretchSecond, indentLevel);
      AddItem(pair);
      return pair;
    }

    public void AddItem(IOptionsListItem item)
    {
      if (item == null)
      {
        throw new ArgumentNullException(nameof(item));
      }
      Items.Add(item);
      // The index is the item's position in Items, so the layout receives items in the order they
      // were added; a null item throws before anything is stored.
      Layout.AddItem(item, Items.Count-1);
    }

    IOptionsListLayout Layout { get; }
  }
}
