using Rhino.UI.Forms.ViewModels;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// One row of the print dialog's file-name parts grid: a part of the file name, its label and
  /// whether it is used.
  /// </summary>
  internal class FileNamePartRow
  {
    public PrintFileNamePart Part { get; set; }
    public string Name { get; set; }
    public bool Checked { get; set; }
  }
}
