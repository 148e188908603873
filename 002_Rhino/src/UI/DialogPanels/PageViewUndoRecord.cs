/*
 * Immutable record holding a page view serial together with the name and description given at
 * construction.
 */
namespace Rhino.UI.DialogPanels;

sealed class PageViewUndoRecord
{
  public PageViewUndoRecord(uint serialNumber, string pageName, string description)
  {
    SerialNumber = serialNumber;
    PageName = pageName;
    Description = description;
  }

  public uint SerialNumber { get; }

  public string PageName { get; }

  public string Description { get; }
}
