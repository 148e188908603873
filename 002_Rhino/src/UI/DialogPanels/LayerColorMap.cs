/*
 * Records the current color of each selected layer, either its main color or its color in one
 * viewport, so colors can be previewed live and then put back. OnColorChangeEvent pushes a single
 * color to every recorded layer through one native call, and Restore writes each layer's saved
 * color back. Both methods do nothing when the document is null or no layers were recorded. Empty
 * Guid as viewport id means the layer's main color is used for both reading and writing.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.DialogPanels
{
  class LayerColorMap
  {
    readonly RhinoDoc m_doc;
    readonly Guid m_viewportId;
    // <index, color>
    readonly System.Collections.Generic.Dictionary<int, int> m_dict = new Dictionary<int, int>();

    public LayerColorMap(RhinoDoc doc, Guid viewportId, System.Collections.Generic.IEnumerable<Layer> selectedLayers)
    {
      m_doc = doc;
      m_viewportId = viewportId;
      // Dictionary.Add throws if the same layer index appears twice in selectedLayers.
      foreach (var layer in selectedLayers)
      {
        // Empty GUID represents the layers default color.
        if(m_viewportId == Guid.Empty)
          m_dict.Add(layer.Index, layer.Color.ToArgb());
        else
          m_dict.Add(layer.Index, layer.PerViewportColor(viewportId).ToArgb());
      }
    }

    public void OnColorChangeEvent(Color4f color)
    {
      if (null != m_doc &&
        m_dict.Count > 0)
      {
        // Converted once to ARGB so every selected layer gets the identical packed value.
        var eColor = color.AsSystemColor();
        using (var layerIndices = new SimpleArrayInt(m_dict.Keys))
        {
          IntPtr ptr_indices = layerIndices.ConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_SetColor(m_doc.RuntimeSerialNumber, ptr_indices, eColor.ToArgb(), m_viewportId);
        }
      }
    }

    public void Restore()
    {
      if (null != m_doc &&
        m_dict.Count > 0)
      {
        // Keys and Values enumerate in matching order, so the i-th saved color pairs with the i-th
        // layer index in the native call.
        using (var layerIndices = new SimpleArrayInt(m_dict.Keys))
        using (var layerColors = new SimpleArrayInt(m_dict.Values))
        {
          IntPtr ptr_indices = layerIndices.ConstPointer();
          IntPtr ptr_colors = layerColors.ConstPointer();
          UnsafeNativeMethods.CRhinoLayerUtilities_SetColors(m_doc.RuntimeSerialNumber, ptr_indices, ptr_colors, m_viewportId);
        }
      }
    }
  }
}
