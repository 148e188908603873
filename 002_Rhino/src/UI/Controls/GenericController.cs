using System;
using System.Collections.Generic;
using Rhino.UI.Controls.DataSource;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Managed side of a native controller that holds data sources by provider id. Readers and
  /// writers fetch a data source with GetData; every edit through a writer is followed by a Commit
  /// of the same provider id, which raises DataChanged here and in every user interface that uses
  /// this controller.
  /// </summary>
  class GenericController : IDisposable
  {
    static readonly Dictionary<IntPtr, GenericController> g_controllers = new Dictionary<IntPtr, GenericController>();
    private IntPtr m_cpp;

    public GenericController()
    {
      m_cpp = UnsafeNativeMethods.RdkCmnController_New(OnNativeDataChanged);
      g_controllers[m_cpp] = this;
    }

    /// <summary>
    /// The controller that owns the native pointer, or null.
    /// </summary>
    public static GenericController FromCppPointer(IntPtr pController)
    {
      return g_controllers.TryGetValue(pController, out var controller) ? controller : null;
    }

    public IntPtr CppPointer => m_cpp;

    /// <summary>
    /// Occurs when a data source of this controller has been committed.
    /// </summary>
    public event EventHandler<EventInfoArgs> DataChanged;

    private void OnNativeDataChanged(ProviderIds id, IntPtr pEventInfo)
    {
      DataChanged?.Invoke(this, new EventInfoArgs(id, pEventInfo));
    }

    /// <summary>
    /// The data source for the provider id, or null when the controller has none. Pass bForWrite
    /// for a writer; a writer's changes take effect with Commit.
    /// </summary>
    public object GetData(ProviderIds id, bool bForWrite = false, bool bAutoChangeBracket = false)
    {
      return UnsafeNativeMethods.RdkCmnController_GetData(m_cpp, id, bForWrite, bAutoChangeBracket);
    }

    public void Commit(ProviderIds id)
    {
      UnsafeNativeMethods.RdkCmnController_Commit(m_cpp, id);
    }

    /// <summary>
    /// Opens an undo record; the changes committed until it is disposed undo as one step.
    /// </summary>
    public NewUndoRecord NewUndoHelper(string description)
    {
      return new NewUndoRecord(description, this);
    }

    public void Dispose()
    {
      if (m_cpp != IntPtr.Zero)
      {
        g_controllers.Remove(m_cpp);
        UnsafeNativeMethods.RdkCmnController_Delete(m_cpp);
        m_cpp = IntPtr.Zero;
      }
    }

    /// <summary>
    /// An undo record of the controller's document, open from construction to Dispose.
    /// </summary>
    public class NewUndoRecord : IDisposable
    {
      private IntPtr m_undo;

      public NewUndoRecord(string description, GenericController controller)
      {
        m_undo = UnsafeNativeMethods.RdkCmnController_BeginUndo(controller.CppPointer, description);
      }

      public void Dispose()
      {
        if (m_undo != IntPtr.Zero)
        {
          UnsafeNativeMethods.RdkCmnController_EndUndo(m_undo);
          m_undo = IntPtr.Zero;
        }
      }
    }
  }
}
