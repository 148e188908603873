/*
 * Wraps a native transform helper through a pointer and exposes its scale, rotation and
 * translation parts, plus validity, mirror and shear tests. Every property and method forwards to
 * the native object. Scale is changed through Set methods that return a bool, while rotation and
 * translation use property setters. The native object is released only by Dispose, so each
 * instance must be disposed when done.
 */
using System;
using Rhino.Geometry;

namespace Rhino.UI.ObjectManager
{
  internal sealed class TransformHelper : IDisposable
  {
    public TransformHelper()
    {
      m_cpp_pointer = global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_New();
    }

    /// <summary>
    /// Transform is a struct, so the parameter is a copy. Passing it by ref to the native
    /// constructor cannot reach the caller's variable.
    /// </summary>
    public TransformHelper(Transform transform)
    {
      m_cpp_pointer = global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_New2(ref transform);
    }

    public double ScaleX { get { return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetScaleX(m_cpp_pointer); } 
    }

    /// <summary>
    /// The bool from the native setter is returned unchanged. The Y and Z setters follow the same
    /// pattern.
    /// </summary>
    public bool SetScaleX(double scaleX)
    {
      return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetScaleX(m_cpp_pointer, scaleX);
    }

    public double ScaleY
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetScaleY(m_cpp_pointer);
      }
    }

    public bool SetScaleY(double scaleY)
    {
      return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetScaleY(m_cpp_pointer, scaleY);
    }

    public double ScaleZ
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetScaleZ(m_cpp_pointer);
      }
    }

    public bool SetScaleZ(double scaleZ)
    {
      return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetScaleZ(m_cpp_pointer, scaleZ);
    }

    /// <summary>
    /// Degree and radian properties for one axis call the same native getter and setter and differ
    /// only in the final flag: false here for degrees, true in the Radians properties.
    /// </summary>
    public double RotationXDegrees
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationX(m_cpp_pointer, false);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationX(m_cpp_pointer, value, false);
      }
    }

    public double RotationYDegrees
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationY(m_cpp_pointer, false);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationY(m_cpp_pointer, value, false);
      }
    }

    public double RotationZDegrees
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationZ(m_cpp_pointer, false);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationZ(m_cpp_pointer, value, false);
      }
    }

    public double RotationXRadians
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationX(m_cpp_pointer, true);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationX(m_cpp_pointer, value, true);
      }
    }

    public double RotationYRadians
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationY(m_cpp_pointer, true);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationY(m_cpp_pointer, value, true);
      }
    }

    public double RotationZRadians
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetRotationZ(m_cpp_pointer, true);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetRotationZ(m_cpp_pointer, value, true);
      }
    }

    public double TranslationX
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetTranslationX(m_cpp_pointer);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetTranslationX(m_cpp_pointer, value);
      }
    }

    public double TranslationY
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetTranslationY(m_cpp_pointer);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetTranslationY(m_cpp_pointer, value);
      }
    }

    public double TranslationZ
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetTranslationZ(m_cpp_pointer);
      }
      set
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_SetTranslationZ(m_cpp_pointer, value);
      }
    }

    /// <summary>
    /// IsValid, IsMirror and IsShearing query the native object on every read, and nothing is
    /// cached.
    /// </summary>
    public bool IsValid
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_IsValid(m_cpp_pointer);
      }
    }

    public bool IsMirror
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_IsMirror(m_cpp_pointer);
      }
    }

    public bool IsShearing
    {
      get
      {
        return global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_IsShearing(m_cpp_pointer);
      }
    }

    /// <summary>
    /// Starts from Transform.Identity because the value goes by ref to the native call. If that
    /// call writes nothing, identity is returned.
    /// </summary>
    public Transform ToTransform()
    {
      Transform transform = Transform.Identity;
      global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_ToXform(m_cpp_pointer, ref transform);
      return transform;
    }

    /// <summary>
    /// Follows the same identity-then-ref pattern as ToTransform, using the native updated invalid
    /// transform call.
    /// </summary>
    public Transform GetUpdatedInvalidTransform()
    {
      Transform updatedTransform = Transform.Identity;
      global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_GetUpdatedInvalidXform(m_cpp_pointer, ref updatedTransform);
      return updatedTransform;
    }

    /// <summary>
    /// Builds the vector from three separate native reads, one per axis.
    /// </summary>
    public Vector3d ScaleVector()
    {
      return new Vector3d(ScaleX, ScaleY, ScaleZ);
    }

    /// <summary>
    /// Defaults to degrees. Passing true switches all three components to the Radians properties.
    /// </summary>
    public Vector3d RotationVector(bool inRadians = false)
    {
      if (inRadians)
        return new Vector3d(RotationXRadians, RotationYRadians, RotationZRadians);

      return new Vector3d(RotationXDegrees, RotationYDegrees, RotationZDegrees);
    }

    public Vector3d TranslationVector()
    {
      return new Vector3d(TranslationX, TranslationY, TranslationZ);
    }

    #region private
    bool disposed = false;
    /// <summary>
    /// The native object owned by this instance, set to IntPtr.Zero by Dispose.
    /// </summary>
    IntPtr m_cpp_pointer = IntPtr.Zero;

    /// <summary>
    /// The disposed flag means the native delete runs only on the first call. Later calls do
    /// nothing, and the pointer stays IntPtr.Zero.
    /// </summary>
    public void Dispose()
    {
      if (!disposed)
      {
        global::UnsafeNativeMethods.RhinoObjectManager_XformHelper_Delete(m_cpp_pointer);
        m_cpp_pointer = IntPtr.Zero;
        disposed = true;
      }
    }
    #endregion
  }
}
