/*
 * Backs the print-width controls of the hatch properties panel and two helpers used alongside it:
 * a modal dialog for hatch pattern name clashes on import, and the loader for the hatch pattern
 * list. The pattern print width is held as a source plus a millimeter width, and
 * PatternPrintWidthValue folds both into one double in which negative sentinels stand for the
 * layer and parent sources. The boundary print width is a millimeter value with its own sentinels,
 * mirrored into a text field. The Set…Properties methods fill the fields from the selection
 * without writing to the document. The property setters push user edits through the Apply…
 * methods, which are skipped while SystemSet or m_setup is true.
 */
using System;
using Eto.Drawing;
using System.Globalization;
using Eto.Forms;
using System.Collections.ObjectModel;
using Rhino.DocObjects;
using Rhino.UI.ObjectProperties;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Rhino.UI.Internal;
using Rhino.Geometry;
using Rhino.FileIO;

namespace Rhino.UI.ViewModels
{
  partial class HatchObjectPropertiesViewModel : ViewModel
  {
    #region object properties: print width tab

    // Pattern Print Width — drives ObjectAttributes.PlotWeightSource/PlotWeight.

    public bool PatternPrintWidthVaries
    {
      // Only stores the flag; while it is true, SetPatternPrintWidthProperties keeps the old
      // source and width, and ApplyPatternPrintWidth writes nothing.
      get => m_pattern_print_width_varies;
      set => SetProperty(value, ref m_pattern_print_width_varies);
    }

    public ObjectPlotWeightSource PatternPlotWeightSource
    {
      get => m_pattern_plot_weight_source;
      set
      {
        // When SetProperty reports no change, nothing else is raised or written.
        if (!SetProperty(value, ref m_pattern_plot_weight_source))
          return;
        // The PatternPrintWidthValue getter switches on the source, so it must be refreshed
        // whenever the source changes.
        RaisePropertyChanged(nameof(PatternPrintWidthValue));
        // During population or setup only the UI is refreshed; the document is left alone.
        if (SystemSet || m_setup)
          return;
        ApplyPatternPrintWidth();
      }
    }

    public double PatternPlotWeightMillimeters
    {
      get => m_pattern_plot_weight_millimeters;
      set
      {
        // An unchanged width stops here, so a repeated set never adds another undo record.
        if (!SetProperty(value, ref m_pattern_plot_weight_millimeters))
          return;
        RaisePropertyChanged(nameof(PatternPrintWidthValue));
        if (SystemSet || m_setup)
          return;
        ApplyPatternPrintWidth();
      }
    }

    public string PatternPrintWidthText
    {
      get => m_pattern_print_width_text;
      set
      {
        // The text is stored even when it does not parse, for example "0,35", which
        // NumberStyles.Float under the invariant culture rejects.
        if (!SetProperty(value, ref m_pattern_print_width_text))
          return;
        if (SystemSet || m_setup)
          return;
        if (string.IsNullOrWhiteSpace(value))
          return;
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
        {
          // The field is written directly so that the PatternPlotWeightMillimeters setter does not
          // run and apply a second time; negatives clamp to zero, so "-2" becomes 0. The source is
          // not changed, so the width only reaches the attributes when the source is already
          // PlotWeightFromObject.
          m_pattern_plot_weight_millimeters = Math.Max(0, v);
          RaisePropertyChanged(nameof(PatternPlotWeightMillimeters));
          ApplyPatternPrintWidth();
        }
      }
    }

