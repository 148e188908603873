namespace Rhino.UI.Theme
{
  /// <summary>
  /// Base class for themes of a single element.
  /// </summary>    
  public abstract class ThemeElementBase : ThemeBase
  {
  }
}
