// Stand-in for the CAD host's command begin/end event data.
namespace Rhino.Commands
{
  public class CommandEventArgs : System.EventArgs
  {
    public CommandEventArgs(RhinoDoc doc, string englishName, System.Guid id, Result result) { Document = doc; CommandEnglishName = englishName; CommandId = id; CommandResult = result; }
    public RhinoDoc Document { get; }
    public uint DocumentRuntimeSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public string CommandEnglishName { get; }
    /// <summary>
    /// The host gives the localized name; here, the English one.
    /// </summary>
    public string CommandLocalName => CommandEnglishName;
    public System.Guid CommandId { get; }
    public Result CommandResult { get; }
    public string CommandHelpURL { get; set; }
  }
}
