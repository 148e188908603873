/*
 * Provides an object manager section that shows a fixed message: the selected object belongs to a
 * linked block definition and cannot be edited. It supports only the element node type. Its Hidden
 * property shows it only when every selected node is of that type and lies under a block
 * definition whose update type is not Static.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ObjectManager;
using System.Linq;
using Rhino.UI.Controls;
using Rhino.DocObjects;

namespace Rhino.UI.ObjectManager
{
  [System.Runtime.InteropServices.Guid("35957CA1-0438-49CA-9D74-EC6C5098CA0F")]
  internal class ObjectManagerBlockMemberLabelSection : ObjectManagerSectionExtended
  {
    bool m_events_enabled = false;

    public ObjectManagerBlockMemberLabelSection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Properties", Localization.LocalizeString("Properties", 3074));

    /// <summary>
    /// Adds 2 to the content height, so content 40 high gives a section height of 42.
    /// </summary>
    public override int SectionHeight => Content.Height + 2;

    void InitializeComponents()
    {
      SupportedNodeTypes.Add(global::UnsafeNativeMethods.RhinoObjectManager_GetNodeId(global::UnsafeNativeMethods.ObjectManager_NodeIds.ON_ELEMENT_NODE), true);
    }

    void InitializeLayout()
    {
      var spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      TableLayout layout = new TableLayout
      {
        Padding = 1,
        Spacing = spacing
      };

      layout.Rows.Add(new TableRow(new Label { Text = Localization.LocalizeString("The selected object is part of a linked block definition and cannot be edited.", 3075), TextAlignment = TextAlignment.Center }));

      // The empty row absorbs extra height, keeping the label at the top.
      layout.Rows.Add(null); // spacing
      Content = layout;
    }

    void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      m_events_enabled = true;
    }

    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;

      m_events_enabled = false;
    }

    /// <summary>
    /// Walks ancestors from the node's parent up to the root, so the node's own definition is never
    /// checked. Returns true at the first ancestor whose block definition has an UpdateType other
    /// than Static. Example: element, then a parent without a definition, then a linked definition
    /// gives true. A null node, or only Static definitions, gives false.
    /// </summary>
    internal static bool IsParentInternalBlockDefinition(Rhino.ObjectManager.ObjectManagerNode node)
    {
      if (node is null)
        return false;

      for (var p = node.Parent; p != null; p = p.Parent)
      {
        var instanceDefinition = p.GetBlockDefinition();
        if (instanceDefinition != null && instanceDefinition.UpdateType != InstanceDefinitionUpdateType.Static)
          return true;
      }

      return false;
    }

    /// <summary>
    /// The section is hidden when there is no node access, no selected nodes, or any node failing
    /// either check. One failing node hides it for the whole selection.
    /// </summary>
    public override bool Hidden
    {
      get
      {
        if (base.Hidden)
          return true;

        var nodes = NodeAccess?.SelectedNodes;
        if (nodes == null)
          return true;

        if (nodes.Count() == 0)
          return true;

        foreach (var node in nodes)
        {
          if (!SupportedNodeTypes.ContainsKey(node.TypeId))
            return true;

          if (!IsParentInternalBlockDefinition(node))
            return true;
        }

        return false;
      }
    }

    public override void DisplayData()
    {
      // With unacceptable nodes the section is only disabled and not refreshed.
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }
      Enabled = true;
      UnregisterEvents();
      RegisterEvents();
    }

    public override void EnableDisableControls()
    {
    }
  }
}
