/*
 * Shows an object-properties panel in the Object Manager for block member nodes. The constructor
 * registers the block member node type and lays out an empty table. DisplayData resolves the
 * selected nodes to document objects through their geometry node ids, then creates the panel on
 * first use and rebuilds the layout, or on later calls passes it the new selection. With no
 * acceptable nodes or no resolved objects the section is disabled instead.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;
using Rhino.FileIO;
using Rhino.ObjectManager;
using Rhino.Render;

#pragma warning disable 1591

namespace Rhino.UI.ObjectManager
{
  internal class ObjectManagerBlockMemberPropertiesection : ObjectManagerSectionExtended
  {
    ObjectPropertiesPanel m_OppPanel;
    bool m_events_enabled;
    /// <summary>
    /// Guards Dispose so the panel is disposed at most once even if Dispose runs again.
    /// </summary>
    bool disposed;

    public ObjectManagerBlockMemberPropertiesection()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    protected override void Dispose(bool disposing)
    {
      if (!disposed)
      {
        disposed = true;

        if (m_OppPanel != null)
          m_OppPanel.Dispose();
      }

      base.Dispose(disposing);
    }

    public override LocalizeStringPair Caption
    {
      get
      {
        return new LocalizeStringPair("Properties", Localization.LocalizeString("Properties", 2868));
      }
    }

    public override int SectionHeight
    {
      get
      {
        // needed to make padding on the bottom
        return base.Content.Height + 2;
      }
    }

    void InitializeComponents()
    {
      SupportedNodeTypes.Add(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockMemberNodeId), true);
    }

    void InitializeLayout()
    {
      Eto.Drawing.Size itemSpacing = Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      Eto.Forms.TableLayout tablelayout = new TableLayout();
      tablelayout.Padding = 1;
      tablelayout.Spacing = itemSpacing;
      // At construction m_OppPanel is still null, so this row is empty until DisplayData creates
      // the panel and calls this method again.
      tablelayout.Rows.Add(new TableRow((Control)m_OppPanel));
      tablelayout.Rows.Add(null);
      base.Content = tablelayout;
    }

    void RegisterEvents()
    {
      // These flags only track state; repeated calls are no-ops, and the pair brackets the panel
      // update in DisplayData.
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

    public override bool Hidden
    {
      get
      {
        if (base.Hidden)
          return true; // section is hidden so do nothing

        // Apart from the base check, this property returns false in every path, so the section
        // stays visible for any selection.
        ObjectManagerNode[] nodes = NodeAccess?.SelectedNodes;
        if (nodes == null)
          return false;

        if (nodes.Count() == 0)
          return false;

        foreach (ObjectManagerNode node in nodes)
        {
        }

        return false;
      }
    }

    public override void DisplayData()
    {
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }

      RhinoObject[] SelObjs = SelectedObjects;
      if (SelObjs == null || SelObjs.Count() <= 0)
      {
        Enabled = false;
        return;
      }

      Enabled = true;

      UnregisterEvents();

      if (m_OppPanel == null)
      {
        // The panel is built once and then placed into the layout; later calls only refresh its
        // selection.
        m_OppPanel = new ObjectPropertiesPanel(NodeAccess.DocumentId, SelObjs);
        InitializeLayout();
      }
      else
        m_OppPanel.UpdateSelectedObjects(NodeAccess.DocumentId, SelObjs);

      RegisterEvents();
    }

    public override void EnableDisableControls()
    {
    }

    RhinoObject[] SelectedObjects
    {
      get
      {
        List<RhinoObject> objs = new List<RhinoObject>();
        RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(NodeAccess.DocumentId);
        if (doc != null)
        {
          foreach (ObjectManagerNode node in NodeAccess.SelectedNodes)
          {
            // A node contributes an object only when this parameter is a Variant whose Guid
            // matches an object in the document; all other nodes are skipped, so the result can be
            // empty.
            object ObjectID = node.GetParameter("geometry-node-id");
            if (ObjectID != null)
            {
              if (ObjectID is Variant z)
              {
                RhinoObject obj = doc.Objects.FindId(z.ToGuid());

                if (obj != null)
                  objs.Add(obj);
              }
            }

          }
        }

        return objs.ToArray();
      }
    }
  }
}
