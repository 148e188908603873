#pragma warning disable CA1716 // Unable to mark different public parts of the same class differently
#if (RHINO_TABPANEL_UI && DEBUG)
namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  static class OneViewHooks
  {
    /// <summary>
    /// Simple delegate type to enable or disable the current active (in focus) OneView
    /// </summary>
    public static System.Action<bool> SetEnabled { get; set;}
  }
}
#endif
#pragma warning restore CA1716 // Unable to mark different public parts of the same class differently