    public double PatternPrintWidthValue
    {
      // With the layer source this reads -30 and with the parent source -40; with any other source
      // it reads the held width, for example 0.25.
      get => PatternPlotWeightSource switch
      {
        ObjectPlotWeightSource.PlotWeightFromLayer  => -30.0,
        ObjectPlotWeightSource.PlotWeightFromParent => -40.0,
        _                                            => m_pattern_plot_weight_millimeters,
      };
      set
      {
        // Matching a sentinel within ZeroTolerance only switches the source and leaves the held
        // width as it was.
        if (RhinoMath.EpsilonEquals(value, -30.0, RhinoMath.ZeroTolerance))
        {
          PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer;
          return;
        }
        if (RhinoMath.EpsilonEquals(value, -40.0, RhinoMath.ZeroTolerance))
        {
          PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromParent;
          return;
        }
        // A width equal to the one held changes only the source, so the PatternPlotWeightSource
        // setter applies it; the PatternPlotWeightMillimeters setter below would see no change.
        if (RhinoMath.EpsilonEquals(value, m_pattern_plot_weight_millimeters, CompareEpsilon))
        {
          PatternPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
          return;
        }

        // The field is written directly so the source setter does not apply with the old width.
        // The millimeter setter then applies once, with the new source and the new width together.
        // For example, with source FromLayer, held width 0.25 and value 0.5, the source becomes
        // FromObject, then 0.25 changes to 0.5 and one apply runs. Any other value, negative ones
        // included, ends up here as an object width.
        m_pattern_plot_weight_source = ObjectPlotWeightSource.PlotWeightFromObject;
        RaisePropertyChanged(nameof(PatternPlotWeightSource));
        PatternPlotWeightMillimeters = value;
      }
    }

    public string PatternPrintWidthByLayerText
    {
      get
      {
        // Without a document or a selection, the label has no layer width to show.
        if (Document is null || SelectedObjects is null || SelectedObjects.Length == 0)
          return Localization.LocalizeString("By Layer", 5026);

        // Layers that cannot be found are dropped. Layers whose print widths format to the same
        // text collapse into one label through Distinct.
        var layerNames = SelectedObjects
          .Select(ho => Document.Layers.FindIndex(ho.Attributes.LayerIndex))
          .Where(l => l != null)
          .Select(l => string.Format(Localization.LocalizeString("By Layer ({0})", 5027), FormatPlotWeight(l.PlotWeight)))
          .Distinct()
          .ToList();

        // One label means all the layers found agree. None found gives the plain label, and two or
        // more give the varies label.
        if (layerNames.Count == 1)
          return layerNames[0];

        return layerNames.Count == 0
          ? Localization.LocalizeString("By Layer", 5028)
          : Localization.LocalizeString("By Layer (varies)", 5029);
      }
    }

    public string PatternPrintWidthByParentText => Localization.LocalizeString("By Parent", 5030);

    private void SetPatternPrintWidthProperties(ObjectPlotWeightSource source, double mm, bool varies)
    {
      // The setter raises a change for the flag. When the selection varies, the previous source,
      // width and text stay as they were.
      PatternPrintWidthVaries = varies;
      if (PatternPrintWidthVaries)
        return;
      // Fields are written directly so that the setters do not call ApplyPatternPrintWidth while
      // the panel is being filled.
      m_pattern_plot_weight_source = source;
      m_pattern_plot_weight_millimeters = mm;
      RaisePropertyChanged(nameof(PatternPlotWeightSource));
      RaisePropertyChanged(nameof(PatternPlotWeightMillimeters));
      RaisePropertyChanged(nameof(PatternPrintWidthValue));
      RaisePropertyChanged(nameof(PatternPrintWidthByLayerText));
      // For the object source, a width of zero or less shows PlotWidth.DefaultString and 0.5 shows
      // "0.5". Any source not listed falls back to the by-layer text.
      if (source == ObjectPlotWeightSource.PlotWeightFromLayer)
        m_pattern_print_width_text = PlotWidth.ByLayerString;
      else if (source == ObjectPlotWeightSource.PlotWeightFromParent)
        m_pattern_print_width_text = PlotWidth.ByParentString;
      else if (source == ObjectPlotWeightSource.PlotWeightFromObject)
        m_pattern_print_width_text = mm <= 0 ? PlotWidth.DefaultString : mm.ToString(CultureInfo.InvariantCulture);
      else
        m_pattern_print_width_text = PlotWidth.ByLayerString;
      RaisePropertyChanged(nameof(PatternPrintWidthText));
    }

