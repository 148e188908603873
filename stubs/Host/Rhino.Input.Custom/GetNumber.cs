// Stand-in for the CAD host's command-line number getter.
namespace Rhino.Input.Custom
{
  public class GetNumber : GetBaseClass
  {
    /// <summary>Headless host: no command line, so the get ends with the result set by SetResult (Cancel by default).</summary>
    public Rhino.Input.GetResult Get() => m_result;
  }
}
