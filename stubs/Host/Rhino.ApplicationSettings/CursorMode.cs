// Stand-in for the CAD host's dynamic osnap cursor display modes.
namespace Rhino.ApplicationSettings
{
  public enum CursorMode { None = 0, BlackOnWhite = 1, WhiteOnBlack = 2 }
}
