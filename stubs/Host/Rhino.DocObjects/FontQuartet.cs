// Stand-in for the CAD host's font quartet (regular/bold/italic/bold-italic).
namespace Rhino.DocObjects
{
  public class FontQuartet
  {
  }
}
