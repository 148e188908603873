// Stand-in for the CAD host's interop helpers.
namespace Rhino.Runtime
{
  public static class Interop
  {
    /// <summary>No native core: pipelines and viewports have no native pointer.</summary>
    public static System.IntPtr NativeNonConstPointer(Rhino.Display.DisplayPipeline pipeline) => System.IntPtr.Zero;
    public static System.IntPtr NativeNonConstPointer(Rhino.Display.RhinoViewport viewport) => System.IntPtr.Zero;
    /// <summary>The object's runtime serial number stands as its pointer (see RhinoObjectFromPointer).</summary>
    public static System.IntPtr RhinoObjectConstPointer(Rhino.DocObjects.RhinoObject rhinoObject) => rhinoObject == null ? System.IntPtr.Zero : new System.IntPtr(rhinoObject.RuntimeSerialNumber);
    /// <summary>The option behind a native option pointer (a GCHandle of the option here).</summary>
    public static Rhino.Input.Custom.CommandLineOption CommandLineOptionFromNativePointer(System.IntPtr pOption)
      => pOption == System.IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(pOption).Target as Rhino.Input.Custom.CommandLineOption;
    /// <summary>The document object behind a native object pointer (the pointer is the object's runtime serial number here).</summary>
    public static Rhino.DocObjects.RhinoObject RhinoObjectFromPointer(System.IntPtr pRhinoObject) => Rhino.DocObjects.RhinoObject.FromRuntimeSerialNumber((uint)pRhinoObject.ToInt64());
  }
}
