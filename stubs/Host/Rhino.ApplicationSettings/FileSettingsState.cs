// Stand-in for the CAD host's snapshot of the file settings.
namespace Rhino.ApplicationSettings
{
  public class FileSettingsState
  {
    public string TemplateFolder { get; set; } = string.Empty;
    public string TemplateFileDir { get => TemplateFolder; set => TemplateFolder = value; }
  }
}
