/*
 * Base for object manager sections that act on the current selection: a section lists the node
 * type IDs it handles, and it is visible only when every selected node has one of them. The write
 * helpers set parameters on every selected node inside one undo record, wrapping each write in
 * BeginChange and EndChange unless the section is hosted in a modal dialog.
 */
using System;
using System.Collections.Generic;
using Rhino.ObjectManager;
using Rhino.Render;
using System.Linq;
using Rhino.UI.Controls;
using Rhino.Geometry;

namespace Rhino.UI.ObjectManager
{
  abstract class ObjectManagerSectionExtended : ObjectManagerSection
  {
    /// <summary>
    /// Only the dictionary's keys are checked; its bool values play no part. For example, two block
    /// instances plus a curve give false when only the block instance ID is registered.
    /// </summary>
    internal bool AcceptableNodes
    {
      get
      {
        var nodes = NodeAccess?.SelectedNodes;
        if (nodes == null)
          return false;
        
        if (nodes.Count() == 0)
          return false;

        foreach (var node in nodes)
        {
          if (!SupportedNodeTypes.ContainsKey(node.TypeId))
            return false;
        }

        return true;
      }

    }

    internal virtual bool IsHostedInModalDialog
    {
      get;
      set;
    }

    public Dictionary<Guid, bool> SupportedNodeTypes { get; } = new Dictionary<Guid, bool>();


    public override bool Hidden
    {
      get
      {
        return !AcceptableNodes;
      }
    }

    

    /// <summary>
    /// Returns one Variant for each selected node that has the parameter. Nodes lacking it are
    /// skipped, so list positions need not match the selection.
    /// </summary>
    internal IEnumerable<Variant> GetPameter(string param_name)
    {
      var master_list = new List<Variant>();

      foreach (var node in NodeAccess.SelectedNodes)
      {
        var param = node.GetParameter(param_name);
        if (param != null)
        {
          var variant = param as Variant;
          variant = variant ?? new Variant(param);
          master_list.Add(variant);
        }
      }

      return master_list;
    }

    /// <summary>
    /// Drops nodes whose BeginChange returns null; EndChange finishes the returned handles.
    /// </summary>
    internal ObjectManagerNode[] BeginChange()
    {
      var nodes = new List<ObjectManagerNode>();
      
      foreach( var node in NodeAccess.SelectedNodes)
      {
        var new_node = node.BeginChange();
        if( new_node != null)
        {
          nodes.Add(new_node);
        }
      }

      return nodes.ToArray();
    }

    /// <summary>
    /// An empty array returns true without opening an undo record; otherwise every handle is ended
    /// inside one record and the result is still true.
    /// </summary>
    internal bool EndChange(ObjectManagerNode[] nodes)
    {
      if (nodes.Count() <= 0)
        return true;

      using (var undo = new RhinoDocUndoRecord(NodeAccess.DocumentId, Localization.LocalizeString("Block parameter changed", 2799)))
      {
        foreach (var node in nodes)
        {
          node?.EndChange();
        }
      }

      return true;
    }

    

    /// <summary>
    /// One undo record covers every node, and a failed write does not stop the loop. If the second
    /// of three nodes fails, the other two are still written and false is returned; nodes with a
    /// null BeginChange are skipped without counting as failures.
    /// </summary>
    internal bool SetParameterAndCommit( string param_name, object param)
    {
      bool b_ok = true;
      using (var undo = new RhinoDocUndoRecord(NodeAccess.DocumentId, Localization.LocalizeString("Block parameter changed", 2800)))
      {
        foreach (var node in NodeAccess.SelectedNodes)
        {
          var node_to_write = IsHostedInModalDialog ? node : node.BeginChange();
          if (node_to_write != null)
          {
            if (!node_to_write.SetParameter(param_name, param))
            {
              b_ok = false;
            }

            if (!IsHostedInModalDialog)
            {
              node_to_write.EndChange();
            }
          }
        }
      }


      return b_ok;
    }

    /// <summary>
    /// Script generated Blocks update the units of the block, multiple selected blocks can have
    /// different custom units, or (system) units values so they all need to be set regardless 
    /// of whether the custom units change or the (system) are being set
    /// </summary>
    internal bool SetBlockUnitsAndCommit( int index, int scaleMode, string customName, double customMetersPerUnit)
    {
      bool b_ok = true;
      using (var undo = new RhinoDocUndoRecord(NodeAccess.DocumentId, Localization.LocalizeString("Block parameter changed", 2800)))
      {
        foreach (var node in NodeAccess.SelectedNodes)
        {
          var node_to_write = IsHostedInModalDialog ? node : node.BeginChange();
          if (node_to_write != null)
          {
            // Results of these three writes are ignored; only the "block-def-units" write decides
            // the return value.
            node_to_write.SetParameter("block-def-units-scale-mode", scaleMode);
            node_to_write.SetParameter("block-def-units-custom-name", customName ?? string.Empty);
            node_to_write.SetParameter("block-def-units-meters-per-unit", customMetersPerUnit);
            if (!node_to_write.SetParameter("block-def-units", index))
            {
              b_ok = false;
            }

            if (!IsHostedInModalDialog)
            {
              node_to_write.EndChange();
            }
          }
        }
      }
      return b_ok;
    }

    /// <summary>
    /// Only trailing spaces are removed: "Name  " is written as "Name", while an all-space value
    /// returns false and nothing is written.
    /// </summary>
    internal bool SetParameterAndCheckForNull(string param, string value)
    {
      if (string.IsNullOrEmpty(value))
        return false;

      value = value.TrimEnd(' ');
      if (string.IsNullOrEmpty(value))
        return false;

      

      return SetParameterAndCommit(param, value);
    }

  }
}
