// Stand-in for the CAD host's view settings.
namespace Rhino.ApplicationSettings
{
  /// <summary>
  /// Here a state holds only the autogumball flag, unlike the host's.
  /// </summary>
  public static class ViewSettings
  {
    public static double TwoPointPerspectiveLensLength { get; set; } = 50.0;
    public static bool RotateViewAroundAutogumball { get; set; }
    public static ViewSettingsState GetCurrentState() => new ViewSettingsState { RotateViewAroundAutogumball = RotateViewAroundAutogumball };
    public static ViewSettingsState GetDefaultState() => new ViewSettingsState();
    public static void UpdateFromState(ViewSettingsState state) => RotateViewAroundAutogumball = state.RotateViewAroundAutogumball;
  }
}
