/*
 * Backs a mesh settings panel. It keeps one working MeshingParameters object (MeshParameters) that
 * every bound property setter writes into. Each setter also compares its value with the selected
 * preset and sets a flag that picks a highlight color. Presets come from two built-in entries plus
 * user entries stored in the application's persistent settings, and they can be exported to and
 * imported from XML. The constructor loads the presets and then matches the incoming parameters to
 * one of them; selecting a preset pushes its values through every setter. Set writes the result to
 * the document, and PreviewMeshes hands it to the host's preview callbacks.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.MeshingUI
{
  // Represents the view model in MVVM.
  public class MeshSettingsViewModel : ViewModel
  {
    /// <summary>
    /// Backing list for the preset dropdown: the two built-in entries, entries read from persistent
    /// settings, and possibly a "Custom - Previously Used" entry that FindPresetAndSelectedIndex
    /// inserts.
    /// </summary>
    private ObservableCollection<MeshParametersStyle> m_persistent_presets;
    /// <summary>
    /// Parameters that FindPresetAndSelectedIndex tries to match against the preset list. The
    /// constructor sets them and Defaults replaces them.
    /// </summary>
    private MeshingParameters m_input_meshing_parameters;
    /// <summary>
    /// Runtime serial number of the document. Document looks the document up again from it on every
    /// access, which is why Set and TurnPreviewOff check for a missing document.
    /// </summary>
    private readonly uint m_doc_sn;
    /// <summary>
    /// Counter behind GetUnusedPresetName. AddOrEditPreset resets it to 0, so each save starts
    /// numbering at Preset_01 again.
    /// </summary>
    private int m_preset_ct;
    /// <summary>
    /// Simple-view slider value, which is RelativeTolerance times 100, truncated. For example, 0.65
    /// gives 65.
    /// </summary>
    private int m_meshing_parameters_slider_position;
    /// <summary>
    /// Snapshot of the document's meshing parameters taken in the constructor; Reset writes it back
    /// to the document.
    /// </summary>
    private readonly MeshingParameters m_starting_document_meshing_parameters;

    /// <summary>
    /// Highlight colors come from the current theme. ChangedValueColor marks a control whose value
    /// differs from the selected preset, and the two default colors are used otherwise.
    /// </summary>
    public Color DefaultControlColor { get; set; } = ThemeSettings.Content.Text.Enabled;
    public Color LabelDefaultColor { get; set; } = ThemeSettings.Content.Text.Enabled;
    public Color ChangedValueColor { get; set; } = ThemeSettings.Content.Highlight;

    /// <summary>
    /// mode 1 opens the detailed view and any other value opens the simple view. outputlayer 1
    /// checks the output-layer box. When inputMp is null, the document's current parameters are
    /// edited instead, and the document's stored view flag can override mode.
    /// </summary>
    public MeshSettingsViewModel(uint docSn, PageStyle pageStyle, MeshingParameters inputMp, int mode, int outputlayer)
    {
      m_doc_sn = docSn;
      PageStyle = pageStyle;
      m_outputlayer = outputlayer;
      // The output-layer option is shown only on the Mesh page.
      ShowOutputLayer = PageStyle.Mesh == PageStyle;

      // Copied before the null check; the document's current parameters are copied when no input
      // parameters are given.
      OriginalMeshParameters = new MeshingParameters(inputMp ?? Document.GetCurrentMeshingParameters());

      // With caller-supplied parameters, both the working set and the set to match come from
      // inputMp, and mode is used as given.
      if (null != inputMp)
      {
        MeshParameters = inputMp;
        m_input_meshing_parameters = inputMp;
      }
      else
      {
        // The document string is the one written by the Detailed setter and by Set. A value that
        // bool.TryParse accepts overrides mode; anything else leaves mode unchanged.
        bool bDetailedView;
        var button_mode = Document.Strings.GetValue(".Custom Mesh Parameters", ".DetailedSimpleButton");
        if (bool.TryParse(button_mode, out bDetailedView))
          mode = (bDetailedView ? 1 : 0);
        MeshParameters = Document.GetCurrentMeshingParameters();
        m_input_meshing_parameters = Document.GetCurrentMeshingParameters();
      }

      // Detailed and OriginalDetailedView start equal. FindPresetAndSelectedIndex matches presets
      // against OriginalDetailedView, not against the current Detailed value.
      Detailed = OriginalDetailedView = m_detailed = (1 == mode) ? true : false;
      // Taken before any preset is applied, so Reset can go back to what the document held when
      // the panel opened.
      m_starting_document_meshing_parameters = Document.GetCurrentMeshingParameters();

      // Seeds the simple slider from the working parameters, for example a RelativeTolerance of
      // 0.5 gives position 50.
      m_meshing_parameters_slider_position = (int) (MeshParameters.RelativeTolerance * 100);
      // Both SubD sliders start from the same display density, whichever slider type the
      // parameters use.
      m_sub_d_absolute_slider_position = (int)MeshParameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);
      m_sub_d_adaptive_slider_position = (int)MeshParameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);

      PreviewMeshingParameters = new MeshingParameters();

      // Presets must be loaded before matching. FindPresetAndSelectedIndex selects a preset, and
      // the SelectedPreset setter then pushes that preset's values into every parameter property.
      GetPresetsFromPersistentSettings();
      FindPresetAndSelectedIndex();

      // Applied after a preset has been chosen, because the SubDSliderType setter rebuilds the
      // SubD settings and compares them with SelectedPreset.
      SubDSliderType = MeshParameters.SubDDisplayParameters().DisplayDensityIsAbsolute ? SliderType.Absolute : SliderType.Adaptive;
    }

    /// <summary>
    /// Resolved from the serial number on every access rather than cached.
    /// </summary>
    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);

    public MeshingParameters PreviewMeshingParameters { get; set; }

    public MeshingParameters MeshParameters { get; set; }

    /// <summary>
    /// Readonly and initialized to true, so PreviewMeshes always sends bForceMeshing.
    /// </summary>
    private readonly bool m_first_preview = true;

    // Output Layer CheckBox Control
    public bool OutputLayer
    {
      // The checkbox reads as checked only when the stored value is 1.
      get => 1 == m_outputlayer;
      set
      {
        // The comparison runs against a local copy of the current state so that SetProperty can
        // report whether the value changed. The int field is then stored as 1 or 0.
        bool bOutputLayer = (1 == m_outputlayer);
        if (SetProperty(value, ref bOutputLayer))
        {
          m_outputlayer = bOutputLayer ? 1 : 0;
        }
      }
    }
    private int m_outputlayer;
    public bool ShowOutputLayer { get; set; }

    // Detail Checkbox Control
    private bool m_detailed = true;
    /// <summary>
    /// Toggles between the detailed and simple views. A change is saved into the document's strings
    /// and then refreshes the button's highlight and caption.
    /// </summary>
    public bool Detailed
    {
      get => m_detailed;
      set
      {
        bool bDetailed = m_detailed;
        if (SetProperty(value, ref bDetailed))
        {
          m_detailed = bDetailed;
          // Uses the same key that the constructor reads, so the chosen view carries over to the
          // next time the panel opens for this document.
          Document.Strings.SetString(".Custom Mesh Parameters", ".DetailedSimpleButton", value.ToString());
          UpdateDetailedOrSimpleButton(value);
        }
      }
    }


    /// <summary>
    /// Recomputes the view button's highlight and caption. On the STL page the button is never
    /// highlighted. Elsewhere it is highlighted when the selected preset was saved with the other
    /// view. ElementAtOrDefault gives null for an out-of-range index, so having no selected preset
    /// means no highlight.
    /// </summary>
    public void UpdateDetailedOrSimpleButton(bool detailed)
    {
      if (PageStyle == PageStyle.Stl)
      {
        DetailedOrSimpleChanged = false;
      }
      else
      {
        // Check to see if we should be coloring the detailed viewbutton
        var current_preset = PersistentPresets?.ElementAtOrDefault(SelectedPresetIndex);
        if (current_preset != null && current_preset.Detailed != detailed)
          DetailedOrSimpleChanged = true;
        else
          DetailedOrSimpleChanged = false;
      }

      // Update text on the detail button
      DetailedOrSimpleText = detailed ? Localization.LocalizeString("Simple Controls", 1458) : Localization.LocalizeString(" Detailed Controls ", 1459);
    }

    private string m_detailed_or_simple_text;
    public string DetailedOrSimpleText
    {
      get => m_detailed_or_simple_text;
      set => SetProperty(value, ref m_detailed_or_simple_text);
    }

    //Choosing a new preset or loading in params, will in turn modify the other var values. To prevent an updated event all others will recorded to that of the loaded preset
    public PageStyle PageStyle { get; set; }

    //set to true when you want SelectedPreset to not set  Param_Detailed
    public bool SettingPresetValues { get; set; }

    /// <summary>
    /// Position of the simple-view slider. While SettingPresetValues is true, a new position is
    /// only stored and notified; the parameters are not rebuilt, because the preset's own values
    /// follow.
    /// </summary>
    public int NurbsMeshingSliderPosition
    {
      get => m_meshing_parameters_slider_position;
      set
      {
        if (!SetProperty(value, ref m_meshing_parameters_slider_position))
          return;

        if (!SettingPresetValues)
        {
          SetSimpleSliderMeshParameters();
        }
      }
    }

    /// <summary>
    /// Rebuilds every simple-view value from the slider position. Position 50 gives density 0.5,
    /// which the MeshingParameters density constructor turns into a full parameter set. Its values
    /// then go through the property setters, so both MeshParameters and the changed flags are
    /// updated. DoublePrecision is carried over from the current working set.
    /// </summary>
    private void SetSimpleSliderMeshParameters()
    {
      var doublePrecision = this.MeshParameters.DoublePrecision;
      var mp = new MeshingParameters(m_meshing_parameters_slider_position / 100.0);
      mp.DoublePrecision = doublePrecision;
      // When using the simple mesher, we always pack textures.
      // Otherwise we can end up with bad packs where analysis mode renderings
      // fail.
      mp.TextureRange = MeshingParameterTextureRange.PackedScaledNormalized;

      // The Density setter writes the slider field directly, so this assignment does not re-enter
      // NurbsMeshingSliderPosition and rebuild the parameters again.
      Density = mp.RelativeTolerance;
      // mp keeps the angle in radians and MaximumAngle is in degrees. For example, about 0.349 rad
      // gives 20.
      MaximumAngle = RhinoMath.ToDegrees(mp.RefineAngle);
      MaximumAspectRatio = mp.GridAspectRatio;
      MinimumEdgeLength = mp.MinimumEdgeLength;
      MaximumEdgeLength = mp.MaximumEdgeLength;
      MaxDistanceEdgeToSurface = mp.Tolerance;
      MinimumInitialGridQuads = mp.GridMinCount;
      RefineMesh = mp.RefineGrid;
      JaggedSeams = mp.JaggedSeams;
      SimplePlanes = mp.SimplePlanes;
      PackTextures = mp.TextureRange == MeshingParameterTextureRange.PackedScaledNormalized;

      // SubD settings are not taken from mp. They are reapplied to MeshParameters from the
      // currently active SubD slider.
      SetMpSubDFromSubDSliderPosition();
    }

    /// <summary>
    /// Pushes a full parameter set into the bound properties, which update MeshParameters and the
    /// changed flags as they go. Afterwards the SubD settings are re-derived from the active SubD
    /// slider and the preview is switched off.
    /// </summary>
    private void UpdateUiParameters(MeshingParameters meshingParameters)
    {
      Density = meshingParameters.RelativeTolerance;
      MaximumAngle = RhinoMath.ToDegrees(meshingParameters.RefineAngle);
      MaximumAspectRatio = meshingParameters.GridAspectRatio;
      MinimumEdgeLength = meshingParameters.MinimumEdgeLength;
      MaximumEdgeLength = meshingParameters.MaximumEdgeLength;
      MaxDistanceEdgeToSurface = meshingParameters.Tolerance;
      MinimumInitialGridQuads = meshingParameters.GridMinCount;
      RefineMesh = meshingParameters.RefineGrid;
      JaggedSeams = meshingParameters.JaggedSeams;
      SimplePlanes = meshingParameters.SimplePlanes;
      PackTextures = meshingParameters.TextureRange == MeshingParameterTextureRange.PackedScaledNormalized;
      SetMpSubDFromSubDSliderPosition();
      // Turning the preview off after the values are loaded keeps stale preview meshes from
      // staying on screen.
      TurnPreviewOff();
    }

    /// <summary>
    /// Every parameter setter below follows the same pattern. An unchanged value does nothing. A
    /// changed value is written into MeshParameters and compared with SelectedPreset, so
    /// SelectedPreset must be non-null before any of these values changes.
    /// </summary>
    private double m_density;
    public double Density
    {
      get => m_density;
      set
      {
        if (!SetProperty(value, ref m_density))
          return;

        // The slider field is written directly, bypassing its setter, so the other parameters are
        // not rebuilt. Truncation maps a density of 0.659 to position 65.
        MeshParameters.RelativeTolerance = m_density;
        m_meshing_parameters_slider_position = (int) (m_density * 100);
        // Doubles count as changed only when they differ from the preset by more than
        // RhinoMath.ZeroTolerance.
        DensityChanged = !RhinoMath.EpsilonEquals(value, SelectedPreset.Parameters.RelativeTolerance, RhinoMath.ZeroTolerance);
      }
    }

    private double m_maximum_angle;
    public double MaximumAngle
    {
      get => m_maximum_angle;
      set
      {
        if (!SetProperty(value, ref m_maximum_angle))
          return;

        // The angle is stored in both degrees and radians, and GridAngle follows RefineAngle, so
        // the three values always move together. An input of 30 sets RefineAngle to about 0.5236.
        MeshParameters.RefineAngleInDegrees = value;
        MeshParameters.RefineAngle = RhinoMath.ToRadians(value);
        MeshParameters.GridAngle = MeshParameters.RefineAngle;
        // Compared with the preset's degree value, the same unit the control shows.
        MaximumAngleChanged = !RhinoMath.EpsilonEquals(MaximumAngle, SelectedPreset.Parameters.RefineAngleInDegrees, RhinoMath.ZeroTolerance);
      }
    }

    private double m_maximum_aspect_ratio;
    public double MaximumAspectRatio
    {
      get => m_maximum_aspect_ratio;
      set
      {
        if (!SetProperty(value, ref m_maximum_aspect_ratio))
          return;

        MeshParameters.GridAspectRatio = value;
        MaximumAspectRatioChanged = !RhinoMath.EpsilonEquals(value,SelectedPreset.Parameters.GridAspectRatio, RhinoMath.ZeroTolerance);
      }
    }

    private double m_minimum_edge_length;
    public double MinimumEdgeLength
    {
      get => m_minimum_edge_length;
      set
      {
        if (!SetProperty(value, ref m_minimum_edge_length))
          return;

        MeshParameters.MinimumEdgeLength = value;
        MinimumEdgeLengthChanged = !RhinoMath.EpsilonEquals(value, SelectedPreset.Parameters.MinimumEdgeLength, RhinoMath.ZeroTolerance);
      }
    }
    private double m_maximum_edge_length;
    public double MaximumEdgeLength
    {
      get => m_maximum_edge_length;
      set
      {
        if (!SetProperty(value, ref m_maximum_edge_length))
          return;

        MeshParameters.MaximumEdgeLength = value;
        MaximumEdgeLengthChanged = !RhinoMath.EpsilonEquals(value, SelectedPreset.Parameters.MaximumEdgeLength, RhinoMath.ZeroTolerance);
      }
    }

    private double m_max_distance_edge_to_surface;
    public double MaxDistanceEdgeToSurface
    {
      get => m_max_distance_edge_to_surface;
      set
      {
        if (!SetProperty(value, ref m_max_distance_edge_to_surface))
          return;

        MeshParameters.Tolerance = value;
        MaxDistanceEdgeToSurfaceChanged = !RhinoMath.EpsilonEquals(value, SelectedPreset.Parameters.Tolerance, RhinoMath.ZeroTolerance);
      }
    }

    private int m_minimum_initial_grid_quads;
    public int MinimumInitialGridQuads
    {
      get => m_minimum_initial_grid_quads;
      set
      {
        if (!SetProperty(value, ref m_minimum_initial_grid_quads))
          return;

        MeshParameters.GridMinCount = value;
        // Grid counts are integers, so an exact comparison decides the highlight.
        MinimumInitialGridQuadsChanged = !(value == SelectedPreset.Parameters.GridMinCount);
      }
    }

    private bool m_refine_mesh;
    public bool RefineMesh
    {
      get => m_refine_mesh;
      set
      {
        if (!SetProperty(value, ref m_refine_mesh))
          return;

        MeshParameters.RefineGrid = value;
        RefineMeshChanged = !(value == SelectedPreset.Parameters.RefineGrid);
      }
    }

    private bool m_jagged_seams;
    public bool JaggedSeams
    {
      get => m_jagged_seams;
      set
      {
        if (!SetProperty(value, ref m_jagged_seams))
          return;

        MeshParameters.JaggedSeams = value;
        JaggedSeamsChanged = !(value == SelectedPreset.Parameters.JaggedSeams);
      }
    }

    private bool m_pack_textures;
    public bool PackTextures
    {
      get => m_pack_textures;
      set
      {
        if (!SetProperty(value, ref m_pack_textures))
          return;

        // The checkbox maps onto only two of the texture range values: packed scaled or unpacked
        // unscaled.
        MeshParameters.TextureRange = value ? MeshingParameterTextureRange.PackedScaledNormalized : MeshingParameterTextureRange.UnpackedUnscaledNormalized;
        // Compared as texture ranges, so a preset that stores any other range counts as changed
        // whichever way the box is set.
        PackTexturesChanged = !(MeshParameters.TextureRange == SelectedPreset.Parameters.TextureRange);
      }
    }

    private bool m_simple_planes;
    public bool SimplePlanes
    {
      get => m_simple_planes;
      set
      {
        if (!SetProperty(value, ref m_simple_planes))
          return;

        MeshParameters.SimplePlanes = value;
        SimplePlanesChanged = !(value == SelectedPreset.Parameters.SimplePlanes);
      }
    }

    public ObservableCollection<MeshParametersStyle> PersistentPresets
    {
      get => m_persistent_presets;
      set => SetProperty(value, ref m_persistent_presets);
    }


    private MeshParametersStyle m_selected_preset;
    /// <summary>
    /// The setter applies the preset's values even when the same preset is assigned again, which
    /// lets ReloadPreset reapply it. A null value fails at the first Parameters access, so callers
    /// must pass a preset.
    /// </summary>
    public MeshParametersStyle SelectedPreset
    {
      get => m_selected_preset;
      set
      {
        SetProperty(value, ref m_selected_preset);

        //if in simple view range slider has to be set here as it otherwise will not be set
        if (!Detailed && PageStyle.Stl != PageStyle)
        {
          SettingPresetValues = true;
          // A preset RelativeTolerance of 0.5 puts the slider at 50.
          NurbsMeshingSliderPosition = (int)(m_selected_preset.Parameters.RelativeTolerance * 100);
          SettingPresetValues = false;
        }

        //Adjust to new values
        Density = m_selected_preset.Parameters.RelativeTolerance;
        // Presets store the angle in radians, and MaximumAngle takes degrees.
        MaximumAngle = RhinoMath.ToDegrees(m_selected_preset.Parameters.RefineAngle);
        MaximumAspectRatio = m_selected_preset.Parameters.GridAspectRatio;
        MinimumEdgeLength = m_selected_preset.Parameters.MinimumEdgeLength;
        MaximumEdgeLength = m_selected_preset.Parameters.MaximumEdgeLength;
        MaxDistanceEdgeToSurface = m_selected_preset.Parameters.Tolerance;
        MinimumInitialGridQuads = m_selected_preset.Parameters.GridMinCount;
        RefineMesh = m_selected_preset.Parameters.RefineGrid;
        JaggedSeams = m_selected_preset.Parameters.JaggedSeams;
        SimplePlanes = m_selected_preset.Parameters.SimplePlanes;
        PackTextures = m_selected_preset.Parameters.TextureRange == MeshingParameterTextureRange.PackedScaledNormalized;

        // Both SubD sliders receive the preset's density. SubDSliderType, set next, then decides
        // which of them is active.
        SubDAbsoluteSliderPosition = (int)m_selected_preset.Parameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);
        SubDAdaptiveSliderPosition = (int)m_selected_preset.Parameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);
        SubDSliderType = m_selected_preset.Parameters.SubDDisplayParameters().DisplayDensityIsAbsolute ? SliderType.Absolute : SliderType.Adaptive;

        // Set Detailed: Must be set last
        if (PageStyle != PageStyle.Stl)
          Detailed = m_selected_preset.Detailed;
      }
    }

    private int m_selected_preset_index;
    /// <summary>
    /// An unchanged index does nothing. An index outside the list, such as -1, is stored and
    /// notified but selects no preset. A valid index applies its preset and then clears every
    /// highlight flag.
    /// </summary>
    public int SelectedPresetIndex
    {
      get => m_selected_preset_index;
      set
      {
        if (!SetProperty(value, ref m_selected_preset_index))
          return;

        if (value < 0 || value >= PersistentPresets.Count)
          return;

        SelectedPreset = PersistentPresets[value];
        ResetColorCompareValues();
      }
    }

    //**************************************************
    // Modes  - anything that modifies specific UI controls should go through here
    // Reload ()
    // FindPresetAndSelectedIndex()
    // Change sub SelectedPreset Changed()

    public void ReloadPreset()
    {
      // Reassigning the same preset reapplies all of its values and so discards edits made since
      // it was selected.
      SelectedPreset = m_selected_preset; //ReSet to same Preset
      // Raised explicitly so the bound preset name refreshes even though the selected object is
      // the same.
      RaisePropertyChanged(nameof(SelectedPreset));  //Reload the Name
    }

    /// <summary>
    /// Matches m_input_meshing_parameters against the preset list in three stages. First, a preset
    /// whose numeric values agree within ZeroTolerance, whose flags and view match
    /// OriginalDetailedView, and whose SubD density and type match is selected. Second, the first
    /// entry marked IsCustom is selected as it stands. Third, a new "Custom - Previously Used"
    /// entry is inserted after the built-in smooth preset.
    /// </summary>
    public void FindPresetAndSelectedIndex()
    {
      //Set if it fits the current param set
      MeshingParameters inputMP = m_input_meshing_parameters;
      // Presets are tried in list order and the first match wins, so a built-in preset is
      // preferred over an identical user preset.
      foreach (MeshParametersStyle userPreset in PersistentPresets)
      {
        if (RhinoMath.EpsilonEquals(userPreset.Parameters.Tolerance, inputMP.Tolerance, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals(userPreset.Parameters.RelativeTolerance, inputMP.RelativeTolerance, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals(userPreset.Parameters.RefineAngle, inputMP.RefineAngle, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals(userPreset.Parameters.GridAspectRatio, inputMP.GridAspectRatio, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals(userPreset.Parameters.MinimumEdgeLength, inputMP.MinimumEdgeLength, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals(userPreset.Parameters.MaximumEdgeLength, inputMP.MaximumEdgeLength, RhinoMath.ZeroTolerance) &&
           RhinoMath.EpsilonEquals((double)userPreset.Parameters.GridMinCount, (double)inputMP.GridMinCount, RhinoMath.ZeroTolerance) &&
           userPreset.Parameters.RefineGrid == inputMP.RefineGrid &&
           userPreset.Parameters.JaggedSeams == inputMP.JaggedSeams &&
           userPreset.Parameters.SimplePlanes == inputMP.SimplePlanes &&
           userPreset.Detailed == OriginalDetailedView)
        {
          // The texture range is only compared outside of the Analysis and Mesh pages,
          // so presets are still found there after a preview
          if (PageStyle == PageStyle.Analysis || PageStyle == PageStyle.Mesh || userPreset.Parameters.TextureRange == inputMP.TextureRange)   
          {
            // The SubD density and the absolute/adaptive type must both match exactly.
            if (userPreset.Parameters.SubDDisplayParameters().DisplayDensity(SubD.Empty) == inputMP.SubDDisplayParameters().DisplayDensity(SubD.Empty) &&
               userPreset.Parameters.SubDDisplayParameters().DisplayDensityIsAbsolute == inputMP.SubDDisplayParameters().DisplayDensityIsAbsolute)
            {
              // Setting the index selects the preset only when the index changes, so
              // SelectedPreset is also assigned directly to cover an index that was already
              // current.
              SelectedPresetIndex = PersistentPresets.IndexOf(userPreset);
              SelectedPreset = userPreset;
              return;
            }
          }
        }
      }
      
      //Either loaded mesh params are custom or they do not fit in with previous presets TextureRange,Max Angle ect
      var custom = PersistentPresets.FirstOrDefault(c => c.IsCustom);
      //if custom List item exist reset it to inputMp
      if (custom != null)
      {
        SelectedPresetIndex=PersistentPresets.IndexOf(custom);
        SelectedPreset = custom;
        return;
      }


      // If we are here, either the Mesh_Params all fit previouslly defined presets, but not the Detailed or all new values 
      // Add add this new custom preset to the DropDownList.
      MeshParametersStyle rhinoSmoothAndSlower = PersistentPresets.FirstOrDefault(c => c.Id == MeshParametersStyle.RhinoSmoothAndSlower);
      // Without the built-in smooth preset there is nowhere to anchor the custom entry, and the
      // current selection is left as it is.
      if (null == rhinoSmoothAndSlower) return;
      
      int index = PersistentPresets.IndexOf(rhinoSmoothAndSlower);
      // With [Jagged, Smooth], Smooth is at index 1, which is Count - 1, so the custom entry is
      // appended at 2. If more entries follow Smooth, it is inserted right after Smooth instead.
      if (index == PersistentPresets.Count - 1)
      {
        // The custom entry carries a MeshingParameters built from the input set and the current
        // view flag.
        PersistentPresets.Add(new MeshParametersStyle(MeshParametersStyle.Custom, Localization.LocalizeString("Custom - Previously Used", 3113), new MeshingParameters(m_input_meshing_parameters), m_detailed));
        SelectedPresetIndex = PersistentPresets.Count-1;
      }

      else
      {
        index += 1;
        PersistentPresets.Insert(index, new MeshParametersStyle(MeshParametersStyle.Custom, Localization.LocalizeString("Custom - Previously Used", 3114), new MeshingParameters(m_input_meshing_parameters), m_detailed));
        SelectedPresetIndex = index;
      }
      // Assigned directly as well as by index, so the preset's values are applied even if the
      // index did not change.
      SelectedPreset = PersistentPresets[SelectedPresetIndex];
    }

    /// <summary>
    /// Decides whether the "update preset" menu item is offered. A read-only preset never offers
    /// it. Otherwise it is offered as soon as one of the listed changed flags is set, including the
    /// flag for the active SubD slider and the view button.
    /// </summary>
    public bool ShowUpdatePresetMenuItem()
    {
      //if IsReadOnly the update item is not shown
      //if something changed in the UI controls show the update item

      if (SelectedPreset.IsReadOnly)
        return false;
      if (DensityChanged) return true;
      if (MaximumAngleChanged) return true;
      if (MaximumAspectRatioChanged) return true;
      if (MinimumEdgeLengthChanged) return true;
      if (MaximumEdgeLengthChanged) return true;
      if (MaxDistanceEdgeToSurfaceChanged) return true;
      if (RefineMeshChanged) return true;
      if (JaggedSeamsChanged) return true;
      if (PackTexturesChanged) return true;
      if (SimplePlanesChanged)
        return true;
      if (SubDSliderPositionChanged)
        return true;
      if (DetailedOrSimpleChanged)
        return true;
      return false;
    }

    /// <summary>
    /// Rebuilds the preset list from settings. RetrievePresetListFromSettings fills the existing
    /// collection in place, and the same collection is assigned back.
    /// </summary>
    public void GetPresetsFromPersistentSettings()
    {
      PersistentPresets = RetrievePresetListFromSettings();
    }

    /// <summary>
    /// Creates the list when it does not exist yet, then adds the two built-in presets and one
    /// entry for each usable child under Options/MeshingParameterStyles. Entries whose Id is
    /// already in the list are skipped. Every successful add also saves all presets back to
    /// settings.
    /// </summary>
    public ObservableCollection<MeshParametersStyle> RetrievePresetListFromSettings()
    {
      if (null == PersistentPresets)
        PersistentPresets = new ObservableCollection<MeshParametersStyle>();

      // Add base presets
      AddPresetToPersistentPresets(new MeshParametersStyle(MeshParametersStyle.RhinoJaggedAndFast, Localization.LocalizeString("Jagged and faster", 3115), MeshingParameters.FastRenderMesh, false));
      AddPresetToPersistentPresets(new MeshParametersStyle(MeshParametersStyle.RhinoSmoothAndSlower, Localization.LocalizeString("Smooth and slower", 3116), MeshingParameters.QualityRenderMesh, false));

      // Add the preset read from the persistent settings
      if (!PersistentSettings.RhinoAppSettings.TryGetChild("Options", out var optionsSection) || null == optionsSection)
        return PersistentPresets;

      if (!optionsSection.TryGetChild("MeshingParameterStyles", out var styleSection) || null == styleSection)
        return PersistentPresets;
      
      foreach (var guidKey in styleSection.ChildKeys)
      {
        if (!styleSection.TryGetChild(guidKey, out var parameterSection) || null == parameterSection)
          continue;

        // Only child keys that parse as a GUID become presets, and that GUID is the preset's Id.
        if (!Guid.TryParse(guidKey, out var styleId))
          continue;

        // Used when the entry has no MeshParameters string or when the string cannot be decoded.
        var meshingParameters = MeshingParameters.Default;

        parameterSection.TryGetString("Name", out var name);

        if (parameterSection.TryGetString("MeshParameters", out var meshParameterString))
        {
          if (meshParameterString != null)
            meshingParameters = MeshingParameters.FromEncodedString(meshParameterString) ?? meshingParameters;
        }

        parameterSection.TryGetBool("DetailedView", out var detailed);

        // Entries without a name are dropped after parsing, so a preset needs at least a name and
        // a GUID key.
        if (string.IsNullOrEmpty(name))
          continue;

        var style = new MeshParametersStyle(styleId, name, meshingParameters, detailed);

        AddPresetToPersistentPresets(style);
      }

      return PersistentPresets;
    }

    /// <summary>
    /// Adds a preset to the list unless its Id is already present. Unlike
    /// AddPresetToPersistentPresets, it does not write to settings.
    /// </summary>
    public bool AddPreset(MeshParametersStyle style)
    {
      var idx = PersistentPresets.FirstOrDefault(s => s.Id == style.Id);
      if (null != idx)
        return false;

      PersistentPresets.Add(style);

      return true;
    }

    /// <summary>
    /// Returns false for null or for a preset that is not in the list. Otherwise it removes the
    /// preset from settings, removes the list entry at SelectedPresetIndex (where
    /// DeletePresetMenuClick's selected preset sits), reloads the list, and selects a matching
    /// preset again. That matching can insert a custom entry.
    /// </summary>
    public bool DeletePreset(MeshParametersStyle style)
    {
      var bDeleted =  (style != null && PersistentPresets.Contains(style));
      if (!bDeleted)
        return bDeleted;
      DeletePresetFromPersistentSettings(style);
      PersistentPresets.RemoveAt(SelectedPresetIndex);
      GetPresetsFromPersistentSettings();
      FindPresetAndSelectedIndex();
      return true;
    }

    /// <summary>
    /// Removes the settings child whose GUID key equals the preset's Id. Nothing happens when
    /// either section or the key is missing.
    /// </summary>
    public void DeletePresetFromPersistentSettings(MeshParametersStyle styleToDelete)
    {
      if (!PersistentSettings.RhinoAppSettings.TryGetChild("Options", out PersistentSettings optionsSection) || null == optionsSection)
        return;

      if (!optionsSection.TryGetChild("MeshingParameterStyles", out PersistentSettings styleSection) || null == styleSection)
        return;

      foreach (var guidKey in styleSection.ChildKeys)
      {
        if (!styleSection.TryGetChild(guidKey, out PersistentSettings parameterSection) || null == parameterSection)
          continue;

        if (!Guid.TryParse(guidKey, out var styleId))
          continue;

        if (styleId != styleToDelete.Id)
          continue;

        // Guid.ToString gives the lowercase hyphenated form, the same form SavePreset uses for
        // keys. The method returns right after deleting, so the loop does not go on over the
        // changed key list.
        styleSection.DeleteChild(styleId.ToString());
        return;
      }
    }

    /// <summary>
    /// Creates Options/MeshingParameterStyles if needed and writes one child per writable preset,
    /// keyed by its lowercase GUID. Read-only presets are never stored. Settings entries for
    /// presets that are no longer in the list are not removed here;
    /// DeletePresetFromPersistentSettings handles that.
    /// </summary>
    public void SaveAllPresetsToPersistentSettings()
    {
      PersistentSettings presetsSection = PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("MeshingParameterStyles");
      if (null == presetsSection)
        return;

      foreach (var preset in PersistentPresets)
      {
        if (preset.IsReadOnly)
          continue;

        var ps = presetsSection.AddChild(preset.Id.ToString().ToLower());
        if (null == ps)
          continue;

        ps.SetString("Name", preset.Name);
        ps.SetString("MeshParameters", preset.Parameters.ToEncodedString());
        // The SubD density is written as a truncated integer next to the encoded parameters.
        ps.SetInteger("SubDAdaptiveValue", (int) preset.Parameters.SubDDisplayParameters().DisplayDensity(SubD.Empty));
        ps.SetBool("DetailedView", preset.Detailed);
      }
    }

    /// <summary>
    /// Writes a single writable preset into the same keyed structure that
    /// SaveAllPresetsToPersistentSettings uses. Read-only presets are ignored.
    /// </summary>
    public void SavePreset(MeshParametersStyle preset)
    {
      if (preset.IsReadOnly)
        return;

      // The null-conditional covers a failed section creation, and the check below covers a failed
      // preset child.
      var ps = PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("MeshingParameterStyles")?.AddChild(preset.Id.ToString().ToLower());
      if (null == ps)
        return;

      ps.SetString("Name", preset.Name);
      ps.SetString("MeshParameters", preset.Parameters.ToEncodedString());
      ps.SetInteger("SubDAdaptiveValue", (int) preset.Parameters.SubDDisplayParameters().DisplayDensity(SubD.Empty));
      ps.SetBool("DetailedView", preset.Detailed);
    }

    //end of  presets
    //*****************************************************************
    //

    //****************************************************************
    // Color Compare Setup
    private void ResetColorCompareValues()
    {
      //Reset all the color changes
      DensityChanged = false;
      // Clearing the flags returns every control to its default color. Callers use this after a
      // preset has been applied.
      MaximumAngleChanged = false;
      MaximumAspectRatioChanged = false;
      MinimumEdgeLengthChanged = false;
      MaximumEdgeLengthChanged = false;
      MaxDistanceEdgeToSurfaceChanged = false;
      MinimumInitialGridQuadsChanged = false;
      RefineMeshChanged = false; 
      SimplePlanesChanged = false;
      JaggedSeamsChanged = false;
      PackTexturesChanged = false;
      // Both SubD flags are cleared, not just the one for the active slider type.
      SubDAbsoluteSliderPositionChanged = false;
      SubDAdaptiveSliderPositionChanged = false;
      DetailedOrSimpleChanged = false;
    }

    //Color Controls - have a color option depending whether the value != the presetvalue
    private bool m_density_changed;    
    /// <summary>
    /// Each changed flag drives its matching color property. This one raises the color notification
    /// only when the flag actually changes.
    /// </summary>
    public bool DensityChanged
    {
      get => m_density_changed;
      set
      {
        if (SetProperty(value, ref m_density_changed))
          RaisePropertyChanged(nameof(DensityColor));
      }
    }

    /// <summary>
    /// The highlight color when the value differs from the preset, otherwise the default control
    /// color.
    /// </summary>
    public Color DensityColor
    {
      get
      {
        if (DensityChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_maximum_angle_changed;    
    /// <summary>
    /// This setter, and the ones like it below, raise the color notification on every set, even
    /// when the flag is unchanged.
    /// </summary>
    public bool MaximumAngleChanged
    {
      get => m_maximum_angle_changed;
      set
      {
        SetProperty(value, ref m_maximum_angle_changed);
        RaisePropertyChanged(nameof(MaximumAngleColor));
      }
    }

    public Color MaximumAngleColor
    {
      get
      {
        if (MaximumAngleChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_maximum_aspect_ratio_changed;    
    public bool MaximumAspectRatioChanged
    {
      get => m_maximum_aspect_ratio_changed;
      set
      {
        SetProperty(value, ref m_maximum_aspect_ratio_changed);
        RaisePropertyChanged(nameof(MaximumAspectRatioColor));
      }
    }

    public Color MaximumAspectRatioColor
    {
      get
      {
        if (MaximumAspectRatioChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_maximum_edge_length_changed;    
    public bool MaximumEdgeLengthChanged
    {
      get => m_maximum_edge_length_changed;
      set
      {
        SetProperty(value, ref m_maximum_edge_length_changed);
        RaisePropertyChanged(nameof(MaximumEdgeLengthColor));
      }
    }

    public Color MaximumEdgeLengthColor
    {
      get
      {
        if (MaximumEdgeLengthChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_minimum_edge_length_changed;    
    public bool MinimumEdgeLengthChanged
    {
      get => m_minimum_edge_length_changed;
      set
      {
        SetProperty(value, ref m_minimum_edge_length_changed);
        RaisePropertyChanged(nameof(MinimumEdgeLengthColor));
      }
    }

    public Color MinimumEdgeLengthColor
    {
      get
      {
        if (MinimumEdgeLengthChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_max_distance_edge_to_surface_changed;    
    public bool MaxDistanceEdgeToSurfaceChanged
    {
      get => m_max_distance_edge_to_surface_changed;
      set
      {
        SetProperty(value, ref m_max_distance_edge_to_surface_changed);
        RaisePropertyChanged(nameof(MaxDistanceEdgeToSurfaceColor));
      }
    }

    public Color MaxDistanceEdgeToSurfaceColor
    {
      get
      {
        if (MaxDistanceEdgeToSurfaceChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_minimum_initial_grid_min_count_changed;    
    public bool MinimumInitialGridQuadsChanged
    {
      get => m_minimum_initial_grid_min_count_changed;
      set
      {
        SetProperty(value, ref m_minimum_initial_grid_min_count_changed);
        RaisePropertyChanged(nameof(MinimumInitialGridQuadsColor));
      }
    }

    public Color MinimumInitialGridQuadsColor
    {
      get
      {
        if (MinimumInitialGridQuadsChanged)
          return ChangedValueColor;
        return DefaultControlColor;
      }
    }

    private bool m_refine_mesh_changed;    
    public bool RefineMeshChanged
    {
      get => m_refine_mesh_changed;
      set
      {
        SetProperty(value, ref m_refine_mesh_changed);
        RaisePropertyChanged(nameof(RefineMeshColor));
      }
    }

    /// <summary>
    /// Checkbox-style options fall back to LabelDefaultColor instead of DefaultControlColor. Both
    /// start from the theme's enabled text color.
    /// </summary>
    public Color RefineMeshColor
    {
      get
      {
        if (RefineMeshChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    private bool m_jagged_seams_changed;    
    public bool JaggedSeamsChanged
    {
      get => m_jagged_seams_changed;
      set
      {
        SetProperty(value, ref m_jagged_seams_changed);
        RaisePropertyChanged(nameof(JaggedSeamsColor));
      }
    }

    public Color JaggedSeamsColor
    {
      get
      {
        if (JaggedSeamsChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    private bool m_texture_range_changed;    
    public bool PackTexturesChanged
    {
      get => m_texture_range_changed;
      set
      {
        SetProperty(value, ref m_texture_range_changed);
        RaisePropertyChanged(nameof(PackTexturesColor));
      }
    }

    public Color PackTexturesColor
    {
      get
      {
        if (PackTexturesChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    private bool m_simple_planes_changed;    
    public bool SimplePlanesChanged
    {
      get => m_simple_planes_changed;
      set
      {
        SetProperty(value, ref m_simple_planes_changed);
        RaisePropertyChanged(nameof(SimplePlanesColor));
      }
    }

    public Color SimplePlanesColor
    {
      get
      {
        if (SimplePlanesChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }


    
    private bool m_detailed_or_simple_changed;    
    public bool DetailedOrSimpleChanged
    {
      get => m_detailed_or_simple_changed;
      set
      {
        SetProperty(value, ref m_detailed_or_simple_changed);
        RaisePropertyChanged(nameof(DetailedOrSimpleColor));
      }
    }

    public Color DetailedOrSimpleColor
    {
      get
      {
        if (DetailedOrSimpleChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    //subd
    private bool m_sub_d_absolute_slider_position_changed;    
    /// <summary>
    /// Private flag for the absolute slider. It notifies the shared SubDSliderPositionColor, which
    /// is what the UI binds to.
    /// </summary>
    private bool SubDAbsoluteSliderPositionChanged
    {
      get => m_sub_d_absolute_slider_position_changed;
      set
      {
        SetProperty(value, ref m_sub_d_absolute_slider_position_changed);
        RaisePropertyChanged(nameof(SubDSliderPositionColor));
      }
    }

    private Color SubDAbsoluteSliderPositionColor
    {
      get
      {
        if (SubDAbsoluteSliderPositionChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    /// <summary>
    /// Reads and writes the flag of whichever SubD slider type is active, so the UI sees one flag
    /// for both sliders.
    /// </summary>
    public bool SubDSliderPositionChanged
    {
      get
      {
        return SubDSliderType == SliderType.Adaptive ? SubDAdaptiveSliderPositionChanged : SubDAbsoluteSliderPositionChanged;
      }
      set
      {
        if(SubDSliderType == SliderType.Adaptive)
          SubDAdaptiveSliderPositionChanged = value;
        else
          SubDAbsoluteSliderPositionChanged = value;
      }
    }

    private bool m_sub_d_adaptive_slider_position_changed;    
    private bool SubDAdaptiveSliderPositionChanged
    {
      get => m_sub_d_adaptive_slider_position_changed;
      set
      {
        SetProperty(value, ref m_sub_d_adaptive_slider_position_changed);
        RaisePropertyChanged(nameof(SubDSliderPositionColor));
      }
    }

    /// <summary>
    /// Returns the color for the active slider type, so switching types can change the highlight
    /// without any value changing.
    /// </summary>
    public Color SubDSliderPositionColor
    {
      get
      {
        if (SubDSliderType == SliderType.Adaptive)
          return SubDAdaptiveSliderPositionColor;
        return SubDAbsoluteSliderPositionColor;
      }
    }

    private Color SubDAdaptiveSliderPositionColor
    {
      get
      {
        if (SubDAdaptiveSliderPositionChanged)
          return ChangedValueColor;
        return LabelDefaultColor;
      }
    }

    /// <summary>
    /// The declaration order fixes the radio index: Adaptive is 0 and Absolute is 1.
    /// </summary>
    public enum SliderType
    {
      Adaptive,
      Absolute
    }

    /// <summary>
    /// Bridges the radio group to SubDSliderType. Index 0 selects Adaptive and 1 selects Absolute;
    /// the int is cast without a range check.
    /// </summary>
    public int SubDSliderRadioIndex
    {
      get => (int)m_slidertype;
      set => SubDSliderType = (SliderType)value;
    }
    
    private SliderType m_slidertype;
    /// <summary>
    /// When the type changes, the radio group is re-notified, the SubD settings are rebuilt from
    /// the newly active slider, and the position and color bindings are refreshed so they follow
    /// the other slider.
    /// </summary>
    private SliderType SubDSliderType
    {
      get => m_slidertype;
      set
      {
        if (SetProperty(value, ref m_slidertype))
        {
          // cause the radio group buttons to show is selected
          RaisePropertyChanged(nameof(SubDSliderRadioIndex));
          SetMpSubDFromSubDSliderPosition();
          RaisePropertyChanged(nameof(SubDSliderPosition));
          RaisePropertyChanged(nameof(SubDSliderPositionColor));
        }
      }
    }

    /// <summary>
    /// The single bound position routes to the field of the active slider type, so each type keeps
    /// its own value across switches.
    /// </summary>
    public int SubDSliderPosition
    {
      get
      {
        return SubDSliderType == SliderType.Adaptive ? SubDAdaptiveSliderPosition : SubDAbsoluteSliderPosition;
      }
      set
      {
        if(SubDSliderType == SliderType.Adaptive)
          SubDAdaptiveSliderPosition = value;
        else
          SubDAbsoluteSliderPosition = value;
      }
    }
    
    private int m_sub_d_absolute_slider_position;
    public int SubDAbsoluteSliderPosition
    {
      get => m_sub_d_absolute_slider_position;
      set
      {
        if (!SetProperty(value, ref m_sub_d_absolute_slider_position))
          return;

        // SetMpSubDFromSubDSliderPosition reads the active slider. A change to the inactive slider
        // therefore rebuilds the settings from the active slider's value.
        SetMpSubDFromSubDSliderPosition();
      }
    }

    private int m_sub_d_adaptive_slider_position;
    public int SubDAdaptiveSliderPosition
    {
      get => m_sub_d_adaptive_slider_position;
      set
      {
        if (!SetProperty(value, ref m_sub_d_adaptive_slider_position))
          return;

        SetMpSubDFromSubDSliderPosition();
      }
    }

    /// <summary>
    /// Writes the active SubD slider value into MeshParameters and updates the SubD changed flag.
    /// SelectedPreset must be set, because the flag compares with its SubD settings.
    /// </summary>
    public void SetMpSubDFromSubDSliderPosition()
    {
      // The int is cast to uint before clamping, so a negative position such as -1 wraps to
      // 4294967295 and ClampDisplayDensity then limits it.
      var value = SubDDisplayParameters.ClampDisplayDensity((uint)SubDSliderPosition);
      var meshingParameters = MeshParameters;
      // Adaptive and absolute positions go through different SubDDisplayParameters factories.
      if (SubDSliderType == SliderType.Adaptive)
      {
        meshingParameters.SetSubDDisplayParameters(SubDDisplayParameters.CreateFromDisplayDensity(value));
      }
      else
      {
        meshingParameters.SetSubDDisplayParameters(SubDDisplayParameters.CreateFromAbsoluteDisplayDensity(value));
      }

      MeshParameters = meshingParameters;
      var test = SelectedPreset.Parameters.SubDDisplayParameters();
      // Counts as changed when the density differs or the slider type differs from the preset.
      // With a preset at adaptive 3, the adaptive slider at 3 gives false, while switching to
      // absolute at 3 gives true.
      SubDSliderPositionChanged = (value != test.DisplayDensity(SubD.Empty) || !((SliderType.Absolute == SubDSliderType) == (test.DisplayDensityIsAbsolute)));
    }

    // Restore the document's starting meshing parameters
    public void Reset()
    {
      // Only the Mesh and Properties pages write to the document. Nothing happens when the
      // document still holds the starting parameters.
      if (PageStyle != PageStyle.Mesh && PageStyle != PageStyle.Properties)
        return;

      if (m_starting_document_meshing_parameters == Document.GetCurrentMeshingParameters())
        return;

      // The style is set to Custom before the custom parameters are stored, and the bound controls
      // are then refreshed from the restored set.
      Document.MeshingParameterStyle = MeshingParameterStyle.Custom;
      Document.SetCustomMeshingParameters(m_starting_document_meshing_parameters);
      UpdateUiParameters(m_starting_document_meshing_parameters);
    }

    // Defaults button sets all params to MeshingParameters.FastRenderMesh.
    // The detailed button is turned off always.
    public void Defaults()
    {
      // On the Mesh page the document's style is also switched to Fast. On both paths the working
      // set becomes FastRenderMesh.
      if (PageStyle == PageStyle.Mesh)
      {
        Document.MeshingParameterStyle = MeshingParameterStyle.Fast;
        MeshParameters = MeshingParameters.FastRenderMesh;
      }
      else
      {
        MeshParameters = MeshingParameters.FastRenderMesh;
      }

      // The slider fields are written directly, so their setters do not rebuild the parameters.
      // Only the adaptive SubD field is reseeded here.
      m_meshing_parameters_slider_position = (int)(MeshParameters.RelativeTolerance * 100);
      m_sub_d_adaptive_slider_position = (int)MeshParameters.SubDDisplayParameters().DisplayDensity(SubD.Empty);
      // Also saves the simple view into the document's strings through the Detailed setter.
      Detailed = false;

      UpdateUiParameters(MeshParameters);
      // Becomes the new set to match, so the dropdown shows the closest preset without a preview
      // or Set being needed first.
      m_input_meshing_parameters = MeshParameters; //create a new starting set for the derived closest dropdown value - so the preview is not required before settings etc
      FindPresetAndSelectedIndex();
    }


    // OK button is pressed
    public void Set()
    {
      // Applies the working parameters to the document, which only happens on the Mesh and
      // Properties pages. The view flag is saved first. When the document already holds parameters
      // equal to MeshParameters, the style and parameters are left as they are; otherwise the
      // style becomes Custom and the parameters are stored.
      if (Document == null)
        return;

      if (PageStyle != PageStyle.Mesh && PageStyle != PageStyle.Properties)
        return;

      //save the detailed/simple button
      Document.Strings.SetString(".Custom Mesh Parameters", ".DetailedSimpleButton", Detailed.ToString());

      //set mesh params if necessary
      MeshingParameters check = Document.GetCurrentMeshingParameters();
      if (MeshParameters == check)
        return;
 
      Document.MeshingParameterStyle = MeshingParameterStyle.Custom;
      Document.SetCustomMeshingParameters(MeshParameters);
    }

    public bool EnablePreview { get; set; }
    public bool OriginalDetailedView { get; }
    public MeshingParameters OriginalMeshParameters { get; }
    public bool CancelAnalysisPreviewChanges { get; set; } = false;
    /// <summary>
    /// Calls Set first, so on the Mesh and Properties pages the document holds the parameters
    /// before the preview runs. The host callback is chosen by page, with the document serial
    /// number and parameters passed as named arguments. The result is always Success.
    /// </summary>
    public Result PreviewMeshes()
    {
      CancelAnalysisPreviewChanges = false;

      using (var args = new NamedParametersEventArgs())
      {
        Set();
        args.Set("document", Document.RuntimeSerialNumber);
        args.Set("params", MeshParameters);
        if (m_first_preview)
          args.Set("bForceMeshing", true);

        if (PageStyle == PageStyle.Mesh)
        {
          HostUtils.ExecuteNamedCallback("CommandMesh::RunCommand.RhPreviewMeshes", args);
        }
        else
        {
          HostUtils.ExecuteNamedCallback("UnmanagedEtoMeshPreviewHook", args);
        }

        return Result.Success;
      }
    }

    /// <summary>
    /// If the user cancelled analysis preview changes, the original parameters are restored and
    /// previewed once more before the preview conduit is turned off with a regen. A missing
    /// document is passed as serial number 0.
    /// </summary>
    public void TurnPreviewOff()
    {
      //if a user has turned off the anlaysis previews upon changing the modes pullup
      if (PageStyle == PageStyle.Analysis && CancelAnalysisPreviewChanges)
      {
        MeshParameters = OriginalMeshParameters;
        PreviewMeshes();
      }

      using (var args = new NamedParametersEventArgs())
      {
        args.Set("document", Document?.RuntimeSerialNumber ?? 0);
        args.Set("enable", false);
        args.Set("regen", true);
        HostUtils.ExecuteNamedCallback("CommandMesh::RunCommand.EnablePreviewMeshConduit", args);
      }
    }


    /// <summary>
    /// Goes through the prompting path, which asks for a name and confirms overwrites.
    /// </summary>
    public void SavePresetMenuClick()
    {
      AddOrEditPreset(true);
    }

    //
    public void UpdatePresetMenuClick()
    {
      // Returns without changes when the user answers No.
      if (Dialogs.ShowMessage(Localization.LocalizeString("Save the edited preset values?", 3117), Localization.LocalizeString("Update Preset", 3118), ShowMessageButton.YesNo, ShowMessageIcon.Question) == ShowMessageResult.No)
        return;

      // The selected entry takes the working parameters and view, all writable presets are written
      // to settings, and the list is rebuilt from settings and matched again.
      PersistentPresets[SelectedPresetIndex].Parameters = MeshParameters;
      PersistentPresets[SelectedPresetIndex].Detailed = Detailed;

      // Write all presets
      SaveAllPresetsToPersistentSettings();
      // Re-read presets
      PersistentPresets.Clear();
      // The list was cleared just before this reload because AddPresetToPersistentPresets skips
      // Ids that are already present, so stale entries would otherwise stay.
      GetPresetsFromPersistentSettings();
      FindPresetAndSelectedIndex();
    }

    //
    public void DeletePresetMenuClick()
    {
      // Read-only presets cannot be deleted. Deletion goes ahead only after an explicit Yes.
      if (SelectedPreset.IsReadOnly)
        return;

      if (Dialogs.ShowMessage(Localization.LocalizeString("Are you sure you want to delete the preset?", 3119) + "\n\r" + SelectedPreset.Name, "Delete Preset", ShowMessageButton.YesNo, ShowMessageIcon.Question) != ShowMessageResult.Yes) 
        return;
      if (SelectedPreset != null) 
        DeletePreset(SelectedPreset);
    }

    //
    public void ExportPresetMenuClick()
    {
      //Show save Preset
      FileFilter filter = new FileFilter(Localization.LocalizeString("Rhino mesh presets", 1436), ".xml");

      // Export skips read-only presets, so a message is shown instead of a dialog when every
      // preset is read-only.
      SaveFileDialog fileDialog = new SaveFileDialog
      {
        Title = Localization.LocalizeString("Save mesh presets", 1437),
        Filters = { filter },
        CurrentFilter = filter
      };

      if (PersistentPresets.All(c => c.IsReadOnly))
      {
        Dialogs.ShowMessage(Localization.LocalizeString("No custom presets to save", 3238), Localization.LocalizeString("Export Mesh Presets", 3121), ShowMessageButton.OK, ShowMessageIcon.Information);
        return;
      }

      if (fileDialog.ShowDialog(RhinoEtoApp.MainWindow) != DialogResult.Ok) 
        return;

      var fileName = fileDialog.FileName;
      // The .xml extension is appended when missing. Success is then judged only by whether the
      // file exists after the write.
      if (!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
        fileName += ".xml";
      SavePresetListToFile(fileName);
      // Check if file exists
      if (File.Exists(fileName)) 
        Dialogs.ShowMessage(Localization.LocalizeString("Mesh presets exported successfully", 3120), Localization.LocalizeString("Export Mesh Presets", 3121), ShowMessageButton.OK, ShowMessageIcon.Information);
      else
        Dialogs.ShowMessage(Localization.LocalizeString("Mesh presets failed to export", 3122), Localization.LocalizeString("Export Mesh Presets", 3123), ShowMessageButton.OK, ShowMessageIcon.Error);
    }


    //
    public void ImportPresetsMenuClick(Control windowOwner)
    {
      // Imported presets join the in-memory list. On success, every writable preset is also
      // written to persistent settings.
      FileFilter filter = new FileFilter(Localization.LocalizeString("Rhino mesh presets", 1434), ".xml");

      OpenFileDialog fileDialog = new OpenFileDialog
      {
        Title = Localization.LocalizeString("Import mesh presets", 1435),
        Filters = { filter },
        CurrentFilter = filter
      };

      if (fileDialog.ShowDialog(windowOwner) != DialogResult.Ok) 
        return;

      if (LoadPresetsFromFile(fileDialog.FileName))
      {
        SaveAllPresetsToPersistentSettings();
        Dialogs.ShowMessage(Localization.LocalizeString("Mesh presets imported successfully", 3124), Localization.LocalizeString("Import Mesh Presets", 3125), ShowMessageButton.OK, ShowMessageIcon.Information);
      }
      else
      {
        Dialogs.ShowMessage(Localization.LocalizeString("Mesh presets failed to import", 3126), Localization.LocalizeString("Import Mesh Presets", 3127), ShowMessageButton.OK, ShowMessageIcon.Error);
      }
    }

    /// <summary>
    /// Adds a preset unless its Id is already present, and returns false in that case. Each
    /// successful add rewrites every writable preset to settings, including during
    /// RetrievePresetListFromSettings.
    /// </summary>
    public bool AddPresetToPersistentPresets(MeshParametersStyle preset)
    {
      var search = PersistentPresets.FirstOrDefault(s => s.Id == preset.Id);
      if (search != null)
        return false;

      PersistentPresets.Add(preset);
      SaveAllPresetsToPersistentSettings();
      return true;
    }

    //When saving a preset, 
    //we need to be able to increment preset style names. 
    //This will find a new name with a current incremented id
    private string GetUnusedPresetName()
    {
      // Tries Preset_01, Preset_02 and so on until a name is free. D2 pads to at least two digits,
      // so counter 7 gives Preset_07 and 100 gives Preset_100.
      var name = string.Empty;
      for (var search = true; search;)
      {
        name = string.Format("Preset_{0:D2}", ++m_preset_ct);
        var id = FindPresetByName(name);
        if (Guid.Empty == id)
          search = false;
      }

      return name;
    }

    /// <summary>
    /// Compares names exactly, so the match is case-sensitive. The first match wins, and Guid.Empty
    /// means no preset has that name.
    /// </summary>
    public Guid FindPresetByName(string name)
    {
      var preset = PersistentPresets.FirstOrDefault(s => (s.Name == name));
      return preset != null ? preset.Id : Guid.Empty;
    }

    public MeshParametersStyle FindPresetFromGuid(Guid guid)
    {
      return PersistentPresets.FirstOrDefault(s => (s.Id == guid));
    }

    //
    private void AddOrEditPreset(bool bPromptForNameAndOverwrite)
    {
      // Saves the working parameters as a preset. The suggested name starts from the selected
      // preset's name, with a copy suffix added for a read-only preset. The loop repeats when the
      // user declines an overwrite or agrees to make a new preset instead of a read-only one. An
      // existing writable preset is updated in place; otherwise a new preset with a fresh GUID is
      // added.
      var name = string.Empty;
      var preset = SelectedPreset;
      if(preset != null)
      {
        name = preset.Name;
        if (preset.IsReadOnly)
        {
          //if selected item is a generated read only i.e Jagged & Fatser copy the item to the list Item_Copy
          name += Localization.LocalizeString("_Copy", 1438);
        }
      }
     
      // Restarting the counter makes generated names begin again at Preset_01.
      m_preset_ct = 0;
      Result rc;
      while (true)
      {
        rc = Result.Success;

        // Generate a new preset name 
        if (string.IsNullOrEmpty(name))
        {
          // Only used when no preset was selected, so there is no name to start from.
          name = GetUnusedPresetName();
        }

        // Verify Name hasn't been used
        MeshParametersStyle verifyname = null;
        var guid = FindPresetByName(name);
        if (Guid.Empty != guid)
        {
          verifyname = FindPresetFromGuid(guid);
        }

        if (verifyname != null)
        {
          // If valid and writeable, update existing preset
          preset = verifyname;
        }

        // Get preset name from user
        string presetName;
        // When prompting, the user edits the suggested name. Without prompting, the found preset's
        // existing name is kept, and with no preset there is nothing to save.
        if (bPromptForNameAndOverwrite)
        {
          rc = MeshingStyleListNamePage.Show(Document, RhinoEtoApp.MainWindow, name, out presetName);
        }
        else if (preset != null)
        {
          presetName = preset.Name;
        }
        else
        {
          return;
        }

        if (rc != Result.Success) 
          return;

        // Verify Name hasn't been used
        guid = FindPresetByName(presetName);
        // With an unknown name, guid is Guid.Empty and the lookup normally finds no preset, so the
        // code falls through to creating a new one.
        preset = FindPresetFromGuid(guid);
        if (preset != null && presetName == preset.Name)
        {
          if (!preset.IsReadOnly)
          {
            // Check if we should replace existing preset name?
            var strMessage = string.Format(Localization.LocalizeString("The \"{0}\" preset already exists, do you want to replace it?", 1439), preset.Name);
            var strTitle = Localization.LocalizeString("Edit preset", 1440);
            DialogResult res = DialogResult.Yes;
            // Without prompting the overwrite is accepted without asking.
            if (bPromptForNameAndOverwrite)
            {
              res = MessageBox.Show(RhinoEtoApp.MainWindow, strMessage, strTitle, MessageBoxButtons.YesNo,
                MessageBoxType.Information, MessageBoxDefaultButton.Default);
            }

            // Declining loops back to the name prompt with the same suggested name.
            if (DialogResult.Yes != res)
            {
              // No, do not overwrite the named preset.
              continue;
            }

            // The existing preset takes the working values, is saved alone, and the list is
            // rebuilt from settings so it matches what was stored.
            preset.Parameters = MeshParameters;
            preset.Detailed = Detailed;

            SavePreset(preset);
            PersistentPresets.Clear();
            GetPresetsFromPersistentSettings();
            var newPreset = FindPresetFromGuid(preset.Id);
            // Looked up by Id because the rebuilt list holds new objects.
            SelectedPresetIndex = PersistentPresets.IndexOf(newPreset);
            SelectedPreset = newPreset;
            break;
          }
          else
          {
            // A read-only match cannot be overwritten. Yes loops back to ask for another name, and
            // No ends without saving.
            var strMessage = string.Format(Localization.LocalizeString("The \"{0}\" preset is read only, do you want to create a new preset?", 1441), preset.Name);
            var strTitle = Localization.LocalizeString("Save new preset", 1440);
            DialogResult res = MessageBox.Show(RhinoEtoApp.MainWindow, strMessage, strTitle, MessageBoxButtons.YesNo,
              MessageBoxType.Information, MessageBoxDefaultButton.Default);

            if (DialogResult.Yes != res)
            {
              break;
            }

            // Ask again for the name of the new preset
            continue;
          }
        }

        // An empty name from the prompt adds nothing.
        if (!string.IsNullOrEmpty(presetName))
        {
          // A fresh GUID keeps the new preset from colliding with an existing Id. The initializer
          // repeats the values already passed to the constructor.
          var customDetailedPreset = new MeshParametersStyle(Guid.NewGuid(), presetName, new MeshingParameters(MeshParameters), Detailed)
          {
            Parameters = new MeshingParameters(MeshParameters),
            Detailed = Detailed,
            Name = presetName,
          };
          // AddPresetToPersistentPresets also writes the new preset to settings. Selecting it by
          // index applies its values and clears the highlights.
          if(AddPresetToPersistentPresets(customDetailedPreset))
            SelectedPresetIndex = PersistentPresets.IndexOf(customDetailedPreset);

        }
        break;
      }

    }

    /// <summary>
    /// Serializes into memory first and creates the file only when that succeeds, so a failed
    /// serialization does not truncate an existing file. FileMode.Create replaces any existing
    /// file. Exceptions are logged through DumpException and not rethrown.
    /// </summary>
    public void SavePresetListToFile(string fileName)
    {
      try
      {
        if(!fileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
          fileName += ".xml";

        using (MemoryStream memoryStream = new MemoryStream())
        {
          if (!WriteToFile(memoryStream))
            return;
          using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
          {
            memoryStream.WriteTo(fileStream);
            fileStream.Flush();
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }
    }

    /// <summary>
    /// Writes a RhinoMeshPresets root with one Preset element per writable preset. Each has an Id
    /// attribute and exactly three children, Name, Detailed and MeshParameters, which is the shape
    /// ReadPreset requires when importing.
    /// </summary>
    private void WritePresetsFile(XmlWriter writer)
    {
      writer.WriteStartDocument();
      writer.WriteComment("This file was generated by Rhinoceros, DO NOT modify this file");
      writer.WriteStartElement("RhinoMeshPresets");
      foreach (var preset in PersistentPresets)
      {
        if (preset.IsReadOnly)
          continue;

        writer.WriteStartElement("Preset");
        writer.WriteAttributeString("Id", preset.Id.ToString());
        writer.WriteStartElement("Name");
        writer.WriteString(preset.Name);
        writer.WriteEndElement();

        writer.WriteStartElement("Detailed");
        writer.WriteString(preset.Detailed.ToString());
        writer.WriteEndElement();

        writer.WriteStartElement("MeshParameters");
        writer.WriteString(preset.Parameters.ToEncodedString());
        writer.WriteEndElement();

        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      writer.WriteEndDocument();
    }

    private bool WriteToFile(Stream stream)
    {
      try
      {
        // The writer is UTF-8, and a failure anywhere in writing is logged and reported as false.
        using (var memoryWriter = XmlWriterExtension.Create(stream, System.Text.Encoding.UTF8))
        {
          WritePresetsFile(memoryWriter);
          memoryWriter.Flush();
          stream.Position = 0;
          return true;
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return false;
      }
    }

    /// <summary>
    /// Accepts only a Preset element with exactly one attribute and exactly three child nodes. An
    /// Id attribute must hold a non-empty GUID. Children are recognized by name, case-insensitively
    /// and in any order. An empty Name, an unparsable Detailed or undecodable MeshParameters
    /// rejects the node.
    /// </summary>
    private bool ReadPreset(XmlNode node, out MeshParametersStyle preset)
    {
      preset = null;

      if (string.Compare("Preset", node.Name, StringComparison.OrdinalIgnoreCase) != 0)
      {
        return false;
      }

      if (node.Attributes == null)
        return false;

      var numAttrib = node.Attributes.Count;
      var id = Guid.Empty;
      // For example, a node with both an Id and a second attribute has two attributes and is
      // rejected. With one attribute under another name, the Id stays Guid.Empty.
      if (1 == numAttrib)
      {
        if (string.Compare("Id", node.Attributes[0].Name, StringComparison.OrdinalIgnoreCase) == 0 &&
            (!Guid.TryParse(node.Attributes[0].Value, out id) || id == Guid.Empty))
          return false;
      }
      else
      {
        return false;
      }
      var numNods = node.ChildNodes.Count;
      string name = null;
      MeshingParameters parameters = null;
      var detailed = false;
      // The count includes every child node, so an extra element or comment inside a Preset
      // rejects it.
      if (3 == numNods)
      {
        for (var j = 0; j < 3; j++)
        {
          var child = node.ChildNodes[j];
          if (child == null)
            return false;
          if (string.Compare("Name", child.Name, StringComparison.OrdinalIgnoreCase) == 0)
          {
            name = child.InnerText;
            if (string.IsNullOrEmpty(name))
              return false;
          }
          else if (string.Compare("Detailed", child.Name, StringComparison.OrdinalIgnoreCase) == 0)
          {
            if (!bool.TryParse(child.InnerText, out detailed))
            {
              return false;
            }
          }
          else if (string.Compare("MeshParameters", child.Name, StringComparison.OrdinalIgnoreCase) == 0)
          {
            parameters = MeshingParameters.FromEncodedString(child.InnerText);
            if (null == parameters)
              return false;
          }
        }
      }
      else
      {
        return false;
      }

      preset = new MeshParametersStyle(id, name, parameters, detailed);

      return true;
    }

    /// <summary>
    /// Finds the RhinoMeshPresets element among the top-level nodes, compared case-insensitively,
    /// then reads its children in order. The first child that fails ReadPreset makes the whole
    /// import return false, but presets added before it stay in the list.
    /// </summary>
    private bool ReadPresetsFile(XmlReader reader)
    {
      var doc = new XmlDocument();
      doc.Load(reader);
      var nodes = doc.ChildNodes;

      // search for the root
      var numNodes = nodes.Count;
      if (numNodes == 0)
        return false;
      XmlNode root = null;
      for (var i = 0; (numNodes > i) && (null == root); i++)
      {
        if (string.Compare("RhinoMeshPresets", nodes[i]?.Name, StringComparison.OrdinalIgnoreCase) == 0)
          root = nodes[i];
      }

      if (root == null)
        return false;

      nodes = root.ChildNodes;
      numNodes = nodes.Count;
      for (var i = 0; i < numNodes; i++)
      {
        if (ReadPreset(nodes[i], out var preset) && preset != null)
        {
          // A clash is checked against writable presets by lowercase name. Read-only presets with
          // the same name do not block the import.
          if (PersistentPresets.Any(c => c.Name.ToLowerInvariant().Equals(preset.Name.ToLowerInvariant()) && !c.IsReadOnly))
          {
            if (Dialogs.ShowMessage(string.Format(Localization.LocalizeString("A preset with the following name {0} already exists.\n\rReplace it?", 1962), preset.Name), string.Empty, ShowMessageButton.YesNo, ShowMessageIcon.Question) == ShowMessageResult.Yes)
            {
              var itemIndex = PersistentPresets.IndexOf(PersistentPresets.FirstOrDefault(c => c.Name.ToLowerInvariant().Equals(preset.Name.ToLowerInvariant()) && !c.IsReadOnly));
              if (PersistentPresets.ElementAtOrDefault(itemIndex) != null)
              {
                // Replacing copies only the parameters. The existing preset's name, Id and view
                // flag are kept. If that preset is selected, it is reapplied so the controls show
                // the imported values.
                PersistentPresets[itemIndex].Parameters = preset.Parameters;
                if (SelectedPresetIndex == itemIndex)
                {
                  //Reset preset
                  SelectedPreset = PersistentPresets[itemIndex];
                  ResetColorCompareValues();
                }
              }
            }
            // Whether or not the user replaced it, a clashing preset is never added as a second
            // entry.
            continue;
          }

          // A new preset is appended as is, without a check for a duplicate Id.
          PersistentPresets.Add(preset);
          continue;
        }
        return false;
      }

      return true;
    }

    private bool ReadFromFile(Stream stream)
    {
      try
      {
        // XML parse errors raised while loading are logged and reported as false.
        using (var memoryReader = XmlReader.Create(stream))
        {
          return ReadPresetsFile(memoryReader);
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
        return false;
      }
    }

    /// <summary>
    /// Returns false when the file does not exist or reading throws, and otherwise returns the
    /// result of parsing. The file is opened read-only and shared for reading.
    /// </summary>
    public bool LoadPresetsFromFile(string fileName)
    {
      try
      {
        if (File.Exists(fileName))
        {
          using (FileStream stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
          {
            return ReadFromFile(stream);
          }
        }
      }
      catch (Exception ex)
      {
        TabPanelUtilities.DumpException(ex);
      }

      return false;
    }
  }
}