    private void ApplyPatternPrintWidth()
    {
      // Guards are repeated here because the text setter reaches this method without checking the
      // varies flag.
      if (m_setup || Document is null)
        return;
      if (SelectedObjects is null || !SelectedObjects.Any())
        return;
      if (PatternPrintWidthVaries)
        return;

      // All selected hatches change under one undo record, so a single undo restores every one of
      // them.
      Host?.ModifyPage(args =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Pattern Print Width", 4435)))
        {
          foreach (var ho in SelectedObjects)
          {
            // Reference objects are skipped, so a mixed selection changes only the others.
            if (ho.IsReference)
              continue;
            // The attributes are duplicated, changed and passed back to ModifyAttributes rather
            // than edited in place.
            var attrs = ho.Attributes.Duplicate();
            attrs.PlotWeightSource = PatternPlotWeightSource;
            // For the layer or parent source, only the source is written, and the stored object
            // width is kept.
            if (PatternPlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject)
              attrs.PlotWeight = PatternPlotWeightMillimeters;
            Document.Objects.ModifyAttributes(ho.Id, attrs, true);
          }
        }
      });
      // UpdateHatchSelections runs after the call even when Host is null.
      UpdateHatchSelections();
    }

    // Boundary Print Width — drives ObjectAttributes.HatchBoundaryPlotWeightMillimeters.
    // Sentinels: -20 = Set by Custom, -10 = ByObject.

    public bool BoundaryPrintWidthVaries
    {
      // While it is true, both boundary setters and ApplyBoundaryPrintWidth write nothing to the
      // document.
      get => m_boundary_print_width_varies;
      set => SetProperty(value, ref m_boundary_print_width_varies);
    }

    public double BoundaryPlotWeightMillimeters
    {
      get => m_boundary_plot_weight_millimeters;
      set
      {
        if (!SetProperty(value, ref m_boundary_plot_weight_millimeters))
          return;
        // Keep BoundaryPrintWidthText in sync: clear it on sentinels, set it for actual mm values.
        bool isByObject =
          RhinoMath.EpsilonEquals(value, m_boundary_print_width_by_object_value, RhinoMath.ZeroTolerance) ||
          RhinoMath.EpsilonEquals(value, 0, RhinoMath.ZeroTolerance) ||
          RhinoMath.EpsilonEquals(value, -1, RhinoMath.ZeroTolerance) ||
          RhinoMath.EpsilonEquals(value, -20, RhinoMath.ZeroTolerance);
        // The text field is written directly so the BoundaryPrintWidthText setter does not parse
        // it and apply again. A real width such as 0.35 becomes "0.35".
        m_boundary_print_width_text = isByObject ? null : value.ToString(CultureInfo.InvariantCulture);
        RaisePropertyChanged(nameof(BoundaryPrintWidthText));
        if (SystemSet || m_setup)
          return;
        // A varies state blocks the write, so a mixed selection is not flattened by a value pushed
        // in by the UI.
        if (BoundaryPrintWidthVaries)
          return;
        ApplyBoundaryPrintWidth();
      }
    }

    public string BoundaryPrintWidthText
    {
      get => m_boundary_print_width_text;
      set
      {
        if (!SetProperty(value, ref m_boundary_print_width_text))
          return;
        if (SystemSet || m_setup)
          return;
        if (BoundaryPrintWidthVaries)
          return;
        if (string.IsNullOrWhiteSpace(value))
          return;
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
        {
          // A typed width equal to the held one within ZeroTolerance adds no undo record.
          if (RhinoMath.EpsilonEquals(m_boundary_plot_weight_millimeters, v, RhinoMath.ZeroTolerance))
            return;
          // The field is set without the property setter, so the text the user typed is not
          // rewritten. No sentinel check runs here: a typed "-20" is stored and then
          // ApplyBoundaryPrintWidth stops on it.
          m_boundary_plot_weight_millimeters = v;
          ApplyBoundaryPrintWidth();
        }
      }
    }

