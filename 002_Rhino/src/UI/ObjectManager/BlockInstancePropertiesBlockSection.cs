/*
 * Shows a block section in a properties panel for the selected objects. It offers a read-only list
 * of the document's live, non-reference block definitions and four action buttons. UpdateSection
 * is the entry point: it detaches the event handlers, stores the objects and the document's
 * runtime serial number, refills the list, sets which buttons are enabled, then reattaches the
 * handlers, so changes made from code trigger no edits. The handlers look the document up again by
 * serial number and either run Rhino commands, swap the definition each instance references under
 * one undo record, or find the definition's Object Manager node and open its properties dialog.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.ObjectManager;

namespace Rhino.UI.ObjectManager
{
  class BlockInstancePropertiesBlockSection : BlockInstancePropertiesSectionBase
  {
    private ComboBox m_combo_block;
    private ImageButton m_add_geometry;
    private ImageButton m_make_unique;
    private ImageButton m_btResetScale;
    private ImageButton m_definition_properties;

    public BlockInstancePropertiesBlockSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    /// <summary>
    /// The pair holds the English key and its localized display text.
    /// </summary>
    public override LocalizeStringPair Caption => new LocalizeStringPair("Block", Localization.LocalizeString("Block", 2869));

    private void InitializeComponents()
    {
      // ReadOnly limits the choice to the listed definitions, whose keys are definition Id strings
      // that OnBlockComboBoxChanged parses back.
      m_combo_block = new ComboBox { ReadOnly = true };
      m_add_geometry = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerAddObjectsToBlockSvg, new Eto.Drawing.Size(20, 20)), ToolTip = Localization.LocalizeString("Add objects to block", 2870) };
      m_make_unique = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerMakeUniqueSvg, new Eto.Drawing.Size(20, 20)), ToolTip = Localization.LocalizeString("Create unique block definition", 2871) };
      // UpdateSection never changes this button's enabled state or icon, so it stays clickable
      // whatever is selected.
      m_btResetScale = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.BlockBlockResetScaleSvg, new Eto.Drawing.Size(20, 20)), ToolTip = Localization.LocalizeString("Reset Scale", 4305) };
      // UpdateSection toggles only Enabled for this button and leaves its image unchanged, unlike
      // the add and make-unique buttons.
      m_definition_properties = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerSvg, new Eto.Drawing.Size(20, 20)), ToolTip = Localization.LocalizeString("Block Definition Properties", 2886), MaskImageWithBackgroundColorWhenDisabled = true };
    }

    private void InitializeLayout()
    {
      var pad = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);

      TableLayout layout = new TableLayout
      {
        Padding = 1,
        Spacing = pad
      };

      layout.Rows.Add(new TableRow(m_combo_block));
      // The trailing null cell takes up the spare width, so the four buttons stay packed at the
      // left.
      layout.Rows.Add(new TableRow(
        new TableLayout(
          new TableRow(m_add_geometry, m_make_unique, m_btResetScale, m_definition_properties, null))));

      // A null row takes up the spare height, keeping the list and buttons at the top.
      layout.Rows.Add(null);

      Content = layout;
    }

    /// <summary>
    /// This flag makes RegisterEvents and UnregisterEvents safe to repeat; without it, a second
    /// registration would make each event run its handler twice.
    /// </summary>
    private bool m_events_enabled;
    private void RegisterEvents()
    {
      if( m_events_enabled)
      {
        return;
      }
      m_combo_block.SelectedKeyChanged += OnBlockComboBoxChanged;
      m_add_geometry.Click += OnAddGeometryClicked;
      m_make_unique.Click += OnMakeUniqueClicked;
      m_btResetScale.Click += OnResetScaleClicked;
      m_definition_properties.Click += OnDefinitionPropertiesClicked;
      m_events_enabled = true;
    }
    private void UnregisterEvents()
    {
      if( !m_events_enabled)
      {
        return;
      }
      m_combo_block.SelectedKeyChanged -= OnBlockComboBoxChanged;
      m_add_geometry.Click -= OnAddGeometryClicked;
      m_make_unique.Click -= OnMakeUniqueClicked;
      m_btResetScale.Click -= OnResetScaleClicked;
      m_definition_properties.Click -= OnDefinitionPropertiesClicked;
      m_events_enabled = false;
    }

    private List<Guid> m_object_filter_Ids = new List<Guid>();
    /// <summary>
    /// Each item shows the definition name and is keyed by its Id string, sorted by name ignoring
    /// case under the current culture.
    /// </summary>
    private void PopulateBlocksComboBox(RhinoDoc doc, DocObjects.RhinoObject[] objects)
    {
      m_combo_block.Items.Clear();
      if (doc == null)
      {
        m_combo_block.Enabled = false;
        return;
      }
      m_combo_block.Enabled = true;

      var block_defs = doc.InstanceDefinitions.Where(bd => !bd.IsDeleted && !bd.IsReference)
        .OrderBy(bd => bd.Name, StringComparer.CurrentCultureIgnoreCase);
      foreach (var block_def in block_defs)
      {
        m_combo_block.Items.Add(block_def.Name, block_def.Id.ToString());
      }

      // Ids are collected once per instance with duplicates kept; instances of deleted or
      // reference definitions add nothing.
      var block_def_ids = new List<Guid>();
      foreach (var rhObject in objects)
      {
        if (rhObject is DocObjects.InstanceObject instance_object)
        {
          var block_def = instance_object.InstanceDefinition;
          if (block_def != null && !block_def.IsDeleted && !block_def.IsReference)
            block_def_ids.Add(block_def.Id);
        }
      }

      // For example, three instances of definition A give [A, A, A], one distinct Id, so A is
      // selected. A mix of A and B, or no qualifying instances at all, falls through to
      // "<varies>".
      if (1 == block_def_ids.Distinct().Count())
      {
        // Handlers are detached during UpdateSection, so setting the key here does not replace any
        // geometry.
        m_combo_block.SelectedKey = block_def_ids[0].ToString();
        return;
      }

      m_combo_block.Text = Localization.LocalizeString("<varies>", 2872);
    }

    public override void UpdateSection(RhinoDoc doc, DocObjects.RhinoObject[] objects)
    {
      // Detaching first keeps the list refill and SelectedKey assignment from firing
      // OnBlockComboBoxChanged. RegisterEvents at the end restores the handlers.
      UnregisterEvents();
      this.Objects = objects;
      this.Document = doc.RuntimeSerialNumber;

      PopulateBlocksComboBox(doc, objects);

      // "Add Objects to Block" button
      m_add_geometry.Enabled = IsAddObjectsToBlockEnabled;
      // The enabled or gray icon is fetched at the current image size, so toggling keeps the 20x20
      // size set in InitializeComponents.
      m_add_geometry.Image = m_add_geometry.Enabled
        ? Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerAddObjectsToBlockSvg, m_add_geometry.Image.Size)
        : Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerAddObjectsToBlockGraySvg, m_add_geometry.Image.Size);

      m_make_unique.Enabled = BlockInstanceSelectionHasDefinition;
      m_make_unique.Image = m_make_unique.Enabled
        ? Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerMakeUniqueSvg, m_make_unique.Image.Size)
        : Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_BlockManagerMakeUniqueGraySvg, m_make_unique.Image.Size);

      m_definition_properties.Enabled = null != EditableBlockDefinition;
      RegisterEvents();
      base.UpdateSection(doc, objects);
    }

    /// <summary>
    /// True only when exactly one object is selected and it is a block instance with a definition
    /// that is neither Linked nor LinkedAndEmbedded.
    /// </summary>
    private bool IsAddObjectsToBlockEnabled
    {
      get
      {
        if (Objects.Count() != 1)
        {
          return false;
        }
        var obj = Objects[0];
        if (obj == null)
        {
          return false;
        }
        if (obj is DocObjects.InstanceObject instanceObject)
        {
          var definition = instanceObject.InstanceDefinition;
          if (definition == null)
          {
            return false;
          }
          if (definition.UpdateType == DocObjects.InstanceDefinitionUpdateType.Linked ||
            definition.UpdateType == DocObjects.InstanceDefinitionUpdateType.LinkedAndEmbedded)
          {
            return false;
          }
          return true;
        }
        return false;
      }
    }

    private void OnAddGeometryClicked( object sender, EventArgs e)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (doc == null)
      {
        return;
      }
      if (Objects.Count() != 1)
      {
        return;
      }
      var next_obj = Objects[0];
      if (next_obj == null)
      {
        return;
      }
      // The single instance becomes the only selected object, so the command acts on it. Handlers
      // are off while the script runs.
      UnregisterEvents();
      doc.Objects.UnselectAll();
      doc.Objects.Select(new DocObjects.ObjRef(next_obj));
      RhinoApp.RunScript(doc.RuntimeSerialNumber, "_AddObjectsToBlock", false);
      RegisterEvents();
    }

    private void OnMakeUniqueClicked(object sender, EventArgs e)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (doc == null)
      {
        return;
      }
      UnregisterEvents();
      // The command works on whatever is selected in the document; the selection is not changed
      // first.
      RhinoApp.RunScript(doc.RuntimeSerialNumber, "_CreateUniqueBlock", false);
      RegisterEvents();
    }

    private void OnResetScaleClicked(object sender, EventArgs e)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (doc == null)
      {
        return;
      }
      UnregisterEvents();
      RhinoApp.RunScript(doc.RuntimeSerialNumber, "_BlockResetScale", false);
      RegisterEvents();
    }

    private void OnDefinitionPropertiesClicked(object sender, EventArgs e)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (null == doc)
        return;

      var bdef = this.EditableBlockDefinition;
      if (null == bdef)
        return;

      var node = BlockDefinitionNode(doc.RuntimeSerialNumber, bdef.Id);
      if (null == node)
        return;

      // The section is rebuilt only when the dialog reports a change.
      if (ModalBlockDefinitionPropertiesDlg.Edit(doc.RuntimeSerialNumber, new[] { node }))
        UpdateSection(doc, Objects);
    }

    /// <summary>
    /// Gets the block instance definition that is referenced by the selected block instances.
    /// If the selected block instances reference different block instance definitions or if the
    /// selected objects consist of either one or more block instances and non-block instances, 
    /// then null is returned.
    /// </summary>
    private DocObjects.InstanceDefinition EditableBlockDefinition
    {
      // Non-instance objects are skipped. An instance with no definition, or instances of two
      // different definitions, return null at once. The single definition found is then rejected
      // if it is deleted, tenuous or a reference. For example, two instances of A plus a curve
      // yield A.
      get
      {
        DocObjects.InstanceDefinition bdef = null;
        foreach (var obj in Objects)
        {
          if (obj is DocObjects.InstanceObject instanceReference)
          {
            var idef = instanceReference.InstanceDefinition;
            if (null == idef)
              return null;

            if (null != bdef && bdef.Id != idef.Id)
              return null;
            bdef = idef;
          }
        }
        return (null != bdef && !bdef.IsDeleted && !bdef.IsTenuous && !bdef.IsReference) ? bdef : null;
      }
    }

    /// <summary>
    /// Returns the node that corresponds to the native block definition.
    /// </summary>
    /// <param name="documentId"> The document id that is used to find the document node.</param>
    /// <param name="blockDefinitionId"> The identification number for the native block instance </param>
    /// <returns> The node equivalent of the native instance definition.</returns>
    private static ObjectManagerNode BlockDefinitionNode(uint documentId, Guid blockDefinitionId)
    {
      // The document's node is found first. Only its direct children of the block-definitions type
      // are searched, and each of their children is matched against the definition Id.
      var docNode = DocumentNode(documentId, Rhino.ObjectManager.ObjectManager.HeadNodes);
      if (null == docNode)
        return null;

      var typeNodeId = UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockDefinitionsNode);
      foreach (var child in docNode.Children)
      {
        if (child.TypeId != typeNodeId)
          continue;

        foreach (var node in child.Children)
        {
          var block = ObjectManagerInterfaceNodeHelper.GetBlockDefinition(node);
          if (null == block)
            continue;
          if (block.Id == blockDefinitionId)
            return node;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the node that is the root of all other nodes in the Object Manager
    /// of the Rhino model.
    /// </summary>
    /// <param name="nodes"> The sibling nodes to check for containing the document node.</param>
    /// <returns> The node that is the root of all other nodes.</returns>
    private static ObjectManagerNode DocumentNode(uint documentId, ObjectManagerNode[] nodes)
    {
      // This is a depth-first search. Document-type nodes are compared by runtime serial number
      // but not descended into, while every other node's children are searched recursively; the
      // first match is returned.
      var docTypeId = UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.DocumentNode);
      foreach (var child in nodes)
      {
        if (child.TypeId == docTypeId)
        {
          var doc = ObjectManagerInterfaceNodeHelper.GetDoc(child);
          if (null != doc && doc.RuntimeSerialNumber == documentId)
            return child;
        }
        else
        {
          var node = DocumentNode(documentId, child.Children);
          if (node != null)
            return node;
        }
      }
      return null;
    }

    private void OnBlockComboBoxChanged(object sender, EventArgs e)
    {
      string sGuid = m_combo_block.SelectedKey;
      if(string.IsNullOrEmpty(sGuid))
      {
        return;
      }

      // Keys come from Guid.ToString in PopulateBlocksComboBox, so they parse back to the
      // definition Id.
      var guid = Guid.Parse(sGuid);
      if (Guid.Empty == guid)
      {
        return;
      }

      var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (doc == null)
        return;

      var new_ids = new List<Guid>();
      // All replacements share this undo record, so one undo restores every instance.
      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Block instance definition changed", 2873)))
      {
        foreach (var obj in this.Objects)
        {
          if (obj is DocObjects.InstanceObject iref)
          {
            var block_def = iref.InstanceDefinition;
            if (block_def == null || block_def.IsDeleted)
              continue;
            if (!block_def.InUse(0))
              continue;

            // Instances that already use the chosen definition are left alone. Replace keeps the
            // object's Id, so the old Id is the one recorded for reselection.
            if (guid != block_def.Id)
            {
              var new_block_def = doc.InstanceDefinitions.FindId(guid);
              if (null != new_block_def && !new_block_def.IsDeleted)
              {
                // The new reference reuses the instance's transform, so position, rotation and
                // scale carry over to the new definition.
                var new_iref = new Geometry.InstanceReferenceGeometry(guid, iref.InstanceXform);
                if (doc.Objects.Replace(iref.Id, new_iref, true))
                  new_ids.Add(iref.Id);
              }
            }
          }
        }
      }
      if (new_ids.Count > 0)
      {
        // Only the replaced instances end up selected. If nothing was replaced, the selection
        // stays as it was, and the views are still redrawn.
        doc.Objects.UnselectAll();
        doc.Objects.Select(new_ids);
      }
      doc.Views.Redraw();
    }

    /// <summary>
    /// True when the document still resolves and at least one selected object is an instance with a
    /// definition, even if other selected objects are not instances.
    /// </summary>
    private bool BlockInstanceSelectionHasDefinition
    {
      get
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(Document);
        if (null == doc) 
          return false;

        return Objects.Any(obj => obj is DocObjects.InstanceObject iref && iref.InstanceDefinition != null);
      }
    }


  }
}
