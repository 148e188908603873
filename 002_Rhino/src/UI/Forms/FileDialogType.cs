/*
 * A single file dialog kind; SavePdf is its only value, 0.
 */
namespace Rhino.UI.Forms
{
  enum FileDialogType
  {
    SavePdf
  }
}
