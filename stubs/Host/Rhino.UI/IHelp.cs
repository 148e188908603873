// Stand-in for the CAD host's help hook of a panel.
namespace Rhino.UI
{
  public interface IHelp
  {
    string HelpUrl { get; }
  }
}
