/*
 * Shows a dialog for choosing clipping objects, either through All/None/Custom radio buttons or by
 * checking rows in a grid whose data store is a shared ObservableCollection of ClippingObjectInfo
 * rows. Radio changes set ClippingType, push CurrentLayer's attributes back into the document and
 * redraw the views. Checkbox cells in the grid write their state into the rows and reach the
 * parent dialog to enable or disable OK. When the dialog closes, the IDs of checked rows are added
 * to SelectedClippingPlanes, and AllClippingPlanesSelected is set by comparing counts. The
 * document is looked up lazily from m_doc_serial whenever m_doc is still null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.DocObjects;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms
{
  internal class SelectClippingPlaneDialog : CommandDialog
  {
    public List<Guid> SelectedClippingPlanes { get; set; }
    public bool AllClippingPlanesSelected { get; set; }
    public ClippingType ClippingType { get; set; }
    public bool ShowClippingTypes { get; set; }
    public bool IsParticipationList { get; set; }
    public Layer CurrentLayer { get; set; }

    readonly List<RhinoObject> m_planes;
    readonly ObservableCollection<ClippingObjectInfo> m_clipping_planes;
    readonly GridView m_grid;

    string m_all;
    string m_none;
    string m_custom;
    RhinoDoc m_doc;
    readonly uint m_doc_serial;

    protected override void OnClosing(CancelEventArgs e)
    {
      if (null == m_doc)
        m_doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial);

      // Only rows whose checkbox is ticked are collected; the grid's row selection itself plays no
      // part here.
      foreach (ClippingObjectInfo item in m_clipping_planes.Where(c => c.Checked))
      {
        SelectedClippingPlanes.Add(item.Id);
      }

      // A count comparison, so with 3 planes and 3 checked rows this is true, and with 2 checked
      // it is false.
      AllClippingPlanesSelected = SelectedClippingPlanes.Count == m_planes.Count;

      base.OnClosing(e);
    }

    void CreateUi()
    {
      var all_radio = new RadioButton { Text = m_all };
      all_radio.CheckedChanged += RadioButtonChanged;

      var none_radio = new RadioButton(all_radio) { Text = m_none };
      none_radio.CheckedChanged += RadioButtonChanged;

      var custom_radio = new RadioButton(all_radio) { Text = m_custom };
      custom_radio.CheckedChanged += RadioButtonChanged;

      // Build clipping type radio groupbox
      var clipping_type_layout = new TableLayout();
      clipping_type_layout.Rows.Add(new TableRow(new TableCell(all_radio)));
      clipping_type_layout.Rows.Add(new TableRow(new TableCell(none_radio)));
      clipping_type_layout.Rows.Add(new TableRow(new TableCell(custom_radio)));

      // Build the custom clipping grid control
      m_grid.Columns.Add(new GridColumn
      {
        DataCell = new Eto.Forms.CustomCell { CreateCell = (o) => new ClippingPlaneCheckClass() },
        Width = 20,
        Editable = true
      });
      m_grid.Columns.Add(new GridColumn
      {
        DataCell = new Eto.Forms.TextBoxCell("Name"),
        AutoSize = true,
        Expand = true
      });
      // Every change of row selection swaps in a fresh empty list, and OnClosing then appends
      // checked IDs to whichever list is current.
      m_grid.SelectedRowsChanged += (sender, args) =>
      {
        if (null == m_doc)
          m_doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial);

        SelectedClippingPlanes = new List<Guid>();
      };
      m_grid.DataStore = m_clipping_planes;
      // With no rows, both the grid and the Custom choice are disabled.
      m_grid.Enabled = custom_radio.Enabled = m_clipping_planes.Any();

      // Set initial clipping type
      if (ShowClippingTypes)
      {
        if (ClippingType == ClippingType.All)
        {
          all_radio.Checked = true;
          DefaultButton.Enabled = true;
        }
        else if (ClippingType == ClippingType.None)
        {
          none_radio.Checked = true;
          DefaultButton.Enabled = true;
        }
        else if (ClippingType == ClippingType.Custom)
        {
          if (m_clipping_planes.Any())
          {
            custom_radio.Checked = true;
            DefaultButton.Enabled = m_clipping_planes.Any(c => c.Checked);
          }
          else
          {
            // Custom cannot be shown without rows because the Custom radio is disabled, so All is
            // selected instead.
            ClippingType = ClippingType.All;
            all_radio.Checked = true;
            DefaultButton.Enabled = m_clipping_planes.Any(c => c.Checked);
          }
        }
      }
      else
      {
        // With the type choices hidden, the dialog works only in Custom mode, and OK stays
        // disabled until at least one row is checked.
        ClippingType = ClippingType.Custom;
        DefaultButton.Enabled = m_clipping_planes.Any(c => c.Checked);
      }

      var layout = new TableLayout();
      layout.Rows.Add(new TableRow(new TableCell(m_grid)) { ScaleHeight = true });

      // Create radiobuttons for Clipping In/Exclusion
      var include_radio = new RadioButton
      {
        Text = Localization.LocalizeString("Include", 3002)
      };

      var exclude_radio = new RadioButton(include_radio)
      {
        Text = Localization.LocalizeString("Exclude", 3031),
      };

      var radios = new TableLayout
      {
        Padding = new Padding(8, 0)
      };

      radios.Rows.Add(new TableRow(new TableCell(include_radio)));
      radios.Rows.Add(new TableRow(new TableCell(exclude_radio)));

      // Main table
      var layout_main = new TableLayout { Spacing = new Size(8, 8), Padding = new Padding(8) };

      if (ShowClippingTypes)
        layout_main.Rows.Add(new TableRow(new TableCell(clipping_type_layout)));

      layout_main.Rows.Add(new TableRow(layout) { ScaleHeight = true });

      Content = layout_main;
    }

    /// <summary>
    /// Writes a copy of CurrentLayer's attributes back through Layers.Modify and redraws so the
    /// views reflect the layer; returns early when there is no layer or the document cannot be
    /// found.
    /// </summary>
    void UpdateLayerClipPreview()
    {
      if (CurrentLayer == null)
        return;

      var attributes = new Layer();
      attributes.CopyAttributesFrom(CurrentLayer);

      if (null == m_doc)
        m_doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial);

      if (m_doc == null)
        return;

      m_doc.Layers.Modify(attributes, CurrentLayer.Id, true);

      m_doc.Views.Redraw();
    }

    private void RadioButtonChanged(object sender, EventArgs e)
    {
      // Unchecking the previously selected radio also raises CheckedChanged, so only the radio
      // that became checked is handled.
      if (!(sender is RadioButton radiobutton && radiobutton.Checked))
        return;

      // Radios are identified by comparing their Text with m_all, m_none and m_custom, so those
      // three strings must differ.
      if (radiobutton.Text == m_all)
      {
        ClippingType = ClippingType.All;
        UpdateLayerClipPreview();

        DefaultButton.Enabled = true;
      }

      if (radiobutton.Text == m_none)
      {
        ClippingType = ClippingType.None;
        UpdateLayerClipPreview();

        DefaultButton.Enabled = true;
      }

      if (radiobutton.Text == m_custom)
      {
        ClippingType = ClippingType.Custom;
        UpdateLayerClipPreview();

        DefaultButton.Enabled = m_clipping_planes.Any(c => c.Checked);
      }

      if (!ShowClippingTypes)
        return;

      // When the type choices are shown, the grid is usable only while Custom is active.
      m_grid.Enabled = ClippingType == ClippingType.Custom;
    }
  }

  /// <summary>
  /// One grid row; Grid and DocumentSerial let a checkbox cell reach its grid, its dialog and the
  /// document without other references.
  /// </summary>
  internal class ClippingObjectInfo
  {
    public bool Checked { get; set; }
    public string Name { get; set; }
    public Guid Id { get; set; }
    public GridView Grid { get; set; }
    public uint DocumentSerial { get; set; }
  }

  internal class ClippingPlaneCheckClass : CheckBox
  {
    public ClippingPlaneCheckClass()
    {
      this.BindDataContext(c => c.Checked, (ClippingObjectInfo m) => m.Checked);

      CheckedChanged += (sender, args) =>
      {
        var checkbox = sender as CheckBox;
        if (null == checkbox || !(checkbox.DataContext is ClippingObjectInfo info))
          return;

        var grid = info.Grid;

        if (!(grid.DataStore is ObservableCollection<ClippingObjectInfo> model))
          return;

        // The new state is copied to every selected row, not only the row that was clicked. For
        // example, with rows 0 and 2 selected, ticking row 2 sets Checked on model[0] and
        // model[2]; a null (indeterminate) state changes nothing.
        var indices = grid.SelectedRows;

        foreach (int i in indices)
        {
          if (Checked is bool check)
            model[i].Checked = check;
        }

        // The document serial is read from the first row, so an empty collection returns before
        // the redraw.
        var doc_number = model.FirstOrDefault()?.DocumentSerial;

        if (!doc_number.HasValue)
          return;

        var doc = RhinoDoc.FromRuntimeSerialNumber(doc_number.Value);

        // The OK button is updated only in Custom mode, where at least one checked row is
        // required.
        if (grid.ParentWindow is SelectClippingPlaneDialog dialog)
        {
          if (dialog.ClippingType == ClippingType.Custom)
          {
            dialog.DefaultButton.Enabled = model.Any(c => c.Checked);
          }
        }
        doc?.Views.Redraw();

      };
    }
  }
}
