// Stand-in for the CAD host's command-line option getter.
namespace Rhino.Input.Custom
{
  public class GetOption : GetBaseClass
  {
    public Rhino.Input.GetResult Get() => m_result = TakeScriptedOption();
    public void AcceptEnterWhenDone(bool enable) { }
  }
}
