// Stand-in for the CAD host's choose-one-object (selection menu) settings, kept in the application's persistent settings.
namespace Rhino.ApplicationSettings
{
  using System.Drawing;
  public static class ChooseOneObjectSettings
  {
    static PersistentSettings Settings => PersistentSettings.RhinoAppSettings.AddChild("ChooseOneObject");
    static readonly ChooseOneObjectSettingsState g_defaults = new ChooseOneObjectSettingsState();

    public static bool FollowCursor { get => Settings.GetBool(nameof(FollowCursor), g_defaults.FollowCursor); set => Settings.SetBool(nameof(FollowCursor), value); }
    public static int XOffset { get => Settings.GetInteger(nameof(XOffset), g_defaults.XOffset); set => Settings.SetInteger(nameof(XOffset), value); }
    public static int YOffset { get => Settings.GetInteger(nameof(YOffset), g_defaults.YOffset); set => Settings.SetInteger(nameof(YOffset), value); }
    public static bool AutomaticResize { get => Settings.GetBool(nameof(AutomaticResize), g_defaults.AutomaticResize); set => Settings.SetBool(nameof(AutomaticResize), value); }
    public static int MaxAutoResizeItems { get => Settings.GetInteger(nameof(MaxAutoResizeItems), g_defaults.MaxAutoResizeItems); set => Settings.SetInteger(nameof(MaxAutoResizeItems), value); }
    public static bool ShowTitlebarAndBorder { get => Settings.GetBool(nameof(ShowTitlebarAndBorder), g_defaults.ShowTitlebarAndBorder); set => Settings.SetBool(nameof(ShowTitlebarAndBorder), value); }
    public static bool ShowAllOption { get => Settings.GetBool(nameof(ShowAllOption), g_defaults.ShowAllOption); set => Settings.SetBool(nameof(ShowAllOption), value); }
    public static bool DynamicHighlight { get => Settings.GetBool(nameof(DynamicHighlight), g_defaults.DynamicHighlight); set => Settings.SetBool(nameof(DynamicHighlight), value); }
    public static bool UseCustomColor { get => Settings.GetBool(nameof(UseCustomColor), g_defaults.UseCustomColor); set => Settings.SetBool(nameof(UseCustomColor), value); }
    public static Color HighlightColor { get => Settings.GetColor(nameof(HighlightColor), g_defaults.HighlightColor); set => Settings.SetColor(nameof(HighlightColor), value); }
    public static bool ShowObjectName { get => Settings.GetBool(nameof(ShowObjectName), g_defaults.ShowObjectName); set => Settings.SetBool(nameof(ShowObjectName), value); }
    public static bool ShowObjectType { get => Settings.GetBool(nameof(ShowObjectType), g_defaults.ShowObjectType); set => Settings.SetBool(nameof(ShowObjectType), value); }
    public static bool ShowObjectTypeDetails { get => Settings.GetBool(nameof(ShowObjectTypeDetails), g_defaults.ShowObjectTypeDetails); set => Settings.SetBool(nameof(ShowObjectTypeDetails), value); }
    public static bool ShowObjectLayer { get => Settings.GetBool(nameof(ShowObjectLayer), g_defaults.ShowObjectLayer); set => Settings.SetBool(nameof(ShowObjectLayer), value); }
    public static bool ShowObjectColor { get => Settings.GetBool(nameof(ShowObjectColor), g_defaults.ShowObjectColor); set => Settings.SetBool(nameof(ShowObjectColor), value); }

    public static ChooseOneObjectSettingsState GetDefaultState() => new ChooseOneObjectSettingsState();
    public static ChooseOneObjectSettingsState GetCurrentState() => new ChooseOneObjectSettingsState
    {
      FollowCursor = FollowCursor, XOffset = XOffset, YOffset = YOffset, AutomaticResize = AutomaticResize, MaxAutoResizeItems = MaxAutoResizeItems,
      ShowTitlebarAndBorder = ShowTitlebarAndBorder, ShowAllOption = ShowAllOption, DynamicHighlight = DynamicHighlight, UseCustomColor = UseCustomColor,
      HighlightColor = HighlightColor, ShowObjectName = ShowObjectName, ShowObjectType = ShowObjectType, ShowObjectTypeDetails = ShowObjectTypeDetails,
      ShowObjectLayer = ShowObjectLayer, ShowObjectColor = ShowObjectColor
    };
    public static void UpdateFromState(ChooseOneObjectSettingsState state)
    {
      FollowCursor = state.FollowCursor; XOffset = state.XOffset; YOffset = state.YOffset; AutomaticResize = state.AutomaticResize;
      MaxAutoResizeItems = state.MaxAutoResizeItems; ShowTitlebarAndBorder = state.ShowTitlebarAndBorder; ShowAllOption = state.ShowAllOption;
      DynamicHighlight = state.DynamicHighlight; UseCustomColor = state.UseCustomColor; HighlightColor = state.HighlightColor;
      ShowObjectName = state.ShowObjectName; ShowObjectType = state.ShowObjectType; ShowObjectTypeDetails = state.ShowObjectTypeDetails;
      ShowObjectLayer = state.ShowObjectLayer; ShowObjectColor = state.ShowObjectColor;
    }
  }
}
