// Stand-in for the CAD host's string localization helper: returns the English text it is given.
namespace Rhino.UI
{
  public static class LocalizationExtensions
  {
    public static string Localize(this string english) => english;
  }
}
