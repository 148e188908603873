// Stand-in for the CAD host's collapsible section interface.
namespace Rhino.UI
{
  public interface ICollapsibleSection : IWindow
  {
    int Height { get; }
    bool Hidden { get; }
    System.Guid Id { get; }
    bool InitiallyExpanded { get; }
    bool Collapsible { get; }
    System.Drawing.Color BackgroundColor { get; set; }
    string SettingsTag { get; }
  }
}
