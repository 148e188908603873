// Stand-in for the CAD host's display modes (a fixed list of Wireframe, Shaded and Rendered).
namespace Rhino.Display
{
  public class DisplayModeDescription
  {
    static readonly System.Collections.Generic.List<DisplayModeDescription> g_modes = new System.Collections.Generic.List<DisplayModeDescription>
    {
      new DisplayModeDescription(WireframeId, "Wireframe"),
      new DisplayModeDescription(new System.Guid("6a1b2c3d-0000-4000-8000-000000000002"), "Shaded"),
      new DisplayModeDescription(new System.Guid("6a1b2c3d-0000-4000-8000-000000000003"), "Rendered"),
    };
    DisplayModeDescription(System.Guid id, string englishName) { Id = id; EnglishName = englishName; }
    public static System.Guid WireframeId => new System.Guid("6a1b2c3d-0000-4000-8000-000000000001");
    public System.Guid Id { get; }
    public string EnglishName { get; set; }
    public string LocalName => EnglishName;
    public static DisplayModeDescription[] GetDisplayModes() => g_modes.ToArray();
    public static DisplayModeDescription GetDisplayMode(System.Guid id) => g_modes.Find(m => m.Id == id);
    public static DisplayModeDescription FindByName(string englishName) => g_modes.Find(m => string.Equals(m.EnglishName, englishName, System.StringComparison.OrdinalIgnoreCase));
    public bool AllowObjectAssignment { get; set; } = true;
    public DisplayPipelineAttributes DisplayAttributes { get; } = new DisplayPipelineAttributes();
  }
}
