/*
 * Presents a colour drop-down whose entries are source choices (By Layer, By Parent, and By
 * Display when diamonds are drawn), eight fixed swatches and a final Other entry, with an optional
 * "(varies)" entry in front. Property setters store a value and call CreateList, which builds the
 * items once and afterwards only moves the selection to the entry matching the current colour or
 * source. Closing the list on Other opens a colour dialog; the picked colour either selects a
 * matching swatch or becomes the Other swatch, and OtherColorChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.ObjectProperties;
using Color = Eto.Drawing.Color;

namespace Rhino.UI.Controls
{
  class DisplayColorDropDown : DropDown
  {
    // public delegates
    public delegate void ColorChange();

    // public events
    public event ColorChange OtherColorChanged;
    protected virtual void OnOtherColorChanged()
    {
      OtherColorChanged?.Invoke();
    }

    // private fields
    private ObjectPlotColorSource m_object_plot_color_source;
    private ObjectColorSource m_object_color_source;
    /// <summary>
    /// While true, CreateList returns at once, so selection changes made inside it cannot start a
    /// nested pass.
    /// </summary>
    private bool m_setup;
    private Color m_selected_color = Colors.White;
    private bool m_color_varies;
    /// <summary>
    /// Makes the next ColorFromObject pass of CreateList reselect the Other entry even when
    /// SelectedIndex already points at it; CreateList clears it again.
    /// </summary>
    private bool m_reset_color;

    // Localized strings
    private readonly string m_varies = Localization.LocalizeString("(varies)", 202);
    private readonly string m_by_display = Localization.LocalizeString("By Display", 633);
    private readonly string m_by_layer = Localization.LocalizeString("By Layer", 740);
    private readonly string m_by_parent = Localization.LocalizeString("By Parent", 743);
    private readonly string m_black = Localization.LocalizeString("Black", 760);
    private readonly string m_white = Localization.LocalizeString("White", 779);
    private readonly string m_red = Localization.LocalizeString("Red", 824);
    private readonly string m_yellow = Localization.LocalizeString("Yellow", 825);
    private readonly string m_green = Localization.LocalizeString("Green", 827);
    private readonly string m_cyan = Localization.LocalizeString("Cyan", 828);
    private readonly string m_blue = Localization.LocalizeString("Blue", 829);
    private readonly string m_magenta = Localization.LocalizeString("Magenta", 830);
    private readonly string m_other = Localization.LocalizeString("Other", 831);

    // public constructors
    public DisplayColorDropDown()
    {
      CreateList();
    }
    /// <summary>
    /// DrawDiamonds is set before CreateList because items are only built while the list is empty;
    /// this adds the By Display entry and diamond swatches.
    /// </summary>
    public DisplayColorDropDown(bool useDiamonds)
    {
      DrawDiamonds = useDiamonds;
      CreateList();
    }

    // public properties
    public Color SelectedColor
    {
      get { return m_selected_color; }
      set
      {
        // An unchanged value returns early so the list is not reworked.
        if (m_selected_color == value)
          return;
        m_selected_color = value;

        // The last item is the Other entry. It is replaced so the list shows the new swatch colour.
        if (SelectedIndex != -1 && SelectedIndex == Items.Count - 1)
        {
          Items.RemoveAt(Items.Count - 1);
          Items.Add(new ObjectPropertySourceItem {Text = m_other, Color = value});
        }

        CreateList();
      }
    }
    public bool ColorVaries
    {
      get { return m_color_varies; }
      set
      {
        if (m_color_varies == value)
          return;
        m_color_varies = value;
        UpdateBindings(BindingUpdateMode.Destination);
        // Turning ColorVaries off does not remove the "(varies)" entry here; OnDropDownClosed
        // drops it the next time the list closes.
        CreateList();
      }
    }
    public ObjectPlotColorSource ObjectPlotColorSource
    {
      get { return m_object_plot_color_source; }
      set
      {
        if (m_object_plot_color_source == value)
          return;
        m_object_plot_color_source = value;
        CreateList();
      }
    }
    public ObjectColorSource ObjectColorSource
    {
      get { return m_object_color_source; }
      set
      {
        if (m_object_color_source == value)
          return;
        m_object_color_source = value;
        CreateList();
      }
    }
    /// <summary>
    /// Changing this after construction does not rebuild the entries, but it does switch CreateList
    /// between matching ObjectColorSource and ObjectPlotColorSource.
    /// </summary>
    public bool DrawDiamonds { get; set; }

    // private methods
    private void CreateList()
    {
      if (m_setup)
        return;

      // Items are created only when the list is empty, so later calls only adjust the selection.
      if (!Items.Any())
        Items.AddRange(GetDisplayColors());

      m_setup = true;

      // In varies mode the "(varies)" entry is ensured at index 0 and selected, and no colour or
      // source matching happens.
      if (ColorVaries)
      {
        var varies = Items.OfType<ObjectPropertySourceItem>().FirstOrDefault();
        if (varies?.Text != m_varies)
          Items.Insert(0,new ObjectPropertySourceItem {Text = m_varies, Color = Colors.White});
        if (SelectedIndex != 0)
          SelectedIndex = 0;
        m_setup = false;
        return;
      }

      // Snapshot of the same item objects; its indexes line up with Items because every entry
      // added here is an ObjectPropertySourceItem.
      var last = Items.OfType<ObjectPropertySourceItem>().ToList();

      if (ObjectColorSource == ObjectColorSource.ColorFromObject)
      {
        // Left at default(Color), the selection is not touched. Example: without diamonds or
        // "(varies)" the order is By Layer 0, By Parent 1, Black 2, White 3, Red 4, so Red selects
        // index 4, and White selects index 3 rather than By Layer because source entries are not
        // swatches.
        if (SelectedColor != default(Color))
        {
          var item = Items.OfType<ObjectPropertySourceItem>().FirstOrDefault(c => IsSwatch(c) && c.Color == SelectedColor);
          if (item != null)
          {
            var index = Items.IndexOf(item);
            last[index].Color = SelectedColor;
            SelectedIndex = index;
          }
          else
          {
            // No swatch matches, so the colour is written to the last entry, Other, which is then
            // selected.
            last[Items.Count-1].Color = SelectedColor;
            if (SelectedIndex != Items.Count - 1 || m_reset_color)
            {
              SelectedIndex = Items.Count - 1;
              m_reset_color = false;
            }
          }
        }
      }      
      else if (!DrawDiamonds)
      {
        // Without diamonds the first entry whose ObjectColorSource equals the current value is
        // selected; with no match the selection stays as it was.
        var item = Items.OfType<ObjectPropertySourceItem>().FirstOrDefault(c => c.ObjectColorSource == ObjectColorSource);

        if (item != null)
          SelectedIndex = Items.IndexOf(item);
      }
      else
      {
        // With diamonds the plot colour source decides, which lets By Display be selected.
        var item = Items.OfType<ObjectPropertySourceItem>().FirstOrDefault(c => c.ObjectPlotColorSource == ObjectPlotColorSource);

        if (item != null)
          SelectedIndex = Items.IndexOf(item);
      }

      m_setup = false;
    }
    protected override void OnDropDownClosed(EventArgs e)
    {
      base.OnDropDownClosed(e);

      var items = Items.OfType<ObjectPropertySourceItem>().ToList();
      if (!items.Any())
        return;
      if (SelectedIndex == -1)
        return;

      // Taken before any removal below, so it still refers to the entry the user chose.
      var item = items[SelectedIndex];

      var varies = Items.OfType<ObjectPropertySourceItem>().FirstOrDefault();
      // A leftover "(varies)" entry is removed once ColorVaries is off, and the snapshot is
      // refreshed so its indexes match Items again.
      if (varies?.Text == m_varies && ColorVaries == false)
      {
        Items.RemoveAt(0);
        items = Items.OfType<ObjectPropertySourceItem>().ToList();
      }

      if (item == null)
        return;
      if (item.Text != m_other)
        return;

      // The dialog starts at white with alpha editing on; anything but OK leaves the selection as
      // it is.
      var colorDialog = new ColorDialog { Color = Colors.White };
      colorDialog.AllowAlpha = true;
      var result = colorDialog.ShowDialog(RhinoEtoApp.MainWindow);
      if (result != DialogResult.Ok)
        return;
      var color = colorDialog.Color;
      // An exact match with an existing swatch, Other included, just selects that entry.
      var last = items.FirstOrDefault(c => IsSwatch(c) && c.Color == color);
      if (last != null)
      {
        SelectedIndex = items.IndexOf(last);
        return;
      }

      // Setting SelectedColor replaces the Other entry when it is selected and runs CreateList,
      // which in ColorFromObject mode reselects Other because m_reset_color is set.
      m_reset_color = true;
      SelectedColor = color;
      items = Items.OfType<ObjectPropertySourceItem>().ToList();
      // Writes the colour to whichever entry is selected after the list has been reworked.
      items[SelectedIndex].Color = color;
      OtherColorChanged?.Invoke();
    }
    /// <summary>
    /// Order is fixed: optional "(varies)", optional By Display, By Layer, By Parent, Black, White,
    /// Red, Yellow, Green, Cyan, Blue, Magenta, Other. Only the source entries carry source values,
    /// and Other starts with the current SelectedColor.
    /// </summary>
    private IEnumerable<ObjectPropertySourceItem> GetDisplayColors()
    {
      var items = new List<ObjectPropertySourceItem>();

      if (ColorVaries)
        items.Add(new ObjectPropertySourceItem { Text = m_varies, Color = Colors.White });
      if (DrawDiamonds)
        items.Add(new ObjectPropertySourceItem
        {
          UseDiamondSwatch = DrawDiamonds, Text = m_by_display, Color = Colors.White,
          ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromDisplay
        });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_by_layer, Color = Colors.White,
        ObjectColorSource = ObjectColorSource.ColorFromLayer, ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromLayer
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_by_parent, Color = Colors.White,
        ObjectColorSource = ObjectColorSource.ColorFromParent, ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromParent
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_black, Color = Colors.Black
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_white, Color = Colors.White
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_red, Color = Colors.Red
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_yellow, Color = Colors.Yellow
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_green, Color = Colors.Green
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_cyan, Color = Colors.Cyan
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_blue, Color = Colors.Blue
      }); 
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_magenta, Color = Colors.Magenta
      });
      items.Add(new ObjectPropertySourceItem
      {
        UseDiamondSwatch = DrawDiamonds, Text = m_other, Color = SelectedColor
      });
      return items;
    }
    /// <summary>
    /// Classifies by displayed text: everything except "(varies)" and the By Display/Layer/Parent
    /// entries counts as a swatch, Other included, so the white source entries never match a white
    /// colour.
    /// </summary>
    private bool IsSwatch(ObjectPropertySourceItem item)
    {
      return item.Text != m_varies && item.Text != m_by_display && item.Text != m_by_layer && item.Text != m_by_parent;
    }
  }
}
