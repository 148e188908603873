/*
 * A theme entry: a string id paired with an untyped object value.
 */
namespace Rhino.UI.Theme;

public interface IThemeEntry
{
  string Id { get; }
  object Value { get; }
}
