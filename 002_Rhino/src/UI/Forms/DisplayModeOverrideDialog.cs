/*
 * Shows one grid row per document view, each with a drop-down of display modes to force on the
 * selected objects in that view's active viewport. The constructor first records every selected
 * object's current per-viewport overrides in StartupCollection, then VariesCheck builds the rows,
 * marking a row "(varies)" when the objects disagree. Picking an entry runs the
 * DisplayModeSelectedIndex setter, which writes the override to each object at once and redraws.
 * Choosing "(varies)" puts back the recorded startup values. The document found by serial number
 * is disposed when the dialog closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rhino.DocObjects;
using Rhino.Display;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  internal class DisplayModeOverrideDialog : CommandDialog
  {
    private readonly Rhino.RhinoDoc m_doc;
    private List<Guid> SelectedObjects { get; set; }

    private readonly string m_varies = Localization.LocalizeString("(varies)", 1193);
    private readonly string m_use_view =  Localization.LocalizeString("Use viewport mode", 1194);

    private ObservableCollection<DisplayModeOverrideInfo> DisplayModeCollection = new ObservableCollection<DisplayModeOverrideInfo>();

    public DisplayModeOverrideDialog(List<Guid> selectedObjects, uint documentSerialNumber)
    {
      Resizable = true;
      ShowHelpButton = false;
      Title = "Display Mode Override";
      MinimumSize = new Eto.Drawing.Size(250, 300);
      // If no document matches the serial number, the constructor stops here and sets no content;
      // m_doc stays null, which the null-conditional in OnClosed allows for.
      m_doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (null == m_doc)
        return;

      SelectedObjects = selectedObjects;
      RecordStartupValues();
      VariesCheck();

      var grid = new GridView {AllowEmptySelection = false};
      grid.Columns.Add(new GridColumn {DataCell = new TextBoxCell("ViewportName"), Editable = false, Width = 20, AutoSize = true, HeaderText = Localization.LocalizeString("Viewport", 1195)});
      grid.Columns.Add(new GridColumn {DataCell = CustomCell.Create<DisplayOverrideDropDown>(), Expand = true, AutoSize = true, HeaderText = "Display Mode"});
      // VariesCheck replaces DisplayModeCollection, so the grid must be bound after it runs to see
      // the rows.
      grid.DataStore = DisplayModeCollection;
      
      Content = new DisplayUiTable{Content = grid};
    }

    protected override void OnClosed(EventArgs e)
    {
      m_doc?.Dispose();
      base.OnClosed(e);
    }

    /// <summary>
    /// An object without an override for the viewport counts as "Use viewport mode". So an object
    /// with no override and one overridden to some mode differ, while two objects overridden to
    /// modes with the same local name do not. It returns false when no view is found for the id.
    /// </summary>
    private bool ObjectsShadeModeVariesByView(Guid viewGuid, ref RhinoObject firstObject, ref RhinoObject secondObject)
    {
      var view = m_doc.Views.Find(viewGuid);
      if (view == null)
        return false;

      var mode1 = m_use_view;
      var mode2 = m_use_view;
      if (firstObject.Attributes.HasDisplayModeOverride(viewGuid))
      {
        mode1 = DisplayModeDescription.GetDisplayMode(firstObject.Attributes.GetDisplayModeOverride(viewGuid)).LocalName;
      }

      if (secondObject.Attributes.HasDisplayModeOverride(viewGuid))
      {
        mode2 = DisplayModeDescription.GetDisplayMode(secondObject.Attributes.GetDisplayModeOverride(viewGuid)).LocalName;
      }

      return mode1 != mode2;
    }

    /// <summary>
    /// Maps object id to a map of viewport id to the override mode id, with Guid.Empty meaning no
    /// override. It is static and replaced on each construction, so it holds the values of the most
    /// recently opened dialog.
    /// </summary>
    public static Dictionary<Guid, Dictionary<Guid, Guid>> StartupCollection = new Dictionary<Guid, Dictionary<Guid, Guid>>();
    private void RecordStartupValues()
    {
      StartupCollection = new Dictionary<Guid, Dictionary<Guid, Guid>>();
      foreach(var id in SelectedObjects)
      {
        var innerList = new Dictionary<Guid, Guid>();
        var obj = m_doc.Objects.Find(id);
        foreach (var view in m_doc.Views)
        {
          if (obj.Attributes.HasDisplayModeOverride(view.ActiveViewportID))
          {
            var displayModeGuid = obj.Attributes.GetDisplayModeOverride(view.ActiveViewportID);
            innerList.Add(view.ActiveViewportID, displayModeGuid);
          }
          else
          {
            innerList.Add(view.ActiveViewportID, Guid.Empty);
          }
        }
        StartupCollection.Add(id, innerList);
      }
    }

    private void VariesCheck()
    {
      if (SelectedObjects == null)
        return;

      if (!SelectedObjects.Any())
        return;

      // Index 0 is "Use viewport mode", so a row with no override, or with no difference to show,
      // defaults to index 0.
      var s_display_modes = DisplayModeDescription.GetDisplayModes().Where(c => c.AllowObjectAssignment).Select(c => c.LocalName).ToList();
      s_display_modes.Insert(0, m_use_view);
      DisplayModeCollection = new ObservableCollection<DisplayModeOverrideInfo>();

      foreach (var view in m_doc.Views)
      {
        var firstObject = m_doc.Objects.Find(SelectedObjects.FirstOrDefault());
        var variesShadeMode = false;
        foreach (var id in SelectedObjects)
        {
          // The first object is compared against the others and skipped itself. The loop stops at
          // the next pass after a difference is found.
          if (firstObject.Id == id)
            continue;

          if (variesShadeMode)
            break;

          var currentObject = m_doc.Objects.Find(id);
          variesShadeMode = ObjectsShadeModeVariesByView(view.ActiveViewportID, ref firstObject, ref currentObject);
        }

        var index = 0;
        // Not Varies
        if (!variesShadeMode && firstObject.Attributes.HasDisplayModeOverride(view.ActiveViewportID))
        {
          var guid = firstObject.Attributes.GetDisplayModeOverride(view.ActiveViewportID);
          // IndexOf gives -1 when the mode's name is not in the assignable list; the setter
          // ignores negative indexes.
          index = s_display_modes.IndexOf(DisplayModeDescription.GetDisplayMode(guid).LocalName);

        }

        var temp = new DisplayModeOverrideInfo
        {
          ViewportId = view.ActiveViewportID,
          ViewportName = view.ActiveViewport.Name,
          DocumentSerialNumber = m_doc.RuntimeSerialNumber,
          LocalizedVariesString = m_varies,
          LocalizedUseViewString = m_use_view
        };
        temp.DisplayModes.AddRange(s_display_modes);
        temp.SelectedObjects.AddRange(SelectedObjects);

        // Varies
        if(variesShadeMode)
        {
          // Inserting "(varies)" at the front shifts every other entry down by one, and index 0
          // now selects it.
          temp.DisplayModes.Insert(0, m_varies);
          index = 0;
        }

        // DisplayModes, SelectedObjects and ViewportId are already filled, so a nonzero index
        // passes through the setter and writes that mode to every selected object.
        temp.DisplayModeSelectedIndex = index;
        DisplayModeCollection.Add(temp);
      }
    }

    private class DisplayModeOverrideInfo : ViewModel
    {
      int m_display_mode_selected_index;
      public string ViewportName { get; set; }
      public string LocalizedVariesString { get; set; }
      public string LocalizedUseViewString { get; set; }
      public uint DocumentSerialNumber { get; set; }

      public int DisplayModeSelectedIndex
      {
        get { return m_display_mode_selected_index; }
        set
        {
          // SetProperty returns false when the index is unchanged, so reselecting the same entry
          // writes nothing.
          if (!SetProperty(value, ref m_display_mode_selected_index))
            return;

          if (value < 0)
            return;

          using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber))
          {
            foreach (var objectID in SelectedObjects)
            {
              var rhinoObj = doc.Objects.Find(objectID);
              if (null == rhinoObj)
                continue;

              var attr = rhinoObj.Attributes.Duplicate();
              // Objects missing from StartupCollection fall through to the lookup below and are
              // skipped unless some display mode has the "(varies)" name.
              if (DisplayModes[value] == LocalizedVariesString)
              {
                Dictionary<Guid, Guid> idHolder;
                StartupCollection.TryGetValue(objectID, out idHolder);
                if (idHolder != null)
                {
                  Guid originalId;
                  // A viewport missing from the map leaves originalId as Guid.Empty, so the
                  // override is removed.
                  idHolder.TryGetValue(ViewportId, out originalId);
                  if (originalId == Guid.Empty)
                  {
                    attr.RemoveDisplayModeOverride(ViewportId);
                  }
                  else
                  {
                    attr.SetDisplayModeOverride(DisplayModeDescription.GetDisplayMode(originalId), ViewportId);
                  }

                  doc.Objects.ModifyAttributes(rhinoObj.Id, attr, true);
                  continue;
                }
              }
              
              if (DisplayModes[value] == LocalizedUseViewString)
              {
                attr.RemoveDisplayModeOverride(ViewportId);
              }
              else
              {
                // The mode is found by its localized name, and the object is skipped when no mode
                // has that name.
                var dm = DisplayModeDescription.GetDisplayModes().FirstOrDefault(c => c.LocalName == DisplayModes[value]);
                if (null == dm)
                  continue;
                attr.SetDisplayModeOverride(dm, ViewportId);
              }

              doc.Objects.ModifyAttributes(rhinoObj.Id, attr, true);
            }
            doc.Views.Redraw();
          }
        }
      }
      public Guid ViewportId { get; set; }
      public List<string> DisplayModes { get; set; } = new List<string>();
      public List<Guid> SelectedObjects { get; set; } = new List<Guid>();
    }

    private class DisplayOverrideDropDown : DropDown
    {
      public DisplayOverrideDropDown()
      {
        this.BindDataContext(c => c.DataStore, (DisplayModeOverrideInfo m) => m.DisplayModes, DualBindingMode.OneWay);
        // Two-way binding means a user's pick in the drop-down runs the DisplayModeSelectedIndex
        // setter, while the list of modes flows only from the model.
        this.BindDataContext(c => c.SelectedIndex, (DisplayModeOverrideInfo m) => m.DisplayModeSelectedIndex, DualBindingMode.TwoWay);
      }
    }

    private class DisplayUiTable : Panel
    {
      public DisplayUiTable()
      {
      }
    }
  }
}
