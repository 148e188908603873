/*
 * Outcome levels for legacy serialization, from None through Success.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

enum LegacyResult {
  None,
  Failure,
  SuccessWithErrors,
  Success
}
