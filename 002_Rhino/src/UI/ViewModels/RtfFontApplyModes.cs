/*
 * Choices for how a font change applies when the text selection is empty.
 */
namespace Rhino.UI.ViewModels;

enum RtfFontApplyModes
{
  IfSelectionIsEmptyDoNotApply,
  IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol,
  IfSelectionIsEmptyThenApplyToEntireString,
  IfSelectionIsEmptyThenApplyToWordAtInsertionPoint
}
