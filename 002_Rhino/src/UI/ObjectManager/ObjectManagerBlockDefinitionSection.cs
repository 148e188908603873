/*
 * Abstract section that is enabled only when something is selected and every selected node
 * resolves to a block definition that is not deleted, tenuous or a reference; one failing node
 * disables the section for the whole selection.
 */
using System;
using System.Linq;
using Rhino.ObjectManager;

namespace Rhino.UI.ObjectManager
{
  abstract class ObjectManagerBlockDefinitionSection : ObjectManagerSectionExtended
  {
    public override void EnableDisableControls()
    {
      var nodes = NodeAccess.SelectedNodes;
      if ( nodes.Count() <= 0)
      {
        Enabled = false;
        return;
      }

      foreach (var node in nodes)
      {
        var block_def = ObjectManagerInterfaceNodeHelper.GetBlockDefinition(node);
        if( block_def != null)
        {
          if (block_def.IsDeleted ||
              block_def.IsTenuous ||
              block_def.IsReference)
          {
            Enabled = false;
            return;
          }
        }
        else
        {
          Enabled = false;
          return;
        }
      }
      Enabled = true;
    }
  }
}
