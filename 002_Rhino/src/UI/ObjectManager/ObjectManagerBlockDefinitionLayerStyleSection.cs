/*
 * Lets the user choose between an "Active" and a "Reference" layer style for block definition
 * child nodes in the object manager, stored as 1 or 2 in the "block-def-layer" parameter.
 * DisplayData reads that parameter and "block-def-type" from the selected nodes. It sets the radio
 * buttons while their handlers are detached, so those changes are not written back. It also hides
 * the section unless every node reports type 2. A radio click commits the matching value, and
 * m_events_enabled keeps handler attach and detach balanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Input;
using Rhino.ObjectManager;
using Rhino.Render;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectManager
{
  [System.Runtime.InteropServices.Guid("C5D0523F-0A73-48A7-932E-DD22434F8BC1")]
  class ObjectManagerBlockDefinitionLayerStyleSection : ObjectManagerBlockDefinitionSection 
  {
    /// <summary>
    /// Controls must exist before the layout places them and before handlers are attached to them.
    /// </summary>
    public ObjectManagerBlockDefinitionLayerStyleSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption
    {
      get 
      {
        return new LocalizeStringPair("Layer Style", Localization.LocalizeString("Layer Style", 2842));
      }
    }
    
    /// <summary>
    /// On Windows the content height plus 2 is scaled by the window's logical pixel size, e.g.
    /// content 100 at scale 1.5 gives (100 + 2) * 1.5 = 153; without a parent window the scale is
    /// 1.
    /// </summary>
    public override int SectionHeight
    {
      get 
      {
        if( Rhino.Runtime.HostUtils.RunningOnWindows)
        {
          float scale_factor = ParentWindow == null ? 1.0f : ParentWindow.LogicalPixelSize;
          return (int)((Content.Height + 2) * scale_factor);
        }
        return Content.Height + 2;
      }
    }

    void InitializeComponents()
    {
      // Registers block definition child nodes as a node type this section handles.
      SupportedNodeTypes.Add( UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockDefinitionChild), true);

      m_layer_active_radio = new RadioButton() {Text = Localization.LocalizeString("Active", 2843)};
      m_layer_ref_radio = new RadioButton() {Text = Localization.LocalizeString("Reference", 2844)};
    }

    void InitializeLayout()
    {
      Size spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      // The final row holds no control and scales in height, so spare vertical space collects
      // below the two radio buttons.
      TableLayout layout = new TableLayout
                           {
                             Padding = new Padding(1,1,1,1),
                             Spacing = spacing,
                             Rows = {
                                      new TableRow { ScaleHeight = false, Cells = { m_layer_active_radio } },
                                      new TableRow { ScaleHeight = false, Cells = { m_layer_ref_radio } },
                                      new TableRow { ScaleHeight = true, Cells = { null } }
                                    }
                            };

      Content = layout;
    }

    /// <summary>
    /// The section is hidden when the base class hides it or when the last DisplayData found the
    /// selection is not uniformly type 2.
    /// </summary>
    public override bool Hidden
    {
      get
      {
        if (base.Hidden)
          return true;

        return !m_layer_section_visible;
      }
    }

    /// <summary>
    /// The flag prevents a second subscription, which would make each click commit twice.
    /// </summary>
    void RegisterEvents()
    {
      if (m_events_enabled)
        return;
      
      m_layer_active_radio.CheckedChanged += OnLayerButtonClicked;
      m_layer_ref_radio.CheckedChanged += OnLayerButtonClicked;

      m_events_enabled = true;
    }
    
    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;
      
      m_layer_active_radio.CheckedChanged -= OnLayerButtonClicked;
      m_layer_ref_radio.CheckedChanged -= OnLayerButtonClicked;

      m_events_enabled = false;
    }
    
    public override  void DisplayData()
    {
      if (AcceptableNodes == false)
      {
        Enabled = false;
        return;
      }

      // Handlers are detached so that setting Checked below does not run OnLayerButtonClicked and
      // commit values read from the nodes.
      UnregisterEvents();

      Enabled = true;

      // radiobutton type
      m_layer_active_radio.Enabled = true;
      m_layer_ref_radio.Enabled = true;
      

      List<uint> layers = GetPameter("block-def-layer").ToList().ConvertAll(x => x.ToUInt32());
      // A value is shown only when every node agrees; e.g. nodes holding 1 and 2 give a distinct
      // count of 2 and both radios are cleared, and an empty selection gives 0 with the same
      // result.
      if (1 == layers.Distinct().Count())
      {
        uint layer = layers[0];
        // 0 leaves both unchecked, 1 checks Active, 2 checks Reference, and any other value
        // disables both radios.
        if (layer == 0)
        {
          m_layer_active_radio.Checked = false;
          m_layer_ref_radio.Checked = false;
          
        }
        else if (layer == 1)
        {
          m_layer_active_radio.Checked = true;
          m_layer_ref_radio.Checked = false;
        }
        else if (layer == 2)
        {
          m_layer_active_radio.Checked = false;
          m_layer_ref_radio.Checked = true;
        }
        else
        {
          m_layer_active_radio.Enabled = false;
          m_layer_ref_radio.Enabled= false;
        }
      }
      else
      {
        m_layer_active_radio.Checked = false;
        m_layer_ref_radio.Checked = false;
      }


    // check if def type is linked type. if type is linked, show this section;  otherwise hide

      m_layer_section_visible = true;

      List<uint> types = GetPameter("block-def-type").ToList().ConvertAll(x => x.ToUInt32());
      // Only a uniform type of 2 keeps the section visible; other values, mixed values or no nodes
      // hide it.
      if (1 == types.Distinct().Count())
      {
        uint bitmap_type = types[0];
        if (bitmap_type == 0)
        {
          m_layer_section_visible = false;
        }
        else if (bitmap_type == 1)
        {
          m_layer_section_visible = false;
        }
        else if (bitmap_type == 2)
        {
          m_layer_section_visible = true;
        }
        else if (bitmap_type == 3)
        {
          m_layer_section_visible = false;
        }
        else
        {
          m_layer_section_visible = false;
        }
      }
      else
      {
        m_layer_section_visible = false;
      }

  
      // Visibility is applied before handlers are reattached.
      EnableDisableControls();
      RegisterEvents();
    }
    
    public override void EnableDisableControls()
    {
      bool visibility = m_layer_section_visible;

      m_layer_active_radio. Visible = visibility;
      m_layer_ref_radio. Visible = visibility;
      base.EnableDisableControls();
    }

    /// <summary>
    /// Handlers are detached while the other radio is unchecked, so that change does not re-enter
    /// this method and commit a second value.
    /// </summary>
    void OnLayerButtonClicked(object sender, EventArgs e)
    {
      if (sender == null)
        return;

      UnregisterEvents();
      if (m_layer_active_radio == sender)
      {
        m_layer_ref_radio.Checked = false;
        SetParameterAndCommit("block-def-layer", 1);
      }
      else if (m_layer_ref_radio == sender)
      {
        m_layer_active_radio.Checked = false;
        SetParameterAndCommit("block-def-layer", 2);
      }
      RegisterEvents();
    }

    RadioButton m_layer_active_radio;
    RadioButton m_layer_ref_radio;

    bool m_events_enabled = false;
    /// <summary>
    /// Written by DisplayData and read by Hidden and EnableDisableControls.
    /// </summary>
    bool m_layer_section_visible = true;

  }
}
