// Stand-in for the CAD host's short-hand localization helper: returns the English text it is given.
namespace Rhino.UI
{
  public static class LOC
  {
    public static string STR(string english) => english;
    public static string STR(string english, object assemblyOrObject) => english;
  }
}
