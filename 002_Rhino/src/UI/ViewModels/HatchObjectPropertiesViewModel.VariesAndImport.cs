/*
 * Keeps a hatch properties panel in step with a selection of hatch objects, and writes the panel's
 * edits back to the document. UpdateGradientControlVariesSettings and HatchesVary walk
 * m_list_hatches and compare each hatch's gradient, pattern and attribute values, then set
 * "varies" flags, indeterminate values, selected indexes and colors on the view model. HatchesVary
 * sets m_setup and SystemSet while it runs, and the gradient update only rebuilds its style list
 * while one of them is true. The rotation and scale updates replace duplicated geometry inside one
 * undo record under Host.ModifyPage. ImportHatches reads patterns from user-chosen files, resolves
 * name clashes, writes them to the document's hatch pattern table and reloads HatchCollection.
 */
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Rhino.UI.ViewModels
{
  partial class HatchObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Rebuilds the gradient controls from every hatch in m_list_hatches. m_gradient_control_set
    /// stays true while properties are written, and each return after it is set puts it back to
    /// false.
    /// </summary>
    private void UpdateGradientControlVariesSettings()
    {
      // We only want properties to change visually (varies) via user selection changes,
      // not items changed.
      if (GradientStyleVaries)
        return;

      if (!m_list_hatches.Any())
        return;

      m_gradient_control_set = true;

      // When the fill picker already shows the varies text, the gradient controls are disabled and
      // nothing else is computed.
      if (GradientFillItem?.Text == m_varies)
      {
            EnableGradientHatch = false;
            m_gradient_control_set = false;

            return;
      }

      // Each list gets one entry per hatch, so a Distinct count of 1 below means every hatch
      // agrees on that value.
      bool solid_in_collection = false;
      bool gradient_in_collection = false;
      List<double> repeat_list = new List<double>();
      List<KeyValuePair<GradientType, double>> gradient_fill_details = new List<KeyValuePair<GradientType, double>>();
      List<ColorStop> start_color_list = new List<ColorStop>();
      List<ColorStop> end_color_list = new List<ColorStop>();
      List<bool> wrapped_repeat = new List<bool>();
      List<ColorStop[]> stop_list = new List<ColorStop[]>();

      foreach (HatchObject ho in m_list_hatches)
      {
        ColorGradient g = ho.HatchGeometry.GetGradientFill();
        // Disabled linear and radial gradients count as solid fills, the same as None.
        if (g.GradientType == GradientType.None || g.GradientType == GradientType.LinearDisabled || g.GradientType == GradientType.RadialDisabled)
          solid_in_collection = true;
        else
          gradient_in_collection = true;

        // Type and repeat are paired, so a Linear fill with repeat 2 and one with repeat -2 count
        // as different styles in the Distinct check below.
        gradient_fill_details.Add(new KeyValuePair<GradientType, double>(g.GradientType, g.Repeat));
        repeat_list.Add(g.Repeat);
        wrapped_repeat.Add(g.Repeat < 0);
        stop_list.Add(g.GetColorStops());
        // FirstOrDefault and LastOrDefault give a default ColorStop when a gradient has no stops.
        start_color_list.Add(g.GetColorStops().FirstOrDefault());
        end_color_list.Add(g.GetColorStops().LastOrDefault());
      }

      // Mixed solid and gradient fills give an indeterminate (null) checkbox. All solid disables
      // the controls, selects style 0 and stops. All gradient only switches the checkbox on if it
      // is currently false.
      if (gradient_in_collection && solid_in_collection)
      {
        EnableGradientHatch = null;
      }
      else if (!gradient_in_collection && solid_in_collection)
      {
        EnableGradientHatch = false;
        m_gradient_control_set = false;
        SelectedGradientStyleIndex = 0;
        return;
      }
      else if (EnableGradientHatch == false)
        EnableGradientHatch = true;

      // Distinct compares the doubles exactly, so repeats of 1.0 and 1.0000001 already count as
      // varying.
      if (repeat_list.Distinct().Count() == 1)
        RepeatVaries = false;
      else
        RepeatVaries = true;

      // A negative repeat marks a wrapped gradient. WrappedRepeat is null when some hatches wrap
      // and others do not.
      if (wrapped_repeat.Distinct().Count() == 1)
        WrappedRepeat = wrapped_repeat.FirstOrDefault();
      else
        WrappedRepeat = null;

      // Repeat comes from the first hatch, and zero becomes 1.0. Example: first repeat -3 with all
      // hatches wrapped gives Repeat = -3 * -1 = 3, so Repeat holds the magnitude. With
      // WrappedRepeat null, Repeat is left unchanged.
      double repeat = repeat_list.FirstOrDefault();
      if (RhinoMath.EpsilonEquals(0.0, repeat, RhinoMath.ZeroTolerance))
        repeat = 1.0;
      if (WrappedRepeat == true)
        Repeat = repeat * -1;
      else if (WrappedRepeat == false)
        Repeat = repeat;

      bool gradient_style_varies;
      if (gradient_fill_details.Distinct().Count() == 1)
        gradient_style_varies = false;
      else
        gradient_style_varies = true;

      RaisePropertyChanged(nameof(GradientStyles));
      
      // This sets the editing buttons enabled property
      EnableEditingButtons();

      // The style list and its selected index are only changed while HatchesVary (or another
      // caller setting these flags) is running, not on ordinary item edits.
      if (m_setup || SystemSet)
      {
        if (gradient_style_varies)
        {
          // The list holds five fixed styles. A sixth "(varies)" entry is appended once, at index
          // 5, and selected.
          if (GradientStyles.Count == 5)
          {
            Eto.Drawing.Icon image_stream_source = Eto.Drawing.Icon.FromResource("Rhino.UI.Resources.hatch_gradient_solid.png", GetType().Assembly);

            GradientStyles.Add(new ImageListItem
            {
              Text = Localization.LocalizeString("(varies)", 614),
              Image = image_stream_source
            });
          }
          SelectedGradientStyleIndex = GradientStyles.Count - 1;
        }
        else
        {
          // With one shared style, any appended "(varies)" entry at index 5 is dropped before the
          // real style is selected.
          if (GradientStyles.Count > 5)
            GradientStyles.RemoveAt(5);

          // Updating to index value - assuming collection is gradient fills for changePropertyGradientType modifier.
          KeyValuePair<GradientType, double> pair = gradient_fill_details.FirstOrDefault();
          // The index is chosen by type and the sign of the first hatch's repeat. Example: Radial
          // with repeat -2 selects index 4, and Linear with repeat 0 selects index 1. Other types
          // select 0.
          switch (pair.Key)
          {
            case GradientType.Linear:
              if (pair.Value >= 0)
                SelectedGradientStyleIndex = 1;
              else if (pair.Value < 0)
                SelectedGradientStyleIndex = 2;
              break;
            case GradientType.Radial:
              if (pair.Value >= 0)
                SelectedGradientStyleIndex = 3;
              else if (pair.Value < 0)
                SelectedGradientStyleIndex = 4;
              break;
            default:
              SelectedGradientStyleIndex = 0;
              break;
          }
        }
        RaisePropertyChanged(nameof(SelectedGradientStyleIndex));
      }

      // The start color comes from the first stop when every hatch shares it. Otherwise a new
      // Button's background color serves as a neutral swatch.
      if (start_color_list.Distinct().Count() == 1)
        StartColor = Color.FromArgb(start_color_list.FirstOrDefault().Color.ToArgb());
      else
        StartColor = new Button().BackgroundColor;

      if (end_color_list.Distinct().Count() == 1)
        EndColor = Color.FromArgb(end_color_list.FirstOrDefault().Color.ToArgb());
      else
        EndColor = new Button().BackgroundColor;

      m_gradient_control_set = false;

      // GradientChanged is raised after every recompute except while Adding is true.
      if (!Adding)
      {
        // If the gradient changed due to selection list update, push that event to listeners.
        GradientChanged(this, null);
      }
    }
    // end gradient
    //
    // Hatch Picker

    public string GradientStopStringForVariesLabel
    {
      // StopsEnabled false switches the label to its "(varies)" wording.
      get
      {
        if (!StopsEnabled)
          return Localization.LocalizeString("Gradient Stop Locations - (varies)", this, 622);
        return Localization.LocalizeString("Gradient Stop Locations", this, 623);
      }
    }

    /// <summary>
    /// Compares every valid hatch with the first one in m_list_hatches and publishes the results as
    /// varies flags, indeterminate values and the pattern selection. Background fill and boundary
    /// visibility are compared against the first selected object instead.
    /// </summary>
    private void HatchesVary()
    {
      try
      {
        // Both flags mark the writes below as system changes. They are cleared after the try/catch
        // block.
        m_setup = true;
        SystemSet = true;

        HatchObject hatch = SelectedObjects.FirstOrDefault();
        HatchObject first_hatch = m_list_hatches.FirstOrDefault(); // for property comparisons
        if (first_hatch == null)
          return;
        ColorGradient first_gradient = first_hatch.HatchGeometry.GetGradientFill(); // for gradient comparisons

        bool rotation_varies = false;
        bool scale_varies = false;
        bool index_varies = false;
        bool color_varies = false;
        bool plot_color_varies = false;
        bool plot_weight_varies = false;
        bool background_color_varies = false;
        bool boundary_visible_varies = false;
        bool border_color_varies = false;
        bool border_weight_varies = false;
        bool border_plot_color_varies = false;
        bool gradient_varies = false;
        bool linetype_varies = false;
        bool boundary_pattern_scale_varies = false;
        
        // Each flag, once true, is no longer rechecked, so later hatches only add cost for the
        // properties still found equal.
        foreach (HatchObject ho in m_list_hatches)
        {
          // Only evaluate objects with items that are different to others in the collection.
          if (ho.IsValid && ho != first_hatch)
          {
            if (!plot_color_varies)
            {
              // Plot color varies when the sources differ, or when both take the color from the
              // object and the colors differ.
              if (first_hatch.Attributes.PlotColorSource != ho.Attributes.PlotColorSource)
                plot_color_varies = true;
              else if (first_hatch.Attributes.PlotColorSource == ObjectPlotColorSource.PlotColorFromObject)
                plot_color_varies = (first_hatch.Attributes.PlotColor != ho.Attributes.PlotColor);
            }
            // This check scans all SelectedObjects, not ho, so it gives the same answer on every
            // pass. A differing source counts as varying. Object-sourced weights are compared
            // within ZeroTolerance.
            if (!plot_weight_varies)
              plot_weight_varies = SelectedObjects.Any((obj) =>
              {
                if (first_hatch.Attributes.PlotWeightSource == obj.Attributes.PlotWeightSource)
                {
                  if (first_hatch.Attributes.PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject)
                    return !RhinoMath.EpsilonEquals(first_hatch.Attributes.PlotWeight, obj.Attributes.PlotWeight, RhinoMath.ZeroTolerance);
                  return false;
                }
                return true;
              });
            if (!border_plot_color_varies)
            {
              border_plot_color_varies = (first_hatch.Attributes.HatchBoundaryPlotColor != ho.Attributes.HatchBoundaryPlotColor) || (first_hatch.Attributes.HatchBoundaryPlotColorSource != ho.Attributes.HatchBoundaryPlotColorSource);
            }
            if (!background_color_varies && hatch != null)
              background_color_varies = (hatch.Attributes.HatchBackgroundFillColor != ho.Attributes.HatchBackgroundFillColor);
            if (!boundary_visible_varies && hatch != null)
              boundary_visible_varies = hatch.Attributes.HatchBoundaryVisible != ho.Attributes.HatchBoundaryVisible;
            // Runs only if the tolerance check found no difference. It compares source and weight
            // exactly, whatever the source.
            if (!plot_weight_varies)
            {
              // every identical?
              plot_weight_varies = SelectedObjects.Any((obj) =>
              {
                return first_hatch.Attributes.PlotWeightSource != obj.Attributes.PlotWeightSource || first_hatch.Attributes.PlotWeight != obj.Attributes.PlotWeight;
              });
            }
            if (!border_color_varies)
            {
              border_color_varies = (first_hatch.Attributes.HatchBoundaryColor != ho.Attributes.HatchBoundaryColor) || (first_hatch.Attributes.HatchBoundaryColorSource != ho.Attributes.HatchBoundaryColorSource);
            }
            if (!border_weight_varies)
              border_weight_varies = !RhinoMath.EpsilonEquals(BoundaryPrintWidthSignature(first_hatch), BoundaryPrintWidthSignature(ho), RhinoMath.ZeroTolerance);
            if (!color_varies)
            {
              color_varies = (first_hatch.Attributes.ObjectColor != ho.Attributes.ObjectColor) || (first_hatch.Attributes.ColorSource != ho.Attributes.ColorSource);
            }
            if (!gradient_varies)
            {
              ColorGradient g = ho.HatchGeometry.GetGradientFill();
              // Gradients are compared by their GradientFillStyleKey, not field by field.
              if (GradientFillStyleKey(g) != GradientFillStyleKey(first_gradient))
                gradient_varies = true;
            }
            // Rotation, scale and pattern index use exact equality.
            if (!rotation_varies)
              rotation_varies = !(ho.HatchGeometry.PatternRotation == first_hatch.HatchGeometry.PatternRotation);
            if (!scale_varies)
              scale_varies = !(ho.HatchGeometry.PatternScale == first_hatch.HatchGeometry.PatternScale);
            if (!index_varies)
              index_varies = !(ho.HatchGeometry.PatternIndex == first_hatch.HatchGeometry.PatternIndex);
            // Linetype varies when the sources differ, or when both take the linetype from the
            // object and their indexes differ.
            if (!linetype_varies) 
              linetype_varies = (first_hatch.Attributes.LinetypeSource != ho.Attributes.LinetypeSource) || (first_hatch.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromObject && !(first_hatch.Attributes.LinetypeIndex == ho.Attributes.LinetypeIndex));
            if (!boundary_pattern_scale_varies)
            {
              boundary_pattern_scale_varies = !RhinoMath.EpsilonEquals(first_hatch.Attributes.LinetypePatternScale, ho.Attributes.LinetypePatternScale, RhinoMath.ZeroTolerance);
            }
          }
        }

        // Each flag is followed by RaisePropertyChanged so bound controls refresh.
        RotationVaries = rotation_varies; 
        RaisePropertyChanged(nameof(RotationVaries));
        ScaleVaries = scale_varies;
        RaisePropertyChanged(nameof(ScaleVaries));
        PatternVaries = index_varies;
        RaisePropertyChanged(nameof(PatternVaries));  

        // boundary visible depends on the hatch
        if (hatch != null)
          ShowBoundary = boundary_visible_varies ? (bool?)null : hatch.Attributes.HatchBoundaryVisible;

        // The property setters get the first hatch's values along with the varies flags, and
        // decide for themselves how to show mixed values.
        SetGradientFillProperties(first_gradient, gradient_varies);
        SetPatternPrintWidthProperties(first_hatch.Attributes.PlotWeightSource, first_hatch.Attributes.PlotWeight, plot_weight_varies);
        SetBoundaryPrintWidthProperties(first_hatch.Attributes.HatchBoundaryPlotWeightMillimeters, border_weight_varies);
        SetAllColorPropertiesFromHatch(hatch, first_hatch, color_varies, plot_color_varies, background_color_varies, border_color_varies, border_plot_color_varies);
        SetBoundaryLinetypeFromAttributes(first_hatch, linetype_varies, boundary_pattern_scale_varies);
        
        UpdateByLayerLinetypeLabel();
        UpdateBoundaryPrintWidthFromLinetype();

        // Scale and rotation text is only overwritten when uniform. The stored radians are
        // converted to degrees for display.
        if (!ScaleVaries)
          HatchScale = first_hatch.HatchGeometry.PatternScale;
        if (!RotationVaries)
          HatchRotation = RhinoMath.ToDegrees(first_hatch.HatchGeometry.PatternRotation);

        string str_varies = Localization.LocalizeString("(varies)", 344);

        // The name lookup keeps a single "(varies)" entry at the top of the pattern list. Row 0 is
        // selected only when that entry is first inserted.
        if (PatternVaries)
        {
          if(HatchCollection.FirstOrDefault(c => c.Name == str_varies) == null)
          {
            HatchCollection.Insert(0, new HatchItem
            {
              Name = str_varies
            });
            RaisePropertyChanged(nameof(HatchCollection));
            SelectedRow = 0;
            RaisePropertyChanged(nameof(SelectedRow));
          }
        }
        else
        {
          // Remove any (varies) entries;
          HatchItem hi = HatchCollection.FirstOrDefault(c => c.Name == str_varies);
          if(hi != null)
          {
            HatchCollection.Remove(hi);
            RaisePropertyChanged(nameof(HatchCollection));
          }

          hi = HatchCollection.FirstOrDefault(c => c.Text == str_varies);
          if(hi != null)
          {
            HatchCollection.Remove(hi);
            RaisePropertyChanged(nameof(HatchCollection));
          }
          
          // The pattern row is found by the document pattern index, not by name.
          HatchItem target_hatch = HatchCollection.FirstOrDefault(c => c.HatchPattern.Index == first_hatch.HatchGeometry.PatternIndex);
          if (target_hatch == null)
          {
            SystemSet = false;
            return; // hatch was deleted while UI was up...
          }

          int first_hatch_index = HatchCollection.IndexOf(target_hatch);
          if (first_hatch_index == -1)
            return; // pattern name doesn't exist in hatch pattern collection

          SelectedRow = first_hatch_index;
          RaisePropertyChanged(nameof(SelectedRow));
        }
        m_setup = false;
      }
      catch (Exception ex)
      {
        // Exceptions are reported through the host instead of propagating to the UI event.
        HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel HatchVary event");
        HostUtils.ExceptionReport(ex);
      }
      m_setup = false;
      SystemSet = false;
    }

    // full list of hatch objects, not just the first as in most methods in this class
    
    // Updates the DocumentObject Attributes.
    private void UpdateSelectedRotationProperties()
    {
      if (Document == null)
        return;

      Host?.ModifyPage(e =>
      {
        using (var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Pattern Rotation Change", 3418)))
        {
          
          foreach (var hatch in m_list_hatches)
          {
            // Each hatch is looked up again by Id so the current document object is edited. Ids no
            // longer found are skipped.
            var target_hatch = Document.Objects.FindId(hatch.Id) as HatchObject;
            if (target_hatch?.HatchGeometry != null)
            {
              // The geometry is duplicated and the copy is changed, then passed to
              // ReplaceHatchObject.
              var hatch_geometry = target_hatch.HatchGeometry.Duplicate() as Hatch;
              if (hatch_geometry != null)
              {
                hatch_geometry.PatternRotation = RhinoMath.ToRadians(m_hatch_rotation);
                ReplaceHatchObject(new ObjRef(Document, target_hatch.Id), hatch_geometry, false);
              }
            }
          }
        }
        // don't do a full refresh, which will reset the view. We don't move any objects.
        UpdateHatchSelections();
      });
    }

    /// <summary>
    /// Same flow as the rotation update, but it writes m_hatch_scale unchanged, with no unit
    /// conversion.
    /// </summary>
    private void UpdateSelectedScaleProperties()
    {
      if (Document == null)
        return;

      Host?.ModifyPage(e =>
      {
        using (var undo = new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Pattern Scale Change", 3419)))
        {
          foreach (var hatch in m_list_hatches)
          {
            var target_hatch = Document.Objects.FindId(hatch.Id) as HatchObject;
            if (target_hatch?.HatchGeometry != null)
            {
              var hatch_geometry = target_hatch.HatchGeometry.Duplicate() as Hatch;
              if(hatch_geometry != null)
              {
                hatch_geometry.PatternScale = m_hatch_scale;
                ReplaceHatchObject(new ObjRef(Document, target_hatch.Id), hatch_geometry, false);
              }
            }
          }
        }
        // don't do a full refresh, which will reset the view. We don't move any objects.
        UpdateHatchSelections();
      });
    }

    /// <summary>
    /// Falls back to the active document when none is set, and does nothing without a Host because
    /// the load runs through Host.ModifyPage.
    /// </summary>
    private void AddDefaultHatchesToHatchTable()
    {
      if (Document == null)
      {
        Document = RhinoDoc.ActiveDoc;
      }

      if (Host == null)
        return;


      this.Host.ModifyPage(e =>
      {
        HatchGrid.LoadDefaultHatchPatterns(Document, false);
      });
    }

    /// <summary>
    /// Imports hatch patterns from files chosen by the user
    /// </summary>
    public void ImportHatches()
    {
      try
      {
        // Several files may be chosen. Filter index 2 selects the combined .pat and .3dm filter.
        Eto.Forms.OpenFileDialog dlg = new Eto.Forms.OpenFileDialog();
        dlg.MultiSelect = true;
        dlg.Title = Localization.LocalizeString("Import Hatch Pattern", 1825);
        dlg.Filters.Add(new FileFilter() { Name = Localization.LocalizeString("Rhino 3D Models (*.3dm)", 1793), Extensions = new string[] { Localization.LocalizeString("*.3dm", 1794) } });
        dlg.Filters.Add(new FileFilter() { Name = Localization.LocalizeString("Hatch Pattern Files (*.pat)", 1826), Extensions = new string[] { Localization.LocalizeString("*.pat", 1827) } });
        dlg.Filters.Add(new FileFilter() { Name = Localization.LocalizeString("Supported Files (*.*)", 1798), Extensions = new string[] { Localization.LocalizeString("*.pat", 1828), Localization.LocalizeString("*.3dm", 1801) } });
        dlg.CurrentFilterIndex = 2;

        var result = dlg.ShowDialog(RhinoEtoApp.MainWindow);
        if (result != DialogResult.Ok)
          return;

        if (!dlg.Filenames.Any())
          return;

        // Only FileName is checked for existence, yet every path in Filenames is read below.
        if (!File.Exists(dlg.FileName))
          return;

        List<HatchPattern> new_hatch_patterns = new List<HatchPattern>();

        foreach (var filename in dlg.Filenames)
        {
          // Patterns from all chosen files are merged into one list. A null or empty result from a
          // file is skipped.
          HatchPattern[] new_hatches = HatchPattern.ReadFromFile(filename, true);
          if (new_hatches != null && new_hatches.Any())
          {
            new_hatch_patterns.AddRange(new_hatches);
          }
        }

        if (!new_hatch_patterns.Any())
        {
          // The warning names FileName, even when several files were chosen.
          string title = string.Format(Localization.LocalizeString("Rhino {0} Hatch patterns", 5582), RhinoApp.Version.Major);
          Dialogs.ShowMessage(string.Format(Localization.LocalizeString("No hatch patterns found in \"{0}\"", 1859), dlg.FileName), 
            title, ShowMessageButton.OK, ShowMessageIcon.Warning);
          return;
        }

        // The import panel lets the user tick which patterns to import. Anything other than
        // Success aborts without changes.
        Rhino.UI.DialogPanels.HatchImportUi imported_hatches = new Rhino.UI.DialogPanels.HatchImportUi(new_hatch_patterns);

        var panel_result = imported_hatches.ShowModal(RhinoEtoApp.MainWindow);
        if (panel_result != Result.Success)
          return;

        List<HatchItem> final_import_list = new List<HatchItem>();
        List<HatchItem> removal_list = new List<HatchItem>();

        bool bReplaceAll = false;
        bool bSkipAll = false;
        // Names are matched case-insensitively in the invariant culture. Dialog answers: 0 cancels
        // the whole import with nothing written, 1 replaces this pattern, 2 replaces this and all
        // later clashes without asking, and 4 skips this and all later clashes. Any other answer
        // drops the clashing pattern, because target_hatch is non-null.
        foreach (HatchImport new_hatch in imported_hatches.HatchCollection)
        {
          if (new_hatch.Checked)
          {
            // Always create a new hatch, either it isn't currently present, or we need an object to create the
            // new messaging dialog box. Either way, we can change names before it is added if needed.
            HatchItem h = CreateHatchItem(new_hatch.HatchPattern);

            int answer = 0;

            // If the hatch already exists - then 'show conflict box'
            HatchItem target_hatch = HatchCollection.FirstOrDefault(c => string.Equals(c.HatchPattern.Name, new_hatch.HatchPattern.Name, StringComparison.InvariantCultureIgnoreCase));
            if (!bReplaceAll && HatchCollection.Any(c => string.Equals(c.HatchPattern.Name, new_hatch.HatchPattern.Name, StringComparison.InvariantCultureIgnoreCase)))
            {
              if (bSkipAll)
                continue;

              answer = ImportHatchNameConflictDialog(h, target_hatch);
              if (answer == 0) // cancel
                return;
              if (answer == 2) // replace all
                bReplaceAll = true;
              if (answer == 4) // skip all
              {
                bSkipAll = true;
                continue;
              }
            }

            // If user wants to replace all, or chose to replace the selected hatch:
            if (bReplaceAll || answer == 1 || target_hatch == null)
            {
              // don't replace a system hatch - rename
              if (target_hatch != null && !target_hatch.HatchPattern.IsSystemComponent)
              {
                final_import_list.Add(h);
                removal_list.Add(target_hatch);
              }
              else
              {
                if (target_hatch != null)
                {
                  string stringname = target_hatch.Name;
                  int i = HatchCollection.Count(c => c.Name.Contains(stringname)) + 1;
                  string x = stringname + " " + i.ToString().PadLeft(2, '0');
                  // Both names are set because CreateHatchItem copies the name into the item
                  // separately from its HatchPattern.
                  h.Name = x;
                  h.HatchPattern.Name = x;
                }
                final_import_list.Add(h);
              }
            }
          }
        }

        // Always remove listed hatches first, in case the re-created patterns are named the same.
        foreach (HatchItem olt in removal_list)
        {
          HatchCollection.Remove(olt);
          HatchItem u = HatchCollection.FirstOrDefault(c => c.Text == olt.Name);
          if (u != null)
          {
            int i = HatchCollection.IndexOf(u);
            HatchCollection.RemoveAt(i);
          }
        }

        
        // Add the new hatch to the table -replaces existing entries if any were queued for replacement.
        foreach (HatchItem j in final_import_list)
        {
          HatchPattern n = Document.HatchPatterns.FindName(j.HatchPattern.Name);
          if (n != null)
          {
            if(Document.HatchPatterns.Delete(n))
              Document.HatchPatterns.Add(j.HatchPattern);
          }
          else
            Document.HatchPatterns.Add(j.HatchPattern);

        }
        // The list is rebuilt from the document, and the last row is selected.
        LoadHatchCollection();
        if(HatchCollection.Count > 0)
          SelectedRow = HatchCollection.Count - 1;
      }
      catch (Exception ex)
      {
        HostUtils.DebugString("Exception caught during hatch import");
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Wraps a pattern in a HatchItem with the pattern's current name. The item holds the given
    /// pattern object itself.
    /// </summary>
    private HatchItem CreateHatchItem(HatchPattern h)
    {
      return new HatchItem
      {
        Name = h.Name,
        HatchPattern = h
      };
    }
  }
}
