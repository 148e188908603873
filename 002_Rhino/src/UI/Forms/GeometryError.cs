/*
 * Plain holder for strings describing a geometry error: file, command, source, developer,
 * subsystem, stack dump path.
 */
namespace Rhino.UI.Forms
{
  class GeometryError
  {
    public string Filename { get; set; }
    public string CommandName { get; set; } = "";
    public string Source { get; set; }
    public string Developer { get; set; }
    public string Subsystem { get; set; }
    public string StackDumpPath { get; set; }
  }
}
