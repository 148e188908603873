/*
 * Parts that can make up a printed file name, such as page number or group name.
 */
namespace Rhino.UI.Forms.ViewModels
{
  public enum PrintFileNamePart
  {
    PageNumber,
    GroupName,
    GroupPageNumber,
    PageName
  }
}