    private void SetBoundaryPrintWidthProperties(double mm, bool varies)
    {
      // The old SystemSet value is saved so that a caller which already set it keeps it after this
      // method returns.
      bool sysSet = SystemSet;
      SystemSet = true;  // suppress per-selection ApplyBoundaryPrintWidth during population
      m_boundary_print_width_varies = varies;
      m_boundary_plot_weight_millimeters = mm;
      // Sentinels (-10, 0, -1) are never actual mm widths — keep textbox empty so the placeholder shows.
      bool isByObject =
        RhinoMath.EpsilonEquals(mm, m_boundary_print_width_by_object_value, RhinoMath.ZeroTolerance) ||
        RhinoMath.EpsilonEquals(mm, 0, RhinoMath.ZeroTolerance) ||
        RhinoMath.EpsilonEquals(mm, -1, RhinoMath.ZeroTolerance);
      // A varies selection also leaves the text empty. A single width of 0.5 shows as "0.5".
      m_boundary_print_width_text = varies || isByObject ? null : mm.ToString(CultureInfo.InvariantCulture);
      RaisePropertyChanged(nameof(BoundaryPrintWidthVaries));
      RaisePropertyChanged(nameof(BoundaryPlotWeightMillimeters));
      RaisePropertyChanged(nameof(BoundaryPrintWidthText));
      // The saved value is restored instead of being set to false, which would end an outer
      // population early.
      SystemSet = sysSet;
    }

