/*
 * Declares link element and state types that add nothing to their generic bases.
 */
namespace Rhino.UI.Theme
{
  public class LinkThemeElement : ThemeElement<LinkThemeState> { }

  public class LinkThemeState : ThemeState { }
}
