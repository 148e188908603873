/*
 * Pairs a theme value with its dotted id and converts implicitly to the value, so properties can
 * return entries directly.
 */
namespace Rhino.UI.Theme
{
  readonly struct ThemeEntry<T> : IThemeEntry
  {
    public string Id { get; }
    public T Value { get; }

    public ThemeEntry(string id, T value)
    {
      Id = id;
      Value = value;
    }

    public static implicit operator T(ThemeEntry<T> entry) => entry.Value;

    object IThemeEntry.Value => Value;
  }
}
