using System;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Wraps a native pointer without owning it. Dispose only clears the field and releases nothing
  /// on the native side.
  /// </summary>
  class ExpandableContentUI : IDisposable
  {
    private IntPtr m_cpp;

    /// <summary>
    /// Init a new ExpandableContentUI with its corresponding C++ pointer.
    /// </summary>
    /// <param name="pExpandableContentUI">Pointer to be wrapped. This can be Zero.</param>
    public ExpandableContentUI(IntPtr pExpandableContentUI)
    {
      m_cpp = pExpandableContentUI;
    }

    /// <summary>
    /// Finalizer for class ExpandableContentUI. See Dispose() for details.
    /// </summary>
    ~ExpandableContentUI()
    {
      Dispose(false);
    }

    /// <summary>
    /// Explicitly releases resources allocated by this instance.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Actual implementation of Dispose() pattern. For internal use.
    /// </summary>
    /// <param name="bDisposing">True if Dispose() was called explicitly.</param>
    private void Dispose(bool bDisposing)
    {
      if (m_cpp != IntPtr.Zero)
      {
        // After disposal, every method passes IntPtr.Zero to the native calls.
        m_cpp = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Adds a new panel (without a controller) to the stack of expandable panels.
    /// </summary>
    /// <param name="pSection"></param>
    public void AddSection(EtoCollapsibleSection pSection)
    {
      // pSection must not be null, because its CppPointer is read directly.
      UnsafeNativeMethods.ExpandableContentUI_AddSection(m_cpp, pSection.CppPointer);
    }

    /// <summary>
    /// Adds a new panel to the stack of expandable panels with the specified view model controller.
    /// </summary>
    /// <param name="pSection"></param>
    /// <param name="vm"></param>
    public void AddSection(EtoCollapsibleSection pSection, InternalRdkViewModel vm)
    {
      UnsafeNativeMethods.ExpandableContentUI_AddSectionController(m_cpp, pSection.CppPointer, vm.CppPointer);
    }

    public EtoCollapsibleSectionHolder ContentUIHolder()
    {
      IntPtr ptr = UnsafeNativeMethods.ExpandableContentUI_ContentUIHolder(m_cpp);
      // Returns null when there is no native holder, or when the wrapper found is not an
      // EtoCollapsibleSectionHolder.
      if (ptr != IntPtr.Zero)
        return CollapsibleSectionHolderImpl.Find(ptr) as EtoCollapsibleSectionHolder;
      return null;
    }

    public void CopyDataSourcesTo(InternalRdkViewModel vm)
    {
      // vm must not be null, because its CppPointer is read directly.
      UnsafeNativeMethods.ExpandableContentUI_CopyDataSourcesTo(m_cpp, vm.CppPointer);
    }
  }
}
