// Stand-in for the CAD host's settings-saved event data.
namespace Rhino
{
  public class PersistentSettingsSavedEventArgs : System.EventArgs
  {
    public PersistentSettingsSavedEventArgs(bool savedByThisRhino) { SavedByThisRhino = savedByThisRhino; }
    public bool SavedByThisRhino { get; }
  }
}
