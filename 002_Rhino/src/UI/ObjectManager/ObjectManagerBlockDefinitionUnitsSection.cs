using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;

namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Section that shows and sets the units of the selected block definitions. When a change would
  /// rescale anything, it asks whether to scale the geometry too.
  /// </summary>
  [System.Runtime.InteropServices.Guid("651DBC87-6521-4DE4-92B7-9759C4B78337")]
  class ObjectManagerBlockDefinitionUnitsSection : ObjectManagerBlockDefinitionSection
  {
    UnitSystemDropDown m_unitsCombo;
    Label m_unitsLabel;
    bool m_events_enabled = false;
    string m_customUnitsName = null;
    /// <summary>
    /// Cache of the custom units last pushed into the drop-down. UpdateUnitsList rebuilds the list
    /// only when these change.
    /// </summary>
    double m_customUnitsMeters = RhinoMath.UnsetValue;

    /// <summary>Units stored with a block definition.</summary>
    private struct BlockUnits
    {
      public UnitSystem UnitSystem;
      public string CustomName;
      public double MetersPerUnit;
    }

    /// <summary>Action to take when the user changes block units.</summary>
    private enum ScaleMode
    {
      /// <summary>Change the block unit only.</summary>
      UnitOnly = 1,
      /// <summary>Scale geometry to account for the change in units.</summary>
      ScaleGeometry,
      /// <summary>Do nothing.</summary>
      Cancel,
    }

    public ObjectManagerBlockDefinitionUnitsSection()
      : base()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Units", Localization.LocalizeString("Units", 2884));

    public override int SectionHeight
    {
      get
      {
        if (HostUtils.RunningOnWindows)
        {
          // If this is running on Windows, apply pixel scaling for custom sections
          float px_size = (null != ParentWindow) ? ParentWindow.LogicalPixelSize : 1.0f;
          int section_ht = (int)((Content.Height + 2) * px_size);
          return section_ht;
        }
        else
        {
          return Content.Height + 2;
        }
      }
    }

    public override bool Hidden
    {
      get
      {
        if (base.Hidden)
          return true;

        // The section's visibility depends on the shared "block-def-type" value. It reads false
        // only when every selected node reports type 1.
        bool show_section = true;
        var bad_custom = GetPameter("block-def-type").ToList().ConvertAll(x => x.ToUInt32(null));
        if (1 == bad_custom.Distinct().Count() && bad_custom[0] == 1u)
        {
          show_section = false;
        }

        return !show_section;
      }
    }

    void InitializeComponents()
    {
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.Block_Instance), true);
      m_unitsLabel = new Label { Text = Localization.LocalizeString("Block units", 2885) };
      m_unitsCombo = new UnitSystemDropDown(false, true, null) { Width = 200 };
    }

    void InitializeLayout()
    {
      TableLayout m_layout = new TableLayout();
      m_layout.Spacing = UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      m_layout.Padding = new Eto.Drawing.Padding(1);
      m_layout.Rows.Add(new TableRow(new TableCell(m_unitsLabel, false), new TableCell(m_unitsCombo, false)));
      m_layout.Rows.Add(null);
      Content = m_layout;
    }

    void RegisterEvents()
    {
      if (m_events_enabled)
        return;
      m_unitsCombo.SelectedValueChanged += OnUnitsChanged;
      m_events_enabled = true;
    }

    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;
      m_unitsCombo.SelectedValueChanged -= OnUnitsChanged;
      m_events_enabled = false;
    }

    public override void DisplayData()
    {
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }

      UnregisterEvents();

      Enabled = true;

      var blocks = GetBlockUnits();

      UpdateUnitsList(blocks);

      List<int> unit_indices = blocks.ConvertAll(x => (int)x.UnitSystem);
      // A single shared unit system is selected directly. A mixed selection shows None.
      if (1 == unit_indices.Distinct().Count())
      {
        var unit_system = unit_indices[0];
        m_unitsCombo.SelectedKey = unit_system.ToString();
      }
      else
      {
        m_unitsCombo.SelectedValue = UnitSystem.None;
      }

      EnableDisableControls();

      RegisterEvents();
    }

    /// <summary>
    /// Attempts to get the current document's custom unit system data.
    /// Returns false if the document is not using custom units or if the
    /// custom unit name and meters-per-unit cannot be retrieved.
    /// </summary>
    bool GetDocumentCustomUnits(out string name, out double metersPerUnit)
    {
      name = null;
      metersPerUnit = RhinoMath.UnsetValue;
      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
      if (doc is null || doc.ModelUnitSystem != UnitSystem.CustomUnits)
        return false;

      // The name must be non-empty and meters per unit must be finite and positive. Otherwise the
      // custom units are treated as unavailable.
      return doc.GetCustomUnitSystem(
        true, out name, out metersPerUnit)
        && !string.IsNullOrEmpty(name)
        && RhinoMath.IsValidDouble(metersPerUnit)
        && metersPerUnit > 0.0;
    }

    /// <summary>
    /// Gets the unit information for all selected block nodes.
    /// </summary>
    List<BlockUnits> GetBlockUnits()
    {
      var bdunits_var = GetPameter("block-def-units");
      var bdunits = bdunits_var.ToList().ConvertAll(x => x.ToInt32(null));

      var custom_name_var = GetPameter("block-def-units-custom-name");
      var custom_names = custom_name_var.ToList().ConvertAll(x => x.ToString(null));

      var custom_scale_var = GetPameter("block-def-units-meters-per-unit");
      var custom_scales = custom_scale_var.ToList().ConvertAll(x => x.ToDouble(null));

      // When the parameter lists disagree in length, the indexes cannot be matched up. Every block
      // then gets a null name and unset meters per unit instead of pairing values from different
      // blocks.
      bool all_lists_correct_size = custom_names.Count == bdunits.Count && custom_scales.Count == bdunits.Count;
      List<BlockUnits> result = new List<BlockUnits>(bdunits.Count);
      for (int index = 0; index < bdunits.Count; index++)
      {
        result.Add(new BlockUnits
        {
          UnitSystem = (UnitSystem)(byte)bdunits[index],
          CustomName = all_lists_correct_size ? custom_names[index] : null,
          MetersPerUnit = all_lists_correct_size ? custom_scales[index] : RhinoMath.UnsetValue
        });
      }
      return result;
    }

    /// <summary>
    /// Resolves the custom unit information from the document (first) or
    /// (if the document isn't using custom units) from the first
    /// block node that has them.
    /// </summary>
    /// <returns>True if there is custom unit data available.</returns>
    bool GetCustomUnits(List<BlockUnits> blocks, out string name, out double metersPerUnit)
    {
      if (GetDocumentCustomUnits(out name, out metersPerUnit))
        return true;

      foreach (var block in blocks)
      {
        if (block.UnitSystem == UnitSystem.CustomUnits
            && !string.IsNullOrEmpty(block.CustomName)
            && RhinoMath.IsValidDouble(block.MetersPerUnit)
            && block.MetersPerUnit > 0.0)
        {
          name = block.CustomName;
          metersPerUnit = block.MetersPerUnit;
          return true;
        }
      }

      name = null;
      metersPerUnit = RhinoMath.UnsetValue;
      return false;
    }

    void UpdateUnitsList(List<BlockUnits> blocks)
    {
      GetCustomUnits(blocks, out string name, out double metersPerUnit);

      // Equals is used rather than == so that two UnsetValue entries still compare as unchanged.
      if (name == m_customUnitsName && metersPerUnit.Equals(m_customUnitsMeters))
        return;

      m_customUnitsName = name;
      m_customUnitsMeters = metersPerUnit;

      m_unitsCombo.SetUnitSystems(!string.IsNullOrEmpty(name), true, name);
    }

    /// <summary>
    /// Returns the factor from one unit to the other. Meters per unit is used whenever either side
    /// is custom. For example, custom units of 0.5 m to Meters gives 0.5 / 1 = 0.5.
    /// </summary>
    static double UnitScale(
      UnitSystem from, double fromMetersPerUnit,
      UnitSystem to, double toMetersPerUnit)
    {
      if (from != UnitSystem.CustomUnits && to != UnitSystem.CustomUnits)
        return RhinoMath.UnitScale(from, to);

      double fromMpU = (from == UnitSystem.CustomUnits) ? fromMetersPerUnit : RhinoMath.UnitScale(from, UnitSystem.Meters);
      double toMpU = (to == UnitSystem.CustomUnits) ? toMetersPerUnit : RhinoMath.UnitScale(to, UnitSystem.Meters);

      return fromMpU / toMpU;
    }

    void OnUnitsChanged(object sender, EventArgs e)
    {
      // A key that does not parse, such as the one for the mixed-selection state, is ignored.
      if (false == int.TryParse(m_unitsCombo.SelectedKey, out int new_unit_system_index))
        return;

      ScaleMode scaleMode = DecideScaleMode(new_unit_system_index);
      if (scaleMode == ScaleMode.Cancel)
      {
        // On cancel the drop-down is put back to the blocks' real units.
        DisplayData();
        return;
      }

      // Apply ScaleMode and new unit system index for all block-definition nodes.
      SetBlockUnitsAndCommit(
        new_unit_system_index, (int)scaleMode,
        m_customUnitsName, m_customUnitsMeters);
    }

    /// <summary>
    /// Given an implicit new unit system and the current custom unit
    /// parameters, examines which of the selected block nodes use a
    /// different unit system. If converting any of them changes the
    /// scale, prompts the user to ask whether any block geometry
    /// should be scaled.
    /// </summary>
    /// <returns>
    /// Action to be taken to update the blocks and their instances
    /// in response to the internally pending change to the unit system.
    /// </returns>
    ScaleMode DecideScaleMode(int targetIndex)
    {
      var blocks = GetBlockUnits();

      // The implicit group of blocks' new unit system and custom units
      // from the perspective of our UI.
      UnitSystem unitSystem = (UnitSystem)(byte)targetIndex;
      string targetCustomName = m_customUnitsName;
      double targetMetersPerUnit = m_customUnitsMeters;

      // Find the first block whose units differ from the target.
      // Do not ask about scaling geometry when every scale between the
      // block units and the target units is 1.0 (no-op).
      BlockUnits sBlock = default;
      bool found = false;
      bool scaleNeeded = false;

      foreach (var block in blocks)
      {
        if (block.UnitSystem != unitSystem)
        {
          if (!found)
          {
            sBlock = block;
            found = true;
          }

          double scale = UnitScale(block.UnitSystem, block.MetersPerUnit, unitSystem, targetMetersPerUnit);

          // A scale that is not a valid number, for example from unset custom meters, is not
          // counted as needing a change. A factor within 1e-12 of 1 is a no-op.
          if (RhinoMath.IsValidDouble(scale) && Math.Abs(scale - 1.0) > 1e-12)
            scaleNeeded = true;
        }
      }

      if (!found || !scaleNeeded)
        return ScaleMode.UnitOnly;

      // The dialog only describes the first differing block. The chosen mode is still applied to
      // every selected block.
      var dlg = new ScaleGeometryDialog(
        sBlock.UnitSystem, sBlock.CustomName,
        unitSystem, targetCustomName,
        UnitScale(sBlock.UnitSystem, sBlock.MetersPerUnit, unitSystem, targetMetersPerUnit),
        ScaleGeometryDialog.UnitMode.Block);

      if (dlg.ShowModal(RhinoEtoApp.MainWindow) != Rhino.Commands.Result.Success)
        return ScaleMode.Cancel;

      return dlg.ScaleGeometry ? ScaleMode.ScaleGeometry : ScaleMode.UnitOnly;
    }
  }
}
