/*
 * Wraps a native layer filter created for one document and held through m_ptr, which this object
 * owns and frees. Sort order, sort direction, filter flags and the search string are properties
 * that each call a single native get/set accessor, with a boolean selecting read or write. The
 * Build methods fill the filter's working lists from selected layer indices, visible layers or
 * layers holding geometry, and PassesFilter and SortAndCull then apply the filter. FilterTypeId
 * and FilterTypeById turn filter flags into decimal strings and back. Dispose or the finalizer
 * deletes the native object once.
 */
using System;
using System.Collections.Generic;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.DialogPanels
{
  class LayerFilter : IDisposable
  {
    IntPtr m_ptr = IntPtr.Zero;
    public LayerFilter(uint documentSerialNumber)
    {
      m_ptr = UnsafeNativeMethods.CRhinoLayerFilter_New(documentSerialNumber);
    }

    public void Defaults()
    {
      UnsafeNativeMethods.CRhinoLayerFilter_Defaults(m_ptr);
    }

    public enum SortType : uint
    {
      None = 0, // no sorting - sort by layer index
      Name,
      On,
      Off,
      Lock,
      Unlock,
      Color,// sorts by color,
      Material,
      Library,
      Linetype,
      PlotColor,
      PlotWeight,
      SectionStyle,
      NewDetailOn,
      ViewportVisible,
      ViewportColor,
      ViewportPrintColor,
      ViewportPrintWidth,
      Description
    };

    public SortType Sort
    {
      get { return (SortType)UnsafeNativeMethods.CRhinoLayerFilter_GetSetSortType(m_ptr, false, 0); }
      set { UnsafeNativeMethods.CRhinoLayerFilter_GetSetSortType(m_ptr, true, (uint)value); }
    }

    public bool SortAscending
    {
      get
      {
        return UnsafeNativeMethods.CRhinoLayerFilter_GetSetSortAscending(m_ptr, false, false);
      }
      set
      {
        UnsafeNativeMethods.CRhinoLayerFilter_GetSetSortAscending(m_ptr, true, value);
      }
    }

    [Flags]
    public enum FilterType : uint
    {
      /// <summary>
      /// None is a real bit (1), not zero, so testing for it with a bitwise AND behaves like any
      /// other flag.
      /// </summary>
      None = 0x0001, // no filtering
      On = 0x0002,
      Off = 0x0004,
      Lock = 0x0008,
      Unlock = 0x0010,
      Occupied = 0x0020,
      Empty = 0x0040,
      Selected = 0x0080, // displays layers current selected objects reside on
      /// <summary>
      /// Every bit set, so it also contains bits no named member uses.
      /// </summary>
      All = 0xFFFFFFFF   // includes everything above...unknown flags may also be set
    };

    public FilterType Filter
    {
      get { return (FilterType)UnsafeNativeMethods.CRhinoLayerFilter_GetSetFilterType(m_ptr, false, 0); }
      set { UnsafeNativeMethods.CRhinoLayerFilter_GetSetFilterType(m_ptr, true, (uint)value); }
    }

    public bool IsFiltering(FilterType filterType)
    {
      return UnsafeNativeMethods.CRhinoLayerFilter_IsFiltering(m_ptr, (uint)filterType);
    }

    public string FilterString
    {
      get
      {
        using (StringHolder sh = new StringHolder())
        {
          IntPtr pSh = sh.NonConstPointer();
          // The native side writes into the holder, and the text is copied out before the holder
          // is disposed.
          UnsafeNativeMethods.CRhinoLayerFilter_GetSetFilterString(m_ptr, false, null, pSh);
          return sh.ToString();
        }
      }
      // No holder is needed when writing, so a zero pointer is passed.
      set { UnsafeNativeMethods.CRhinoLayerFilter_GetSetFilterString(m_ptr, true, value, IntPtr.Zero); }
    }

    public void BuildSelectedList(IEnumerable<int> selectedLayerIndices)
    {
      using (var arr = new SimpleArrayInt(selectedLayerIndices))
      {
        IntPtr pArray = arr.ConstPointer();
        UnsafeNativeMethods.CRhinoLayerFilter_BuildSelectedList(m_ptr, pArray);
      }
    }

    public void BuildVisibleList()
    {
      UnsafeNativeMethods.CRhinoLayerFilter_BuildVisibleList(m_ptr);
    }

    public void BuildContainsGeometryList()
    {
      UnsafeNativeMethods.CRhinoLayerFilter_BuildContainsGeometryList(m_ptr);
    }

    public bool PassesFilter(Layer layer)
    {
      bool rc = false;
      // A null layer returns false without calling the native filter.
      if (null != layer)
        rc = UnsafeNativeMethods.CRhinoLayerFilter_PassFilterTest(m_ptr, layer.Index);
      return rc;
    }

    public void SortAndCull(bool buildContainsGeometryList)
    {
      UnsafeNativeMethods.CRhinoLayerFilter_SortAndCull(m_ptr, buildContainsGeometryList);
    }

    public int[] ExpandUiVisibleParents()
    {
      using(var indices = new SimpleArrayInt())
      {
        // Indices are returned only when the native call reports a positive count; otherwise the
        // result is an empty array.
        if(UnsafeNativeMethods.CRhinoLayerFilter_ExpandUiVisibleParents(m_ptr, indices.m_ptr) > 0)
        {
          return indices.ToArray();
        }
      }
      return new int[]{};
    }

    public static string FilterTypeId(FilterType filterType)
    {
      // The "D" format gives the decimal integer, e.g. Selected becomes "128" and All becomes
      // "4294967295".
      return filterType.ToString("D");
    }

    public static FilterType FilterTypeById(string id)
    {
      FilterType rc = FilterType.None;
      if (!string.IsNullOrEmpty(id))
      {
        // Only single declared members are matched, so a combined id such as "6" (On | Off) or an
        // unknown id falls back to None.
        foreach (FilterType filterType in Enum.GetValues(typeof(FilterType)))
        {
          if (id.Equals(FilterTypeId(filterType)))
          {
            rc = filterType;
            break;
          }
        }
      }
      return rc;
    }

    public void Dispose()
    {
      InternalDispose();
      // The native object is already freed, so the finalizer does not need to run.
      GC.SuppressFinalize(this);
    }

    ~LayerFilter()
    {
      InternalDispose();
    }

    void InternalDispose()
    {
      // Zeroing the pointer after deletion makes repeated Dispose or finalizer calls no-ops.
      if (IntPtr.Zero != m_ptr)
      {
        UnsafeNativeMethods.CRhinoLayerFilter_Delete(m_ptr);
        m_ptr = IntPtr.Zero;
      }
    }
  }
}
