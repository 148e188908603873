// Stand-in for the CAD host's content menu task (id, text, icons, enabled state, run).
namespace Rhino.Render
{
  public class MenuTask
  {
    public System.Guid TaskId { get; set; } = System.Guid.NewGuid();
    public string Text { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public Rhino.UI.Controls.BreadCrumbUI.Separator Separators { get; set; }
    public System.Action<MenuTaskOrigin> Action { get; set; }
    public System.Guid Id() => TaskId;
    public string MenuString(MenuTaskOrigin origin, RenderContentKind kind) => Text;
    public bool IsEnabled(MenuTaskOrigin origin) => Enabled;
    public Rhino.UI.Controls.BreadCrumbUI.Separator MenuSeparators() => Separators;
    public System.Drawing.Bitmap IconOut(RenderContentKind kind, int size) => null;
    public System.Drawing.Bitmap IconIn(RenderContentKind kind, int size) => null;
    public void UserExecute(MenuTaskOrigin origin) => Action?.Invoke(origin);
  }
}
