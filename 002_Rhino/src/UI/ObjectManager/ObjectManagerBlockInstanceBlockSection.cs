/*
 * Shows a read-only combo box for block reference and block definition nodes that lists the
 * document's instance definitions and lets the user reassign the selection's "block-ref-block-id".
 * DisplayData detaches the selection handler, refills the list, decides whether the section is
 * enabled, then reattaches the handler, so filling the list never commits. EnableDisableControls
 * resolves each selected node to an instance definition through an interface, a native object
 * pointer or the stored parameter, and enables the section only if each one resolves to a usable
 * definition.
 */
#pragma warning disable 1591 // Disable missing XML comments warning

using Rhino.ObjectManager;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

using TableRow = Eto.Forms.TableRow;
using Rhino.UI.Controls;


namespace Rhino.UI.ObjectManager
{
  [System.Runtime.InteropServices.Guid("E74776A5-6B4F-4C27-8866-8B590E571718")]
  internal class ObjectManagerBlockInstanceBlockSection : ObjectManagerSectionExtended
  {
    public ObjectManagerBlockInstanceBlockSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption
    {
      get
      {
        return new LocalizeStringPair("Block", Localization.LocalizeString("Block", 2811));
      }
    }

    /// <summary>
    /// Unlike the definition sections, this height is not scaled by the window's pixel size.
    /// </summary>
    public override int SectionHeight
    {
      get
      {
        return Content.Height + 2;
      }
    }

    void InitializeComponents()
    {
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.InstanceNodeTypeBlock), true);
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.DefinitionNodeTypeBlock), true);

      m_combo_block = new ComboBox { ReadOnly = true };
    }

    void InitializeLayout()
    {
      var s = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      var layout = new TableLayout
      {
        Padding = new Padding(1), 
        Spacing = s
      };

      layout.Rows.Add(new TableRow(m_combo_block));

      layout.Rows.Add(null);

      Content = layout;
    }

    void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      this.m_combo_block.SelectedKeyChanged += OnBlockComboBoxChanged;

      m_events_enabled = true;
    }

    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;
      this.m_combo_block.SelectedKeyChanged -= OnBlockComboBoxChanged;
      m_events_enabled = false;
    }

    /// <summary>
    /// Lists definitions that are neither deleted nor references, and skips each definition
    /// returned by GetContainers for any definition the selection points at; ids that no longer
    /// resolve, or that have no containers, add nothing to the skip list.
    /// </summary>
    void PopulateBlocksComboBox()
    {
      m_combo_block.Items.Clear();

      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
      if (doc == null)
        return;

      List<Guid> ignore = new List<Guid>();

      List<Guid> blockIds = GetPameter("block-ref-block-id").ToList().ConvertAll(x => x.ToGuid());

      foreach (Guid blockId in blockIds)
      {
        var blockDef = doc.InstanceDefinitions.FindId(blockId);
        if (blockDef == null)
          continue;
        var containers = blockDef.GetContainers();
        if (containers == null)
          continue;

        foreach (var c in containers)
        {
          if (!ignore.Contains(c.Id))
            ignore.Add(c.Id);
        }
      }


      foreach (var ind in doc.InstanceDefinitions)
      {
        if (ind.IsDeleted || ind.IsReference || ignore.Contains(ind.Id))
          continue;

        m_combo_block.Items.Add(ind.Name, ind.Id.ToString());
      }

      // An empty list disables the box and shows the <varies> text.
      if (m_combo_block.Items.Count() < 1)
      {
        m_combo_block.Enabled = false;
        m_combo_block.Text = Localization.LocalizeString("<varies>", 2812);
      }
      else
      {
        m_combo_block.Enabled = true;

        // Check to see if we have multiple blocks selected;
        bool varies = blockIds.Any(o => o != blockIds[0]);

        if (varies)
          m_combo_block.Text = Localization.LocalizeString("<varies>", 2812);
        else
          m_combo_block.SelectedKey = blockIds[0].ToString();
      }
    }

    public override void DisplayData()
    {
      if (!AcceptableNodes)
      {
        this.Enabled = false;
        return;
      }

      this.Enabled = true;
      UnregisterEvents();

      PopulateBlocksComboBox();
      EnableDisableControls();

      RegisterEvents();
    }

    public override void EnableDisableControls()
    {
      // Starts disabled and returns early on any failure, so the section ends enabled only if
      // every selected node passes the checks below.
      this.Enabled = false;
      var nodes = NodeAccess.SelectedNodes;

      if (nodes.Count() <= 0)
        return;

      var doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
      if (null == doc)
        return;

      foreach (var node in nodes)
      {
        InstanceDefinition inst_def = null;

        // use interface instead of type so the code is live
        // if applied multiple array nodes
        var instance_node = node as IObjectManagerBlockDefinitionNode;
        if (instance_node != null)
        {
          inst_def = instance_node.Definiton;
        }
        else
        {
          // handle the /layer=* node case for enabling the edit of block definitions
          var native_node = node as ObjectManagerNodeNative;
          if (null != native_node)
          {
            IntPtr inode_ptr = UnsafeNativeMethods.RhinoObjectManager_INode_Object(native_node.CppPointer);

            // A node with no native object falls back to its block-ref-block-id parameter,
            // wrapping a value that is not a Variant in one so it can be read as a Guid.
            if (inode_ptr == IntPtr.Zero)
            {
              var attr_ptr = node.GetParameter("block-ref-block-id");
              if (attr_ptr != null)
              {
                Rhino.Render.Variant v = attr_ptr as Rhino.Render.Variant;
                if (v == null) 
                {
                  v = new Rhino.Render.Variant(attr_ptr);
                }
                inst_def = doc.InstanceDefinitions.FindId(v.ToGuid());
              }
            }
            else
            {
              var rhino_object = Rhino.Runtime.Interop.RhinoObjectFromPointer(inode_ptr);
              if (null == rhino_object)
                return;

              var instance_obect = rhino_object as Rhino.DocObjects.InstanceObject;
              if (null != instance_obect)
              {
                inst_def = instance_obect.InstanceDefinition;
              }
            }
          }
        }
        // A node with no definition, or with a deleted, tenuous or reference one, keeps the whole
        // section disabled.
        if (null == inst_def || inst_def.IsDeleted || inst_def.IsTenuous || inst_def.IsReference)
          return;
      }

      this.Enabled = true;
    }

    void OnBlockComboBoxChanged(object sender, EventArgs e)
    {
      string item_key = m_combo_block.SelectedKey;
      // If the commit is refused, the display is reloaded from the stored values and the controls
      // are gated again.
      if (!SetParameterAndCommit("block-ref-block-id", item_key))
      {
        DisplayData();
        EnableDisableControls();
      }
    }

    ComboBox m_combo_block;
    bool m_events_enabled;
  }
}

#pragma warning restore 1591
