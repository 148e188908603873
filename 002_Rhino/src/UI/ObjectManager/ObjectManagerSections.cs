/*
 * Connects the native object manager to managed code through four callbacks. SetHooks stores the
 * delegates in static fields and registers them with native code once; the fields keep the
 * delegates reachable so the garbage collector does not reclaim them while native code holds
 * pointers to them. When native code asks for a section, the native section id is mapped to a
 * managed class id, checked against the holder's existing sections, and a new section is created
 * only if one is not already there. Each of the three block-definition callbacks resolves a
 * document from a serial number, gathers the definitions that exist for the given ids, and returns
 * the result of a modal dialog to native code.
 */
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Collections.Generic;
using System.Linq;
using static UnsafeNativeMethods;
using static UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds;

// ReSharper disable once CheckNamespace
namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Helper class that detemines which C++ sections are supported in the C# ObjectManager.
  /// </summary>
  static class ObjectManagerSections
  {
    #region Callback delegates which we send to unmanaged C++ code
    /// <summary>
    /// pHolder is a native holder pointer that is turned back into a managed holder through
    /// CollapsibleSectionHolderImpl.Find.
    /// </summary>
    internal delegate void ObjMgrAddUiSectionsDelegate(IntPtr pHolder, Guid idSection);
    /// <summary>
    /// Holding the delegate in a static field keeps it alive for as long as native code may call
    /// it.
    /// </summary>
    private static ObjMgrAddUiSectionsDelegate g_add_object_manager_sections_delegate;


    /// <summary>
    /// pBlockIds points to a native array of Guids read through SimpleArrayGuid; the bool result
    /// goes back to the native caller.
    /// </summary>
    internal delegate bool ObjMgrBlockDefinitionUsedByDelegate(uint doc_serial, IntPtr pBlockIds);
    private static ObjMgrBlockDefinitionUsedByDelegate g_object_manager_block_def_used_by_delegate;

    internal delegate bool ObjMgrBlockDefinitionCountDelegate(uint doc_serial, IntPtr pBlockIds);
    private static ObjMgrBlockDefinitionCountDelegate g_object_manager_block_def_count_delegate;

    internal delegate bool ObjMgrBlockDefinitionInfoDelegate(uint doc_serial, IntPtr pBlockIds);
    private static ObjMgrBlockDefinitionInfoDelegate g_object_manager_block_def_info_delegate;

    #endregion

    /// <summary>
    /// Set the callback functions that we send off to unmanaged C++ code.
    /// </summary>
    internal static void SetHooks()
    {
      // All four fields are assigned together, so checking one of them tells whether registration
      // already happened; later calls do nothing.
      if (g_add_object_manager_sections_delegate == null)
      {
        g_add_object_manager_sections_delegate = OnObjectManagerAddSections;
        g_object_manager_block_def_used_by_delegate = OnObjectManagerBlockDefinitionUsedBy;
        g_object_manager_block_def_count_delegate = OnObjectManagerBlockDefinitionCount;
        g_object_manager_block_def_info_delegate = OnObjectManagerBlockDefinitionInfo;
        Rhino.UI.Interop.UnsafeNativeMethods.RHC_SetObjectManagerCallbacks(g_add_object_manager_sections_delegate,
                                                                  g_object_manager_block_def_used_by_delegate,
                                                                  g_object_manager_block_def_count_delegate,
                                                                  g_object_manager_block_def_info_delegate);
      }
    }

    /// <summary>
    /// Finds a section in the holder.
    /// </summary>
    /// <param name="holder">The holder containing the sections.</param>
    /// <param name="idSection">The section id to find.</param>
    /// <returns>True if found, otherwise false.</returns>
    internal static bool FindSection(ICollapsibleSectionHolder holder, Guid idSection)
    {
      // The comparison is against a class id, so callers pass the value from ClassIdFromSection,
      // not the native section id. The sections are listed into a List before the search.
      return holder.Sections.ToList().Any(section => section.Id == idSection);
    }

    /// <summary>
    /// Converts a native section id to a managed section class in the form of the class id.
    /// </summary>
    /// <param name="idSection">The section id.</param>
    /// <returns>The class id.</returns>
    internal static System.Guid ClassIdFromSection(Guid idSection)
    {
      // Ids that match no branch leave Guid.Empty, which OnObjectManagerAddSections treats as an
      // unsupported section.
      Guid ret = Guid.Empty;

      // Each branch asks native code for the id of one known section kind, and the first match
      // wins. The set of kinds here must stay in step with CreateSection: a kind that maps to a
      // class id here but is missing there makes CreateSection return null, and nothing is added.
      if (RhinoObjectManager_Node_GetSectionId(BlockInstanceTransform) == idSection)
      {
        ret = typeof(ObjectManagerBlockInstanceTransformSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockInstanceBlock) == idSection)
      {
        ret = typeof(ObjectManagerBlockInstanceBlockSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionProperties) == idSection)
      {
        ret = typeof(ObjectManagerBlockDefinitionPropertiesSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionType) == idSection)
      {
        ret = typeof(ObjectManagerBlockDefinitionTypeSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionUnits) == idSection)
      {
        ret = typeof(ObjectManagerBlockDefinitionUnitsSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionLayerStyle) == idSection)
      {
        ret = typeof(ObjectManagerBlockDefinitionLayerStyleSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionHyperlink) == idSection)
      {
        ret = typeof(ObjectManagerBlockDefinitionHyperlinkSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockRootVisibility) == idSection)
      {
        ret = typeof(ObjectManagerBlockRootNodeVisibilitySection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockRootUpdating) == idSection)
      {
        ret = typeof(ObjectManagerBlockRootNodeUpdatingSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockInstanceRootVisibility) == idSection)
      {
        ret = typeof(ObjectManagerBlockInstanceRootNodeVisibilitySection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockMemberProperties) == idSection)
      {
        ret = typeof(ObjectManagerBlockMemberPropertiesSection).GUID;
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockMemberName) == idSection)
      {
        ret = typeof(ObjectManagerBlockMemberLabelSection).GUID;
      }

      return ret;
    }


    /// <summary>
    /// Creates a section object based on the section id.
    /// </summary>
    /// <param name="idSection">The section id.</param>
    /// <returns>The newly created section.</returns>
    internal static ObjectManagerSectionExtended CreateSection(Guid idSection)
    {
      // Stays null for unrecognised ids; the caller checks for null before adding.
      ObjectManagerSectionExtended section = null;

      if (RhinoObjectManager_Node_GetSectionId(BlockInstanceTransform) == idSection)
      {
        section = new ObjectManagerBlockInstanceTransformSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockInstanceBlock) == idSection)
      {
        section = new ObjectManagerBlockInstanceBlockSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionProperties) == idSection)
      {
        section = new ObjectManagerBlockDefinitionPropertiesSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionType) == idSection)
      {
        section = new ObjectManagerBlockDefinitionTypeSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionUnits) == idSection)
      {
        section = new ObjectManagerBlockDefinitionUnitsSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionLayerStyle) == idSection)
      {
        section = new ObjectManagerBlockDefinitionLayerStyleSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockDefinitionHyperlink) == idSection)
      {
        section = new ObjectManagerBlockDefinitionHyperlinkSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockRootVisibility) == idSection)
      {
        section = new ObjectManagerBlockRootNodeVisibilitySection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockRootUpdating) == idSection)
      {
        section = new ObjectManagerBlockRootNodeUpdatingSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockInstanceRootVisibility) == idSection)
      {
        section = new ObjectManagerBlockInstanceRootNodeVisibilitySection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockMemberProperties) == idSection)
      {
        section = new ObjectManagerBlockMemberPropertiesSection();
      }
      else if (RhinoObjectManager_Node_GetSectionId(BlockMemberName) == idSection)
      {
        section = new ObjectManagerBlockMemberLabelSection();
      }
      return section;
    }

    #region Callbacks sent to unmanaged C++ code

    /// <summary>
    /// Does nothing if the pointer matches no managed holder. Because the holder is checked for the
    /// class id first, repeated requests for the same section add it only once.
    /// </summary>
    private static void OnObjectManagerAddSections(IntPtr pHolder, Guid idSection)
    {
      var holder = CollapsibleSectionHolderImpl.Find(pHolder);
      if (holder != null)
      {
        Guid idClass = ClassIdFromSection(idSection);
        // An empty class id means the section kind has no managed counterpart here.
        if (!idClass.IsEmpty() && !FindSection(holder, idClass))
        {
          var section = CreateSection(idSection);
          if (section != null)
          {
            holder.Add(section);
          }
        }
      }
    }

    /// <summary>
    /// Handler for determining any file references for a block.
    /// </summary>
    /// <param name="doc_serial">The document serial which contains the definitions.</param>
    /// <param name="pBlockIds">The block ids to report on.</param>
    /// <returns>True on success.</returns>
    private static bool OnObjectManagerBlockDefinitionUsedBy(uint doc_serial, IntPtr pBlockIds)
    {
      // A zero pointer returns false to native code without showing any dialog.
      if (IntPtr.Zero == pBlockIds)
      {
        return false;
      }

      // A serial number that no longer matches an open document gives null, and the call returns
      // false.
      var doc = RhinoDoc.FromRuntimeSerialNumber(doc_serial);
      if (doc == null)
      {
        return false;
      }
      var defs = new List<InstanceDefinition>();
      // Reads the native id array into a managed Guid array.
      Guid[] ids = new SimpleArrayGuid(pBlockIds).ToArray();
      foreach(Guid id in ids)
      {
        // Ids missing from the document's definition table are skipped: three ids, one of them
        // deleted, give two definitions.
        InstanceDefinition def = doc.InstanceDefinitions.FindId(id);
        if(def != null)
        {
          defs.Add(def);
        }
      }
      // If no id resolves, no dialog is shown and false is returned.
      if(defs.Count <= 0)
      {
        return false;
      }

      var dialog = new ObjectManagerBlockReferenceListDlg(ref defs);
      // Blocks until the dialog closes and passes its bool result back to native code.
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    /// <summary>
    /// Handler for determining the number of nestings per definition.
    /// </summary>
    /// <param name="doc_serial">The document serial which contains the definitions.</param>
    /// <param name="pBlockIds">The block ids to report on.</param>
    /// <returns>True on success.</returns>
    private static bool OnObjectManagerBlockDefinitionCount(uint doc_serial, IntPtr pBlockIds)
    {
      // Same validation as the used-by handler: a zero pointer returns false without a dialog.
      if (IntPtr.Zero == pBlockIds)
      {
        return false;
      }

      // A stale document serial gives false.
      var doc = RhinoDoc.FromRuntimeSerialNumber(doc_serial);
      if (doc == null)
      {
        return false;
      }
      var defs = new List<InstanceDefinition>();
      Guid[] ids = new SimpleArrayGuid(pBlockIds).ToArray();
      foreach (Guid id in ids)
      {
        // Unknown ids are dropped, so the dialog receives only definitions that exist.
        InstanceDefinition def = doc.InstanceDefinitions.FindId(id);
        if (def != null)
        {
          defs.Add(def);
        }
      }
      // An empty result skips the dialog and reports false.
      if (defs.Count <= 0)
      {
        return false;
      }

      var dialog = new ObjectManagerBlockReferenceCountDlg(ref defs);
      // Shows the count dialog modally over the main window and returns its result.
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    /// <summary>
    /// Handler for determining the details per nested item.
    /// </summary>
    /// <param name="doc_serial">The document serial which contains the definitions.</param>
    /// <param name="pBlockIds">The block ids to report on.</param>
    /// <returns>True on success.</returns>
    private static bool OnObjectManagerBlockDefinitionInfo(uint doc_serial, IntPtr pBlockIds)
    {
      // Same validation steps as the other two handlers.
      if (IntPtr.Zero == pBlockIds)
      {
        return false;
      }

      var doc = RhinoDoc.FromRuntimeSerialNumber(doc_serial);
      if (doc == null)
      {
        return false;
      }
      var defs = new List<InstanceDefinition>();
      Guid[] ids = new SimpleArrayGuid(pBlockIds).ToArray();
      foreach (Guid id in ids)
      {
        // Ids that do not resolve in this document are left out.
        InstanceDefinition def = doc.InstanceDefinitions.FindId(id);
        if (def != null)
        {
          defs.Add(def);
        }
      }
      // No resolved definitions means no dialog and a false result.
      if (defs.Count <= 0)
      {
        return false;
      }

      var dialog = new ObjectManagerBlockReferenceInfoDlg(ref defs);
      // Unlike the other two handlers, this one restores the dialog's saved position before
      // showing it.
      dialog.RestorePosition();
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    #endregion
  }
}
