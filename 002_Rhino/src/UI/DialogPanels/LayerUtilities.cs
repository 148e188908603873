/*
 * Static helpers for a layer panel, most of them thin wrappers around native layer utilities
 * addressed by the document's runtime serial number. The common pattern passes a SimpleArrayInt
 * for the native side to fill, checks the returned count, copies the indices out and wraps each
 * one in a Layer bound to the document. A null document or layer yields an empty array instead of
 * an exception. Further helpers collect selected objects or their layers through
 * ObjectEnumeratorSettings, compare two lists as sets, and move an item within a tree grid
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.DialogPanels
{
  static class LayerUtilities
  {
    /// <summary>
    /// Except works on distinct values, so duplicates are ignored: [1, 1, 2] and [2, 1] count as
    /// equivalent.
    /// </summary>
    public static bool SetwiseEquivalentTo<T>(this List<T> list, List<T> other) where T : IEquatable<T>
    {
      // https://stackoverflow.com/questions/50098829/c-sharp-how-can-i-determine-whether-two-listt-contain-the-same-elements-regardl
      IEnumerable<T> difference1 = list.Except(other);
      // Something in list that other lacks is enough to answer false.
      if (difference1.Any())
        return false;

      IEnumerable<T> difference2 = other.Except(list);
      // The reverse check catches items in other that list lacks.
      if (difference2.Any())
        return false;

      return true;
    }

    /// <summary>
    /// Move an item in a TreeGridItemCollection to another position.
    /// </summary>
    /// <param name="list"></param>
    /// <param name="oldIndex"></param>
    /// <param name="newIndex"></param>
    /// <returns>True if >oldIndex< is a valid index and >newIndex< is a valid index. Otherwise false.</returns>
    public static bool MoveTreeGridItem(this TreeGridItemCollection list, int oldIndex, int newIndex)
    {
      // Equal indices return false with no change, so false does not by itself mean an index was
      // invalid.
      if (oldIndex == newIndex)
        return false;

      if (oldIndex < 0 || oldIndex >= list.Count)
        return false;
      // newIndex is checked against the count before removal; moving item 0 of 3 to index 2
      // removes it and then inserts it at the new end.
      if (newIndex < 0 || newIndex >= list.Count)
        return false;

      var tmp = list[oldIndex];
      list.RemoveAt(oldIndex);
      list.Insert(newIndex, tmp);

      return true;
    }

    #region layer indices stuff

    /// <summary>
    /// Get all layers that are at root level, meaning they are not a child layer of any other layer.
    /// </summary>
    /// <returns>Array of empty on failure.</returns>
    public static Layer[] GetRootLayers(RhinoDoc doc)
    {
      // Empty result used for a null document or a zero count.
      var rc = new Layer[]{};

      if (null != doc)
      {
        using (var layerIndices = new SimpleArrayInt())
        {
          IntPtr ptrInOut = layerIndices.NonConstPointer();
          // The native call fills the array through the pointer and reports how many layers it
          // found.
          int count = UnsafeNativeMethods.CRhinoLayerUtilities_GetRootLayers(doc.RuntimeSerialNumber, ptrInOut);
          if (count > 0)
          {
            var wrappedLayerIndices = layerIndices.ToArray();
            // The copied array's length is used for the loop, not the count the native call
            // returned.
            count = wrappedLayerIndices.Length;
            rc = new Layer[count];
            for (int i = 0; i < count; i++)
            {
              // Each Layer is built from its index and the document rather than looked up in
              // doc.Layers.
              rc[i] = new Layer(wrappedLayerIndices[i], doc);
            }
          }
        }
      }
      return rc;
    }

    public static Layer[] GetImmediateChildLayers(RhinoDoc doc, Layer layer)
    {
      // false asks the native call for direct children only.
      return GetChildLayers(doc, layer, false);
    }

    public static Layer[] GetAllChildLayers(RhinoDoc doc, Layer layer)
    {
      // true asks for children at every depth below the layer.
      return GetChildLayers(doc, layer, true);
    }

    /// <summary>
    /// Get child layers of >layer<. If >allChildren< is false, only the immediate child layers are returned.
    /// </summary>
    private static Layer[] GetChildLayers(RhinoDoc doc, Layer layer, bool allChildren)
    {
      var rc = new Layer[]{};

      if (null != doc &&
        null != layer)
      {
        using (var layerIndices = new SimpleArrayInt())
        {
          IntPtr ptrInOut = layerIndices.NonConstPointer();
          // allChildren is passed straight through to choose between direct children and all
          // descendants.
          int count = UnsafeNativeMethods.CRhinoLayerUtilities_GetChildLayers(doc.RuntimeSerialNumber, layer.Index, allChildren, ptrInOut);
          if (count > 0)
          {
            var wrappedLayerIndices = layerIndices.ToArray();
            count = wrappedLayerIndices.Length;
            rc = new Layer[count];
            for (int i = 0; i < count; i++)
            {
              rc[i] = new Layer(wrappedLayerIndices[i], doc);
            }
          }
        }
      }
      return rc;
    }

    public static Layer[] GetSiblingLayers(RhinoDoc doc, Layer layer)
    {
      // One shared empty array serves both the early-exit path and the zero-count path.
      var empty = new Layer[] { };
      if (null == doc ||
        null == layer)
        return empty;

      using (var wrapped_layer_indices = new SimpleArrayInt())
      {
        IntPtr arrPtr = wrapped_layer_indices.NonConstPointer();
        int count = UnsafeNativeMethods.CRhinoLayerUtilities_GetSiblingLayers(doc.RuntimeSerialNumber, layer.Index, arrPtr);
        if (count > 0)
        {
          var wrappedLayerIndices = wrapped_layer_indices.ToArray();
          count = wrappedLayerIndices.Length;
          var rc = new Layer[count];
          for (int i = 0; i < count; i++)
          {
            rc[i] = new Layer(wrappedLayerIndices[i], doc);
          }
          return rc;
        }
      }
      return empty;
    }

    public static Layer[] CullChildLayers(RhinoDoc doc, IEnumerable<Layer> layers)
    {
      var rc = new Layer[] { };
      if (null != doc &&
        null != layers)
      {
        // A null element in layers would throw here; an empty sequence returns early without a
        // native call.
        var layerIndices = layers.Select(r => r.Index).ToArray();
        if (null == layerIndices || layerIndices.Length == 0)
        {
          return rc;
        }

        using (var in_layer_indices = new SimpleArrayInt(layerIndices))
        {
          using (var out_layer_indices = new SimpleArrayInt())
          {
            IntPtr inPtr = in_layer_indices.ConstPointer();
            IntPtr outPtr = out_layer_indices.NonConstPointer();
            // Input and output are separate arrays, so the caller's indices are not modified.
            int count = UnsafeNativeMethods.CRhinoLayerUtilities_CullChildLayers(doc.RuntimeSerialNumber, inPtr, outPtr);
            if (count > 0)
            {
              var wrappedLayerIndices = out_layer_indices.ToArray();
              count = wrappedLayerIndices.Length;
              rc = new Layer[count];
              for (int i = 0; i < count; i++)
              {
                rc[i] = new Layer(wrappedLayerIndices[i], doc);
              }
            }
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// Delete >layers<.
    /// If a layer has layer geometry on it, the process will fail to delete it.
    /// </summary>
    /// <param name="layerIndices"></param>
    /// <returns>Indices of layers failed to delete.</returns>
    public static int[] DeleteLayers(RhinoDoc doc, IEnumerable<int> layerIndices)
    {
      // Array.Empty returns a shared zero-length array, so no allocation is made when nothing
      // fails.
      int[] rc = Array.Empty<int>();
      if (null != doc && layerIndices != null)
      {
        using (var inLayerIndices = new SimpleArrayInt(layerIndices))
        {
          using (var outFailedLayers = new SimpleArrayInt())
          {
            IntPtr ptrInLayerIndices = inLayerIndices.ConstPointer();
            IntPtr ptrOutFailedLayers = outFailedLayers.NonConstPointer();
            var count = UnsafeNativeMethods.CRhinoLayerUtilities_DeleteLayers2(doc.RuntimeSerialNumber, ptrInLayerIndices, ptrOutFailedLayers);
            if (count > 0)
            {
              // Holds only the indices that could not be deleted; an empty result means none
              // failed or no document was given.
              rc = outFailedLayers.ToArray();
            }
          }
        }
      }
      return rc;
    }
    #endregion

    #region efficient object layer stuff

    /// <summary>
    /// Get all selected objects' Id's.
    /// Does not return reference objects.
    /// </summary>
    /// <returns></returns>
    public static Guid[] GetSelectedObjects(RhinoDoc doc)
    {
      var rc = new Guid[]{};
      if (null != doc)
      {
        // Counts only selected, normal, active objects that are neither locked, hidden nor
        // referenced, and includes lights.
        var settings = new ObjectEnumeratorSettings
        {
          NormalObjects = true,
          LockedObjects = false,
          HiddenObjects = false,
          ActiveObjects = true,
          ReferenceObjects = false,
          SelectedObjectsFilter = true,
          IncludeLights = true
        };
        var selectedObjects = doc.Objects.FindByFilter(settings);
        if (selectedObjects != null && selectedObjects.Length > 0)
        {
          rc = selectedObjects.Select(r => r.Id).ToArray();
        }
      }

      return rc;
    }

    public static Guid[] GetSelectedObjectsIncludingReferences(RhinoDoc doc, out bool referenceInstancesSkipped)
    {
      referenceInstancesSkipped = false;
      var rc = new Guid[] { };
      if (null != doc)
      {
        // Same filter as GetSelectedObjects except that reference objects are also collected.
        var settings = new ObjectEnumeratorSettings
        {
          NormalObjects = true,
          LockedObjects = false,
          HiddenObjects = false,
          ActiveObjects = true,
          ReferenceObjects = true,
          SelectedObjectsFilter = true,
          IncludeLights = true
        };
        var selectedObjects = doc.Objects.FindByFilter(settings);
        if (selectedObjects != null && selectedObjects.Length > 0)
        {
          var temp = new List<Guid>();
          foreach (var obj in selectedObjects)
          {
            // Referenced block instances are dropped and reported through the out flag; other
            // reference objects are kept.
            if (obj.IsReference &&
              obj.ObjectType == ObjectType.InstanceReference)
            {
              referenceInstancesSkipped = true;
              continue;
            }
            temp.Add(obj.Id);
          }
          rc = temp.ToArray();
        }
      }

      return rc;
    }

    public static int[] GetSelectedObjectLayers(RhinoDoc doc)
    {
      var rc = new int[] { };
      if (null != doc)
      {
        var settings = new ObjectEnumeratorSettings
        {
          NormalObjects = true,
          LockedObjects = false,
          HiddenObjects = false,
          ActiveObjects = true,
          ReferenceObjects = true,
          SelectedObjectsFilter = true,
          IncludeLights = true
        };
        var selectedObjects = doc.Objects.FindByFilter(settings);
        if (selectedObjects != null && selectedObjects.Length > 0)
        {
          // Each layer index appears once, e.g. objects on layers 3, 1, 3 give 3, 1.
          var layers = selectedObjects.Select(r => r.Attributes.LayerIndex).Distinct().ToArray();
          if (layers.Length > 0)
          {
            // Sorted ascending, so the example above becomes 1, 3.
            rc = layers.Distinct().OrderBy(x => x).ToArray();
          }
        }
      }
      return rc;
    }
    #endregion

    public static bool DocumentHasSubLayers(RhinoDoc doc)
    {
      bool rc = false;
      if (null != doc)
      {
        // Deleted layers are skipped; the first live layer with a live parent is enough to answer
        // true.
        foreach (var layer in doc.Layers)
        {
          if (layer.IsDeleted)
            continue;

          var parent = layer.ParentLayer(false);
          if (null != parent && !parent.IsDeleted)
          {
            rc = true;
            break;
          }
        }
      }

      return rc;
    }

    public static void UpdateSortIndices(RhinoDoc doc, IEnumerable<int> layerIndices, bool undo)
    {
      if (null != doc)
      {
        // The undo flag is passed unchanged to the native call that updates the stored sort order
        // for these layers.
        using (var wrappedLayerIndices = new SimpleArrayInt(layerIndices))
        {
          IntPtr ptr_layer_indices = wrappedLayerIndices.ConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_UpdateSortIndices2(doc.RuntimeSerialNumber, ptr_layer_indices, undo);
        }
      }
    }

    public static int[] ExpandSelectedObjectLayers(RhinoDoc doc)
    {
      if (null != doc)
      {
        using (var wrappedLayerIndices = new SimpleArrayInt())
        {
          IntPtr ptrLayerIndices = wrappedLayerIndices.NonConstPointer();
          // Returns the indices only when the native call reports a positive count.
          var count = UnsafeNativeMethods.CRhinoLayerUtilities_ExpandSelectObjectlayers(doc.RuntimeSerialNumber, ptrLayerIndices);
          if (count > 0)
            return wrappedLayerIndices.ToArray();
        }
      }
      return new int[] { };
    }

    /// <summary>
    /// Takes the serial number directly, so no RhinoDoc object is needed and there is no null
    /// check.
    /// </summary>
    public static bool LayerHasObjects(uint documentSerialNumber, int layerIndex)
    {
      return UnsafeNativeMethods.CRhinoLayerUtilities_LayerHasObjects(documentSerialNumber, layerIndex);
    }

    public static bool ResetLinkedBlockLayerProperties(uint documentSerialNumber, int layerIndex)
    {
      return UnsafeNativeMethods.RHC_RhResetLinkedBlockLayerProperties(documentSerialNumber, layerIndex);
    }
  }
}