    private void ApplyBoundaryPrintWidth()
    {
      if (m_setup || Document is null)
        return;
      if (SelectedObjects is null || !SelectedObjects.Any())
        return;
      // The Set by Custom sentinel is checked after the varies guard and before any undo record is
      // opened.
      if (BoundaryPrintWidthVaries)
        return;
      if (RhinoMath.EpsilonEquals(BoundaryPlotWeightMillimeters, -20, RhinoMath.ZeroTolerance))
        return;  // -20 is sentinel, not a real mm value

      Host?.ModifyPage(args =>
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Hatch Boundary Print Width", 4437)))
        {
          foreach (var ho in SelectedObjects)
          {
            if (ho.IsReference)
              continue;
            // Hatches that already hold the width within ZeroTolerance are not modified.
            if (RhinoMath.EpsilonEquals(ho.Attributes.HatchBoundaryPlotWeightMillimeters, BoundaryPlotWeightMillimeters, RhinoMath.ZeroTolerance))
              continue;
            var attrs = ho.Attributes.Duplicate();
            attrs.HatchBoundaryPlotWeightMillimeters = BoundaryPlotWeightMillimeters;
            Document.Objects.ModifyAttributes(ho.Id, attrs, true);
          }
        }
      });
      UpdateHatchSelections();
    }

    public bool BoundaryPrintWidthShowSetByCustomLinetype
    {
      get => m_boundary_print_width_show_set_by_custom_linetype;
      set
      {
        // The SetProperty result is ignored, so each set rebuilds the label from the current
        // linetype; false clears it.
        SetProperty(value, ref m_boundary_print_width_show_set_by_custom_linetype);
        BoundaryPrintWidthSetByCustomLinetypeText = value ? BuildSetByCustomLinetypeText() : null;
      }
    }

    public string BoundaryPrintWidthSetByCustomLinetypeText
    {
      get => m_boundary_print_width_set_by_custom_linetype_text;
      set => SetProperty(value, ref m_boundary_print_width_set_by_custom_linetype_text);
    }

    public string BoundaryPrintWidthSetByLinetypeText
    {
      get => m_boundary_print_width_set_by_linetype_text;
      set
      {
        // Lock text disables the row through BoundaryPrintWidthEnabled, so that property is
        // notified whenever the text changes.
        if (SetProperty(value, ref m_boundary_print_width_set_by_linetype_text))
          RaisePropertyChanged(nameof(BoundaryPrintWidthEnabled));
      }
    }

    public string BoundaryPrintWidthInheritedText
    {
      get => m_boundary_print_width_inherited_text;
      set => SetProperty(value, ref m_boundary_print_width_inherited_text);
    }

    /// <summary>
    /// The row is editable only when the boundary is shown and no linetype lock text is set.
    /// </summary>
    public bool BoundaryPrintWidthEnabled => ShowBoundaryEnabled && string.IsNullOrEmpty(m_boundary_print_width_set_by_linetype_text);

    /// <summary>
    /// The last entry of BoundaryLinetypeItems is the custom one. When it is selected, the
    /// inherited-source text is hidden. An empty or null list never hides it.
    /// </summary>
    public bool BoundaryPrintWidthHideInheritedSource =>
      BoundaryLinetypeItems is not null
      && BoundaryLinetypeItems.Count > 0
      && m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1;

    private void UpdateBoundaryPrintWidthFromLinetype()
    {
      // This is the same last-item test as BoundaryPrintWidthHideInheritedSource, which is
      // notified at the end.
      if (BoundaryLinetypeItems is not null && BoundaryLinetypeItems.Count > 0 && m_boundary_linetype_index == BoundaryLinetypeItems.Count - 1)
      {
        // Custom item selected: row itself is editable.
        BoundaryPrintWidthSetByLinetypeText = null;
        RecomputeBoundaryPrintWidthSentinel();
      }
      else
      {
        // Baked linetype: locked row. Clear the custom-info text.
        BoundaryPrintWidthShowSetByCustomLinetype = false;
        BoundaryPrintWidthSetByLinetypeText = BuildBoundaryLockText();
      }

      // The inherited text is rebuilt on both branches, because the pattern print width it shows
      // can change on its own.
      BoundaryPrintWidthInheritedText = BuildInheritedByObjectText();
      RaisePropertyChanged(nameof(BoundaryPrintWidthHideInheritedSource));
    }

    private void RecomputeBoundaryPrintWidthSentinel()
    {
      // Falls back to the first selected object's linetype when no custom linetype is being
      // edited.
      Linetype linetype = m_boundary_custom_linetype;
      if (linetype is null && SelectedObjects is not null && SelectedObjects.Length > 0)
        linetype = Document?.Linetypes.FindIndex(Document.Linetypes.LinetypeIndexForObject(SelectedObjects[0]));

      bool hasCustom = false;
      // A width in units other than millimeters, or any taper points, means the linetype sets its
      // own width. For example, a width in inches counts as custom.
      if (linetype is not null && linetype.WidthUnits != UnitSystem.Millimeters)
        hasCustom = true;
      else if (linetype is not null && linetype.GetTaperPoints().Length > 0)
        hasCustom = true;

      BoundaryPrintWidthShowSetByCustomLinetype = hasCustom;
      if (hasCustom)
        BoundaryPlotWeightMillimeters = -20;
    }

    public void OnUserPickedPrintWidth(double mm)
    {
      // -1 is read as a zero width. Any other negative value is rejected on the next line.
      if (RhinoMath.EpsilonEquals(mm, -1, RhinoMath.ZeroTolerance))
        mm = 0;
      if (mm < 0)
        return;  // ByObject/ByLayer/ByParent in boundary context: ignore
      // Only Custom allows user width-editing.
      if (m_boundary_custom_linetype is null || BoundaryLinetypeItems is null || m_boundary_linetype_index != BoundaryLinetypeItems.Count - 1)
        return;
      // Width written in millimeters; tapers cleared.
      m_boundary_custom_linetype.RemoveTaper();
      // Tapers are removed first, so the linetype no longer counts as custom in
      // RecomputeBoundaryPrintWidthSentinel. Picking 0.5 gives a 0.5 mm width.
      m_boundary_custom_linetype.Width = mm;
      m_boundary_custom_linetype.WidthUnits = UnitSystem.Millimeters;
      BoundaryPrintWidthShowSetByCustomLinetype = false;
      // The change reaches the document through the boundary linetype, not through
      // HatchBoundaryPlotWeightMillimeters.
      ApplyBoundaryLinetype();
    }

    private void ResetBoundaryPrintWidthToByObject()
    {
      // The label is refreshed before the value is set, so the placeholder is current when the
      // setter clears the text.
      BoundaryPrintWidthInheritedText = BuildInheritedByObjectText();
      // Going through the setter clears the text. Outside population, and when the selection does
      // not vary, it also applies the value.
      BoundaryPlotWeightMillimeters = m_boundary_print_width_by_object_value;
    }

    private string BuildBoundaryLockText()
    {
      if (Document is null || SelectedObjects is null || SelectedObjects.Length == 0)
        return null;
      // Objects whose linetype cannot be found are dropped before the labels are built.
      var lts = SelectedObjects.Select(ho => Document.Linetypes.FindIndex(Document.Linetypes.LinetypeIndexForObject(ho)))
                               .Where(lt => lt is not null)
                               .ToList();
      if (lts.Count == 0)
        return null;
      // A linetype whose WidthUnits are None gives no lock text, so the row stays enabled.
      if (lts.Any(lt => lt.WidthUnits == UnitSystem.None))
        return null;
      var labels = lts.Select(BuildSetByLinetypeText).ToList();
      // Every label is compared with the first. Any difference gives the varies text; otherwise
      // the shared label is returned.
      if (labels.Any(l => l != labels[0]))
        return Localization.LocalizeString("(varies) (Locked by Varies)", 5031);
      return labels[0];
    }

    // Composite signature for SelectionChanged: hatches whose custom boundary linetype carries its own
    // widths use the Set by Custom sentinel, all others their stored boundary width.
    private double BoundaryPrintWidthSignature(HatchObject ho)
    {
      var lt = ho.Attributes.GetCustomLinetype();
      // A hatch without a custom linetype, or with one in millimeters and no tapers, reports its
      // stored width. One with a width in inches reports -20.
      bool hasInlineWidths = lt is not null && (lt.WidthUnits != UnitSystem.Millimeters || lt.GetTaperPoints().Length > 0);
      return hasInlineWidths ? -20 : ho.Attributes.HatchBoundaryPlotWeightMillimeters;
    }

    private string BuildInheritedByObjectText()
    {
      if (Document is null || SelectedObjects is null || SelectedObjects.Length == 0)
        return null;
      // The selection is known to be non-empty here, so a count other than one means at least two
      // different labels.
      var inherited = SelectedObjects.Select(BuildInheritedByObjectLabel).Distinct().ToList();
      if (inherited.Count != 1)
        return Localization.LocalizeString("Pattern Print Width (varies)", 5442);
      return inherited[0];
    }

    private string BuildInheritedByObjectLabel(HatchObject ho)
    {
      // The width comes from ComputedPlotWeight evaluated against the document, not from the
      // stored object width.
      double mm = ho.Attributes.ComputedPlotWeight(Document);
      string widthText = FormatPlotWeight(mm);
      return string.Format(Localization.LocalizeString("Pattern Print Width ({0})", 5443), widthText);
    }

    private string BuildSetByCustomLinetypeText()
    {
      Linetype linetype = m_boundary_custom_linetype;
      if (linetype is null && SelectedObjects is not null && SelectedObjects.Length > 0)
        linetype = Document?.Linetypes.FindIndex(Document.Linetypes.LinetypeIndexForObject(SelectedObjects[0]));
      if (linetype is null)
        return null;
      // Tapers take priority over the unit checks below.
      if (linetype.GetTaperPoints().Length > 0)
        return Localization.LocalizeString("By Custom (tapered)", 5444);

      if (linetype.WidthUnits == UnitSystem.None)
        return string.Format(Localization.LocalizeString("By Custom ({0} px)", 5445), linetype.Width.ToString("0.##", CultureInfo.InvariantCulture));

      // Unset units fall back to the document's model units, or to millimeters when there is no
      // document.
      var systemUnits = linetype.WidthUnits == UnitSystem.Unset ? Document?.ModelUnitSystem ?? UnitSystem.Millimeters : linetype.WidthUnits;
      string unitSuffix = Localization.UnitSystemName(systemUnits, false, true, true);
      // The width always shows two decimals here, so 0.5 shows "0.50".
      return string.Format(Localization.LocalizeString("By Custom ({0} {1})", 5446), linetype.Width.ToString("0.00", CultureInfo.InvariantCulture), unitSuffix);
    }

    #endregion

    #region object properties: add/delete/rename/collection

    /// <summary>
    /// Modal dialog asking whether an imported hatch pattern replaces the document's hatch pattern of the same name.
    /// Returns 1 = Yes, 2 = Yes to All, 3 = No, 4 = No to All, 0 = Cancel.
    /// </summary>
    static int ImportHatchNameConflictDialog(HatchItem newHatch, HatchItem oldHatch)
    {
      // Built fresh on every call; the caller reads the returned code to decide how the clash is
      // resolved.
      var dlg = new BaseDialog
      {
        Padding = new Padding(2, 2),
        Title = Localization.LocalizeString("Import Hatch Patterns", 1814),
      };

      // Hide the base dialog's own buttons; we provide our own action row below the preview.
      foreach (var cb in ((Container)dlg).Children.OfType<Button>())
        ((Control)cb).Visible = false;

      string labelOld     = Localization.LocalizeString("Document Hatch Pattern", 1815);
      string labelNew     = Localization.LocalizeString("Imported Hatch Pattern", 1816);
      string dialogPrompt = string.Format(Localization.LocalizeString("A hatch pattern named {0} already exists.\nDo you want to replace it with a new definition?", 5583), oldHatch.Name);

      // Message label at the top of the layout.
      var messageLabel = new Label { Text = dialogPrompt };
      var messageStack = new StackLayout
      {
        Orientation = Orientation.Vertical,
      };
      messageStack.Items.Add(new StackLayoutItem(messageLabel, expand: false));

      var messageRow = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Center,
      };
      messageRow.Items.Add(messageStack);
      messageRow.Padding = new Padding(6, 4, 0, 6);

      // Preview block: names and thumbnails of the document hatch and the imported hatch.
      var previewWrap = new StackLayout
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Left,
        Spacing = 4,
        Padding = new Padding(4, 4, 4, 0),
      };

      // Both previews use the same size and the same theme colors, so the two patterns can be
      // compared side by side.
      var previewSize = new Size(406, 70);
      var oldPreview = new Panel { Size = previewSize };
      var oldBmp = BitmapHelpers.GetHatchPreviewBmp(previewSize, ThemeSettings.Content.Text.Enabled, ThemeSettings.Content.Text.Enabled, oldHatch.HatchPattern);
      oldPreview.Content = oldBmp;
      var newPreview = new Panel { Size = previewSize };
      var newBmp = BitmapHelpers.GetHatchPreviewBmp(previewSize, ThemeSettings.Content.Text.Enabled, ThemeSettings.Content.Text.Enabled, newHatch.HatchPattern);
      newPreview.Content = newBmp;

      previewWrap.Items.Add(labelOld + " " + oldHatch.Name);
      previewWrap.Items.Add(oldPreview);
      previewWrap.Items.Add(labelNew + " " + newHatch.Name);
      previewWrap.Items.Add(newPreview);

      // Action row — Yes / Yes-to-All / No / No-to-All / Cancel.
      int btnselection = 0;
      // Each handler records its code and closes the dialog. If the window is closed some other
      // way, btnselection stays 0, which counts as Cancel.
      var yesBtn = new Button { Text = Localization.LocalizeString("Yes", 1820) };
      yesBtn.Click += (sender, args) => { btnselection = 1; dlg.Close(); };
      var allBtn = new Button { Text = Localization.LocalizeString("Yes to All", 1821) };
      allBtn.Click += (sender, args) => { btnselection = 2; dlg.Close(); };
      var noBtn = new Button { Text = Localization.LocalizeString("No", 1822) };
      noBtn.Click += (sender, args) => { btnselection = 3; dlg.Close(); };
      var noToAllBtn = new Button { Text = Localization.LocalizeString("No to All", 1823) };
      noToAllBtn.Click += (sender, args) => { btnselection = 4; dlg.Close(); };
      var cancelBtn = new Button { Text = Localization.LocalizeString("Cancel", 1824) };
      cancelBtn.Click += (sender, args) => { btnselection = 0; dlg.Close(); };
      var buttonRow = new StackLayout { Orientation = Orientation.Horizontal, Spacing = 4 };
      buttonRow.Items.Add(yesBtn);
      buttonRow.Items.Add(allBtn);
      buttonRow.Items.Add(noBtn);
      buttonRow.Items.Add(noToAllBtn);
      buttonRow.Items.Add(cancelBtn);
      previewWrap.Items.Add(buttonRow);

      // Compose: message label + preview + actions.
      var mainLayout = new StackLayout
      {
        Orientation = Orientation.Vertical,
      };
      mainLayout.Items.Add(messageRow);
      mainLayout.Items.Add(previewWrap);
      mainLayout.Spacing = 4;
      mainLayout.Padding = new Padding(4, 4);

      dlg.Content = mainLayout;
      // ShowModal blocks until the dialog closes, so btnselection holds the final choice when it
      // is returned.
      dlg.ShowModal(RhinoEtoApp.MainWindow);
      return btnselection;
    }

    void LoadHatchCollection()
    {
      try
      {
        if (Document == null)
          return;

        // A null HatchCollection makes both comparisons false and forces a full rebuild. A count
        // equal to the pattern table's, or one more, takes the incremental path.
        if (HatchCollection?.Count == Document.HatchPatterns.Count || HatchCollection?.Count == Document.HatchPatterns.Count + 1)
        {
          foreach (var hp in Document.HatchPatterns.Where(c => !c.IsDeleted).OrderBy(c => c.Name))
          {
            // Patterns are matched by Id, so only those missing from the list are appended, in
            // name order. Unlike the rebuild below, Name is not set on these items.
            if (!HatchCollection.Where(c => c.HatchPattern?.Id == hp.Id).Any())
            {
              var hatchItem = new HatchItem { HatchPattern = hp };
              if (hatchItem.HatchPattern != null)
                HatchCollection.Add(hatchItem);
            }
          }
          return;
        }

        // The list is replaced with a new instance rather than cleared.
        // AddDefaultHatchesToHatchTable runs before the document's patterns are added.
        HatchCollection = new ObservableCollection<HatchItem>();

        AddDefaultHatchesToHatchTable();

        var sortedHatchPatterns = from item in Document.HatchPatterns
                                  where !item.IsDeleted
                                  orderby item.Name
                                  select item;

        foreach (var hp in sortedHatchPatterns)
        {
          var hatchItem = new HatchItem { HatchPattern = hp, Name = hp.Name };
          if (hatchItem.HatchPattern != null)
            HatchCollection.Add(hatchItem);
        }
      }
      catch (Exception ex)
      {
        // Exceptions are reported and not rethrown, so a failure can leave the collection partly
        // filled.
        HostUtils.DebugString("Exception caught during HatchObjectPropertiesViewModel LoadHatchCollection");
        HostUtils.ExceptionReport(ex);
      }
    }

    #endregion
  }
}
