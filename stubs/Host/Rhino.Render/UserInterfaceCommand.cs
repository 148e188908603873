// Stand-in for the CAD host's command offered by a render data source (id, tooltip, icon, enabled, run).
namespace Rhino.Render
{
  public class UserInterfaceCommand
  {
    public uint Id { get; set; }
    public string ToolTip { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public System.Action Action { get; set; }
    public string ToolTipString() => ToolTip;
    /// <summary>No renderer: a blank image of the size asked for.</summary>
    public System.Drawing.Bitmap Image(System.Drawing.Size size) => new System.Drawing.Bitmap(System.Math.Max(1, size.Width), System.Math.Max(1, size.Height));
    public void Execute() => Action?.Invoke();
  }
}
