// Stand-in for the CAD host's view.
namespace Rhino.Display
{
  public class RhinoView
  {
    public RhinoDoc Document { get; internal set; }
    public RhinoViewport MainViewport { get; } = new RhinoViewport();
    public virtual RhinoViewport ActiveViewport => MainViewport;
    public System.Guid ActiveViewportID => ActiveViewport.Id;
    public void ShowToast(string message, int fontPixSize) { }
    /// <summary>The view's client area sits at the screen origin in the stand-in.</summary>
    public System.Drawing.Point ClientToScreen(System.Drawing.Point clientPoint) => clientPoint;
    public DisplayPipeline DisplayPipeline { get; } = new DisplayPipeline();
    public uint RuntimeSerialNumber { get; } = ++g_next_view_serial;
    static uint g_next_view_serial;
    public static RhinoView FromRuntimeSerialNumber(uint serialNumber) { foreach (var d in RhinoDoc.OpenDocuments()) foreach (var v in d.Views) if (v.RuntimeSerialNumber == serialNumber) return v; return null; }
    public bool InDynamicViewChange => false;
    public static event System.EventHandler<ViewEventArgs> Modified;
    public static event System.EventHandler<ViewEventArgs> SetActive;
    public static event System.EventHandler<ViewEventArgs> Create;
    public static event System.EventHandler<ViewEventArgs> Destroy;
    public static event System.EventHandler<ViewEventArgs> Rename;
    /// <summary>Raised when a mouse button goes down in any view.</summary>
    public static event System.EventHandler<Rhino.UI.MouseCallbackEventArgs> BeginMouseDown;
    public bool Maximized { get; set; }
    public bool Floating { get; set; }
    /// <summary>The view's window on the screen: at the origin, the main viewport's size.</summary>
    public System.Drawing.Rectangle ScreenRectangle => new System.Drawing.Rectangle(System.Drawing.Point.Empty, MainViewport.Size);
    public void Redraw() { }
    public void RedrawOverlays() { }
  }
}
