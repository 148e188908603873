// Stand-in for the CAD host's pair of an English string and its localized form.
namespace Rhino.UI
{
  public class LocalizeStringPair
  {
    public LocalizeStringPair(string english, string local)
    {
      English = english;
      Local = local;
    }
    public string English { get; }
    public string Local { get; }
    public static implicit operator string(LocalizeStringPair pair) => pair?.Local;
    public override string ToString() => Local;
  }
}
