/*
 * Builds three property sections for the object manager's block nodes: two for the block
 * definitions node (visibility filters and link update behaviour) and one for the block instance
 * root node (visibility). Each section builds its Eto controls, lays them out in a single-column
 * table, and subscribes to their change events in the constructor. DisplayData reads named
 * parameters from the selected nodes into the controls while events are detached. The change
 * handlers write the edited value back with SetParameterAndCommit. The m_events_enabled flag keeps
 * the subscribe and unsubscribe calls balanced, so a handler is never attached twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Visibility filters for the block definitions node: four check boxes that each map to one
  /// boolean parameter, plus a label reporting how many hidden and reference definitions the model
  /// has.
  /// </summary>
  [System.Runtime.InteropServices.Guid("26423429-DCFB-424E-AD7F-38FFE9BB5707")]
  class ObjectManagerBlockRootNodeVisibilitySection : ObjectManagerSectionExtended
  {
    /// <summary>
    /// Controls must exist before the layout places them and before events are attached, so these
    /// three calls run in this order.
    /// </summary>
    public ObjectManagerBlockRootNodeVisibilitySection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Visibility", Localization.LocalizeString("Visibility", 2845));

    /// <summary>
    /// On Windows the logical height is scaled to pixels, for example Content.Height 100 with
    /// LogicalPixelSize 1.5 gives (100 + 2) * 1.5 = 153; without a parent window the factor is 1,
    /// and on other platforms the result is simply 102.
    /// </summary>
    public override int SectionHeight
    {
      get
      {
        // do auto-adjust the height based on number of controls...
        return (Rhino.Runtime.HostUtils.RunningOnWindows) ? (int)((Content.Height + 2) * ((ParentWindow != null) ? ParentWindow.LogicalPixelSize : 1.0f)) : Content.Height + 2;
      }
    }

    private void InitializeComponents()
    {
      // Limits this section to the blocks node of the object manager tree.
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlocksNode), true);

      this.m_check_show_hidden_block_defs = new CheckBox { Text = Localization.LocalizeString("Show hidden block definitions", 2846) };
      this.m_check_show_ref_block_defs = new CheckBox { Text = Localization.LocalizeString("Show reference block definitions", 2847) };
      this.m_check_only_show_blocks_with_refs = new CheckBox { Text = Localization.LocalizeString("Show unused block definitions", 2848) };
      this.m_check_show_all_objects_in_block = new CheckBox { Text = Localization.LocalizeString("Show all objects in block definitions", 2849) };

      // Placeholder text only; EnableDisableControls replaces it with the counts read from the
      // model.
      this.m_label_hidden_blocks = new LabelSeparator { Text = Localization.LocalizeString("Model has no hidden or reference block definitions", 2850) };
    }

    private void InitializeLayout()
    {
      var padding = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      var layout = new TableLayout
      {
        Padding = 1,
        Spacing = padding
      };

      layout.Rows.Add(new TableRow(m_label_hidden_blocks));
      layout.Rows.Add(new TableRow(this.m_check_show_hidden_block_defs));
      layout.Rows.Add(new TableRow(this.m_check_show_ref_block_defs));
      layout.Rows.Add(new TableRow(this.m_check_only_show_blocks_with_refs));
      layout.Rows.Add(new TableRow(this.m_check_show_all_objects_in_block));

      // A null row takes up the leftover height, so the controls stay packed at the top of the
      // section.
      layout.Rows.Add(null);

      Content = layout;
    }

    /// <summary>
    /// The flag makes repeated calls harmless, so a handler cannot be attached twice and fire twice
    /// per click.
    /// </summary>
    private void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      this.m_check_show_hidden_block_defs.CheckedChanged += OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_show_ref_block_defs.CheckedChanged += OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_only_show_blocks_with_refs.CheckedChanged += OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_show_all_objects_in_block.CheckedChanged += OnBlockVisibilityBehaviourButtonClicked;

      m_events_enabled = true;
    }

    /// <summary>
    /// Mirrors RegisterEvents, so the two can be paired around any code that sets Checked
    /// programmatically.
    /// </summary>
    private void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;

      this.m_check_show_hidden_block_defs.CheckedChanged -= OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_show_ref_block_defs.CheckedChanged -= OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_only_show_blocks_with_refs.CheckedChanged -= OnBlockVisibilityBehaviourButtonClicked;
      this.m_check_show_all_objects_in_block.CheckedChanged -= OnBlockVisibilityBehaviourButtonClicked;

      m_events_enabled = false;
    }

    /// <summary>
    /// When the selected nodes do not fit this section it is only disabled, and its controls keep
    /// their last values.
    /// </summary>
    public override void DisplayData()
    {
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }

      // Detaching first stops the Checked assignments below from being treated as user edits and
      // committed back.
      UnregisterEvents();
      Enabled = true;

      // show hidden block definitions
      this.m_check_show_hidden_block_defs.Checked = false;
      // Reads the parameter once per selected node, giving one value for each node.
      List<bool> values = GetPameter("blocks-show-hidden-block-defs").ToList().ConvertAll(x => x.ToBoolean(null));
      // A single distinct value means every node agrees, so [true, true] checks the box; [true,
      // false] or an empty list leaves it unchecked as reset above.
      if (values.Distinct().Count() == 1)
      {
        bool value = values[0];
        this.m_check_show_hidden_block_defs.Checked = value;
      }

      // show reference block definitions
      this.m_check_show_ref_block_defs.Checked = false;
      values = GetPameter("blocks-show-ref-block-defs").ToList().ConvertAll(x => x.ToBoolean(null));
      if (values.Distinct().Count() == 1)
      {
        bool value = values[0];
        this.m_check_show_ref_block_defs.Checked = value;
      }

      // only show blocks with references
      values = GetPameter("blocks-only-show-blocks-with-refs").ToList().ConvertAll(x => x.ToBoolean(null));
      // This box and the next are not reset before reading, so when the nodes disagree or return
      // nothing they keep whatever state they had.
      if (values.Distinct().Count() == 1)
      {
        bool value = values[0];
        this.m_check_only_show_blocks_with_refs.Checked = value;
      }

      // show all objects in blocks
      values = GetPameter("blocks-show-all-objects").ToList().ConvertAll(x => x.ToBoolean(null));
      if (values.Distinct().Count() == 1)
      {
        bool value = values[0];
        this.m_check_show_all_objects_in_block.Checked = value;
      }

      // Runs while events are still detached, because it changes the text and Enabled state of the
      // check boxes.
      EnableDisableControls();

      // Reattaches only after every control holds its new value.
      RegisterEvents();
    }

    /// <summary>
    /// Derives the label and check box texts from the hidden and reference counts; both counts stay
    /// 0 unless all selected nodes report the same pair.
    /// </summary>
    public override void EnableDisableControls()
    {
      // hidden/ reference block count
      int hiddenCount = 0, referenceCount = 0;
      // Both counts come packed in one Vector2d per node: X carries the hidden count and Y the
      // reference count.
      List<Vector2d> v2s = GetPameter("blocks-hidden-block-count").ToList().ConvertAll(x => x.ToVector2d());
      if (v2s.Distinct().Count() == 1)
      {
        Vector2d value = v2s[0];
        // Convert.ToInt32 on a double rounds to the nearest integer instead of truncating.
        hiddenCount = Convert.ToInt32(value.X);
        referenceCount = Convert.ToInt32(value.Y);
      }

      // resource label
      string r_label = "";
      // Four cases cover both counts being zero or positive; for example hidden 3 and reference 0
      // selects the second branch, giving "Model has 3 hidden and no reference block definitions".
      if (hiddenCount < 1 && referenceCount < 1)
      {
        r_label = Localization.LocalizeString("Model has no hidden or reference block definitions", 2851);
      }
      else if (referenceCount < 1)
      {
        r_label = string.Format(Localization.LocalizeString("Model has {0} hidden and no reference block definitions", 2852), hiddenCount);
      }
      else if (hiddenCount < 1)
      {
        r_label = string.Format(Localization.LocalizeString("Model has no hidden and {0} reference block definitions", 2853), referenceCount);
      }
      else
      {
        r_label = string.Format(Localization.LocalizeString("Model has {0} hidden and {1} reference block definitions", 2854), hiddenCount, referenceCount);
      }
      m_label_hidden_blocks.Text = r_label;

      // hidden controls
      if (hiddenCount < 1)
      {
        // Zero, one and many take separate wordings, for example hiddenCount 4 gives "Show 4
        // hidden block definitions".
        r_label = Localization.LocalizeString("Show hidden block definitions", 2855);
      }
      else if (hiddenCount == 1)
      {
        r_label = Localization.LocalizeString("Show the hidden block definition", 2856);
      }
      else
      {
        r_label = string.Format(Localization.LocalizeString("Show {0} hidden block definitions", 2857), hiddenCount);
      }
      this.m_check_show_hidden_block_defs.Text = r_label;
      // With no hidden definitions the box is greyed out, but its checked state is left as it was.
      this.m_check_show_hidden_block_defs.Enabled = hiddenCount >= 1;

      // reference controls
      if (referenceCount < 1)
      {
        r_label = Localization.LocalizeString("Show reference block definitions", 2858);
      }
      else if (referenceCount == 1)
      {
        r_label = Localization.LocalizeString("Show the reference block definition", 2859);
      }
      else
      {
        r_label = string.Format(Localization.LocalizeString("Show {0} reference block definitions", 2860), referenceCount);
      }
      this.m_check_show_ref_block_defs.Text = r_label;
      // Same rule as above, applied to the reference count.
      this.m_check_show_ref_block_defs.Enabled = referenceCount >= 1;
    }

    /// <summary>
    /// Shared by all four check boxes; the sender picks which parameter is written, and an unknown
    /// sender writes nothing.
    /// </summary>
    private void OnBlockVisibilityBehaviourButtonClicked(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      // Events stay detached while the commit runs, so any CheckedChanged raised during it does
      // not come back into this handler.
      UnregisterEvents();

      if (this.m_check_show_hidden_block_defs == sender)
      {
        // The cast to bool assumes Checked holds a value; these boxes are two-state, so null is
        // not expected here.
        SetParameterAndCommit("blocks-show-hidden-block-defs", (bool)this.m_check_show_hidden_block_defs.Checked);
      }
      else if (this.m_check_show_ref_block_defs == sender)
      {
        SetParameterAndCommit("blocks-show-ref-block-defs", (bool)this.m_check_show_ref_block_defs.Checked);
      }
      else if (this.m_check_only_show_blocks_with_refs == sender)
      {
        SetParameterAndCommit("blocks-only-show-blocks-with-refs", (bool)this.m_check_only_show_blocks_with_refs.Checked);
      }
      else if (this.m_check_show_all_objects_in_block == sender)
      {
        SetParameterAndCommit("blocks-show-all-objects", (bool)this.m_check_show_all_objects_in_block.Checked);
      }

      RegisterEvents();
    }

    #region private members
    // controls

    // BlockVisibilityBehaviour
    private CheckBox m_check_show_hidden_block_defs;
    private CheckBox m_check_show_ref_block_defs;
    private CheckBox m_check_only_show_blocks_with_refs;
    private CheckBox m_check_show_all_objects_in_block;
    private LabelSeparator m_label_hidden_blocks;

    private bool m_events_enabled;

    #endregion
  }

  /// <summary>
  /// Link update behaviour for the blocks node: three radio buttons that share one integer
  /// parameter.
  /// </summary>
  [System.Runtime.InteropServices.Guid("0BA8D3FE-2431-4B28-9E5D-10956A5C3756")]
  class ObjectManagerBlockRootNodeUpdatingSection : ObjectManagerSectionExtended
  {
    public ObjectManagerBlockRootNodeUpdatingSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Updating", Localization.LocalizeString("Updating", 2861));

    public override int SectionHeight
    {
      get
      {
        // do auto-adjust the height based on number of controls...
        return (Rhino.Runtime.HostUtils.RunningOnWindows) ? (int)((Content.Height + 2) * ((ParentWindow != null) ? ParentWindow.LogicalPixelSize : 1.0f)) : Content.Height + 2;
      }
    }

    private void InitializeComponents()
    {
      // Also limited to the blocks node, so it appears alongside the visibility section above.
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlocksNode), true);

      this.m_radio_always_update = new RadioButton { Text = Localization.LocalizeString("Always update", 2862) };
      this.m_radio_prompt = new RadioButton { Text = Localization.LocalizeString("Prompt when update required", 2863) };
      this.m_radio_never_update = new RadioButton { Text = Localization.LocalizeString("Never update", 2864) };
    }

    private void InitializeLayout()
    {
      var padding = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      var layout = new TableLayout
      {
        Padding = 1,
        Spacing = padding
      };

      // The heading has no field because it never changes after layout.
      layout.Rows.Add(new TableRow(new LabelSeparator { Text = Localization.LocalizeString("Embedded and linked blocks should", 2865) }));
      layout.Rows.Add(new TableRow(this.m_radio_always_update));
      layout.Rows.Add(new TableRow(this.m_radio_prompt));
      layout.Rows.Add(new TableRow(this.m_radio_never_update));

      layout.Rows.Add(null);

      Content = layout;
    }

    private void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      this.m_radio_always_update.CheckedChanged += OnBlockUpdateBehaviourButtonClicked;
      this.m_radio_prompt.CheckedChanged += OnBlockUpdateBehaviourButtonClicked;
      this.m_radio_never_update.CheckedChanged += OnBlockUpdateBehaviourButtonClicked;

      m_events_enabled = true;
    }

    private void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;

      this.m_radio_always_update.CheckedChanged -= OnBlockUpdateBehaviourButtonClicked;
      this.m_radio_prompt.CheckedChanged -= OnBlockUpdateBehaviourButtonClicked;
      this.m_radio_never_update.CheckedChanged -= OnBlockUpdateBehaviourButtonClicked;

      m_events_enabled = false;
    }

    /// <summary>
    /// Same detach, fill, enable-or-disable and reattach sequence as the visibility section.
    /// </summary>
    public override void DisplayData()
    {
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }

      UnregisterEvents();
      Enabled = true;

      // update behaviour
      this.m_radio_always_update.Checked = true;
      // The preset states are overwritten by every branch below, so they are never what the user
      // sees.
      this.m_radio_prompt.Checked = true;
      this.m_radio_never_update.Checked = true;
      // The integer codes are 1 for prompt, 2 for always update and 3 for never update.
      List<int> values = GetPameter("blocks-io-link-update").ToList().ConvertAll(x => x.ToInt32(null));
      if (values.Distinct().Count() == 1)
      {
        int value = values[0];
        // For example, value 2 checks only the always update button.
        if (value == 1)
        {
          this.m_radio_always_update.Checked = false;
          this.m_radio_prompt.Checked = true;
          this.m_radio_never_update.Checked = false;
        }
        else if (value == 2)
        {
          this.m_radio_always_update.Checked = true;
          this.m_radio_prompt.Checked = false;
          this.m_radio_never_update.Checked = false;
        }
        else if (value == 3)
        {
          this.m_radio_always_update.Checked = false;
          this.m_radio_prompt.Checked = false;
          this.m_radio_never_update.Checked = true;
        }
        else
        {
          // A code outside 1 to 3 leaves all three buttons unchecked rather than picking a
          // default.
          this.m_radio_always_update.Checked = false;
          this.m_radio_prompt.Checked = false;
          this.m_radio_never_update.Checked = false;
        }
      }
      else
      {
        // Disagreeing or missing values also clear all three buttons, so no single behaviour is
        // shown.
        this.m_radio_always_update.Checked = false;
        this.m_radio_prompt.Checked = false;
        this.m_radio_never_update.Checked = false;
      }

      EnableDisableControls();

      RegisterEvents();
    }

    public override void EnableDisableControls()
    {
    }

    /// <summary>
    /// Maps the sender back to the code read in DisplayData, so the two must change together if the
    /// codes change.
    /// </summary>
    private void OnBlockUpdateBehaviourButtonClicked(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      UnregisterEvents();

      if (this.m_radio_prompt == sender)
      {
        SetParameterAndCommit("blocks-io-link-update", 1);
      }
      else if (this.m_radio_always_update == sender)
      {
        SetParameterAndCommit("blocks-io-link-update", 2);
      }
      else if (this.m_radio_never_update == sender)
      {
        SetParameterAndCommit("blocks-io-link-update", 3);
      }

      RegisterEvents();
    }

    #region private members
    // controls

    // BlockUpdateBehaviour
    private RadioButton m_radio_always_update;
    private RadioButton m_radio_prompt;
    private RadioButton m_radio_never_update;

    private bool m_events_enabled;

    #endregion
  }

  /// <summary>
  /// Visibility section for the block instance root node, holding one check box for showing all
  /// objects in block instances.
  /// </summary>
  [System.Runtime.InteropServices.Guid("0D09CEA0-2BD7-4ADF-B424-0F51BE5D28E5")]
  class ObjectManagerBlockInstanceRootNodeVisibilitySection : ObjectManagerSectionExtended
  {
    public ObjectManagerBlockInstanceRootNodeVisibilitySection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Visibility", Localization.LocalizeString("Visibility", 2866));

    public override int SectionHeight
    {
      get
      {
        // do auto-adjust the height based on number of controls...
        return (Rhino.Runtime.HostUtils.RunningOnWindows) ? (int)((Content.Height + 2) * ((ParentWindow != null) ? ParentWindow.LogicalPixelSize : 1.0f)) : Content.Height + 2;
      }
    }

    private void InitializeComponents()
    {
      // Registered for a different node type than the two sections above, so it only applies when
      // the block instance root is selected.
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockInstanceRootNode), true);

      this.m_check_show_all_objects_in_block = new CheckBox { Text = Localization.LocalizeString("Show all objects in block instances", 2867) };
    }

    private void InitializeLayout()
    {
      var padding = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      var layout = new TableLayout
      {
        Padding = 1,
        Spacing = padding
      };

      layout.Rows.Add(new TableRow(this.m_check_show_all_objects_in_block));

      layout.Rows.Add(null);

      Content = layout;
    }

    private void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      this.m_check_show_all_objects_in_block.CheckedChanged += OnBlockVisibilityBehaviourButtonClicked;

      m_events_enabled = true;
    }

    private void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;

      this.m_check_show_all_objects_in_block.CheckedChanged -= OnBlockVisibilityBehaviourButtonClicked;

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

      // show all objects in blocks
      List<bool> values = GetPameter("show-all-objects-in-blocks").ToList().ConvertAll(x => x.ToBoolean(null));
      // The box is not reset first, so when the nodes disagree or return nothing it keeps its
      // previous state.
      if (values.Distinct().Count() == 1)
      {
        bool value = values[0];
        this.m_check_show_all_objects_in_block.Checked = value;
      }

      EnableDisableControls();

      RegisterEvents();
    }

    public override void EnableDisableControls()
    {
    }

    /// <summary>
    /// Writes the "show-all-objects-in-blocks" parameter, which is a different key from the
    /// "blocks-show-all-objects" parameter used by the block definitions section.
    /// </summary>
    private void OnBlockVisibilityBehaviourButtonClicked(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      UnregisterEvents();

      if (this.m_check_show_all_objects_in_block == sender)
      {
        SetParameterAndCommit("show-all-objects-in-blocks", (bool)this.m_check_show_all_objects_in_block.Checked);
      }

      RegisterEvents();
    }

    #region private members
    // controls

    // BlockVisibilityBehaviour
    private CheckBox m_check_show_all_objects_in_block;

    private bool m_events_enabled;

    #endregion
  }
}
