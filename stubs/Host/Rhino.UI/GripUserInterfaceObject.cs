// Stand-in for the CAD host's grip user interface object.
namespace Rhino.UI
{
  public class GripUserInterfaceObject
  {
    public GripUserInterfaceObject() { }
    public GripUserInterfaceObject(Rhino.Geometry.Point3d location) { GripLocation = location; }
    /// <summary>The curve, circle or line drags are held to; null frees the grip.</summary>
    public object Constraint { get; private set; }
    protected void Constrain(Rhino.Geometry.Curve curve) { Constraint = curve; }
    protected void Constrain(Rhino.Geometry.Circle circle) { Constraint = circle; }
    protected void Constrain(Rhino.Geometry.Line line) { Constraint = line; }
    public Rhino.Geometry.Point3d GripLocation { get; set; }
    public System.Drawing.Color GripColor { get; set; }
    public System.Drawing.Color GripFillColor { get; set; }
    public float GripRadius { get; set; }
    public GripUserInterfaceObjectShape GripShape { get; set; }
    public bool Enabled { get; set; } = true;
    /// <summary>Moves the grip to the dragged location.</summary>
    protected virtual void OnDrag(Rhino.Geometry.Point3d newLocation, MouseState mouse) { GripLocation = newLocation; }
    protected virtual void OnMouseDown(MouseState mouse) { }
    protected virtual void OnMouseUp(MouseState mouse) { }
    protected virtual void OnMouseClick(MouseState mouse) { }
    protected virtual void OnMouseDoubleClick(MouseState mouse) { }
    protected virtual bool IsMouseOver(MouseState mouse) => false;
    protected virtual void OnDraw(Rhino.Display.DrawEventArgs args) { }
  }
}
