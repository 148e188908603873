#pragma warning disable CA1716 // Unable to mark different public parts of the same class differently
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
#pragma warning restore CA1716 // Unable to mark different public parts of the same class differently
