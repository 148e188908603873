// Stand-in for the CAD host's snapshot of the view settings.
namespace Rhino.ApplicationSettings
{
  public class ViewSettingsState
  {
    public bool RotateViewAroundAutogumball { get; set; }
    internal ViewSettingsState Duplicate() => (ViewSettingsState)MemberwiseClone();
  }
}
