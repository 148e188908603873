/*
 * Shows one hatch pattern entry, a name with a preview image, in a drop-down that opens a pattern
 * selection popup when clicked instead of its own list. A pattern picked in the popup and a value
 * set through SelectedHatchItem both go through OnPatternSelected. That method replaces the items
 * with one entry, selects it and moves the view model's SelectedRow to the matching row. The last
 * shown pattern name is passed to the popup as its starting selection.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Forms;
using Rhino.UI.Internal;
using Rhino.UI.ViewModels;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Timers;

namespace Rhino.UI.Controls
{
  class HatchDropDown : DropDown
  {
    HatchPatternSelectionDialog m_hatch_selection_dialog;
    HatchItem m_selected_hatch_item;
    /// <summary>
    /// Static, so all drop-downs share it; only a non-null pattern sets it.
    /// </summary>
    static string m_selected_pattern_name;
    HatchObjectPropertiesViewModel m_view_model;

    public HatchDropDown()
    {
      this.UseRhinoStyle();

      m_hatch_selection_dialog = new HatchPatternSelectionDialog(OnPatternSelected);
      // DataContext may be unset at this point, leaving this null; OnPatternSelected tries the
      // lookup again.
      m_view_model = DataContext as HatchObjectPropertiesViewModel;
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
    }


    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Marking the event handled keeps the base list from opening, so only the popup shows.
      e.Handled = true;

      // The active document is the default; the view model's document wins when a view model
      // exists.
      uint docSerialNumber = RhinoDoc.ActiveDoc.RuntimeSerialNumber;

      if ( m_view_model != null )
        docSerialNumber = m_view_model.Document.RuntimeSerialNumber;

      m_hatch_selection_dialog.ShowPopup(this, m_selected_pattern_name, docSerialNumber);
    }

    public HatchItem SelectedHatchItem
    {
      get { return m_selected_hatch_item; }
     
      set
      {
        m_selected_hatch_item = value;

        if (value == null)
          return;

        if(m_selected_hatch_item.HatchPattern == null)
        {
          OnPatternSelected(null);
        }  
        else
        {
          // The index is looked up in the active document's hatch table.
          var pattern = RhinoDoc.ActiveDoc.HatchPatterns.FindIndex(value.HatchPattern.Index);
          OnPatternSelected(pattern);
        }
      }
    }

    private void OnPatternSelected(HatchPattern pattern)
    {
      bool found_VM = m_view_model == null;

      if(found_VM && m_view_model == null) 
        m_view_model = DataContext as HatchObjectPropertiesViewModel;


      if(pattern == null)
      {      
        // With no pattern, the entry uses the selected item's own name and image, and the view
        // model row is set to 0.
        var image_list_item = new ImageListItem { Text = SelectedHatchItem.Name, Image = SelectedHatchItem.Image };

        this.Items.Clear();
        this.Items.Add(image_list_item);
        this.SelectedIndex = 0;

        if (m_view_model != null)
          m_view_model.SelectedRow = 0;

        return;
      }      

      var bitmap = BitmapHelpers.GetHatchPreviewBmp(new Eto.Drawing.Size(48, 20), Eto.Drawing.SystemColors.ControlText, Eto.Drawing.SystemColors.ControlText, 0, pattern);
      var image_list_item2 = new ImageListItem { Text = pattern.Name, Image = bitmap };

      this.Items.Clear();
      this.Items.Add(image_list_item2);
      this.SelectedIndex = 0;
      m_selected_pattern_name = pattern.Name;

      if ( m_view_model == null ) return;

      // If the view model already shows this name, SelectedRow is left alone.
      if(m_view_model.SelectedHatchItem != null)
      {
        if (m_view_model.SelectedHatchItem.Text == pattern.Name)
          return;
      }

      // Rows match by name and the first match wins; with no match the row stays unchanged.
      var dummy_item = m_view_model.HatchCollection.FirstOrDefault(c => c.Name == pattern.Name);

      if (dummy_item == null)
        return;

      m_view_model.SelectedRow = m_view_model.HatchCollection.IndexOf(dummy_item);
    }
  }
}
