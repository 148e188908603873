// Stand-in for the CAD host's text field functions (evaluate the %<...>% field functions); headless: values from the pushed document object, no geometry kernel.
using System.Collections.Generic;
namespace Rhino.Runtime
{
  public static class TextFields
  {
    static readonly Stack<(RhinoDoc doc, Rhino.DocObjects.RhinoObject obj)> g_context = new Stack<(RhinoDoc, Rhino.DocObjects.RhinoObject)>();
    /// <summary>Makes the document and object the context the field functions evaluate in.</summary>
    public static void PushContext(RhinoDoc doc, Rhino.DocObjects.RhinoObject obj, object instanceObject, object parent) => g_context.Push((doc, obj));
    public static void PopContext() { if (g_context.Count > 0) g_context.Pop(); }
    /// <summary>No geometry kernel: measurements of an object are 0.</summary>
    public static string Area(string id, string units) => "0";
    public static string CurveLength(string id, string units) => "0";
    public static string Volume(string id, string units, string allowOpenObjects) => "0";
  }
}
