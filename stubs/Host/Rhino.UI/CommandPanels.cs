// Stand-in for the CAD host's command prompt settings: whether the Eto prompt is used, its style and place, raising an event when either changes.
namespace Rhino.UI
{
  using System;
  public static class CommandPanels
  {
    public static bool UseEtoCommandUI { get; set; }
    static CommandPromptStyle g_style;
    static CommandPromptLocation g_location;
    public static event EventHandler PromptStyleChanged;
    public static event EventHandler PromptLocationChanged;
    public static CommandPromptStyle PromptStyle
    {
      get => g_style;
      set { if (g_style == value) return; g_style = value; PromptStyleChanged?.Invoke(null, EventArgs.Empty); }
    }
    public static CommandPromptLocation PromptLocation
    {
      get => g_location;
      set { if (g_location == value) return; g_location = value; PromptLocationChanged?.Invoke(null, EventArgs.Empty); }
    }
  }
}
