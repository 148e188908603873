// Stand-in for the CAD host's ids of the system information texts its native core formats for the status bar.
namespace Rhino.UI
{
  public enum SystemIformationMessageType
  {
    CpuUse = 0,
    MemoryUse = 1,
    AvailableMemory = 2,
  }
}
