// Stand-in for the CAD host's light table event data.
namespace Rhino.DocObjects.Tables
{
  public class LightTableEventArgs
  {
  }
}
