// Stand-in for the CAD host's command-line string getter.
namespace Rhino.Input.Custom
{
  public class GetString : GetBaseClass
  {
    public Rhino.Input.GetResult Get() => m_result;
    public void SetCommandPromptDefault(string defaultValue) { SetDefaultString(defaultValue); }
    public Rhino.Input.GetResult GetLiteralString() => m_result;
  }
}
