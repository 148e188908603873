/*
 * Outcome levels for serialization, in the same order as LegacyResult.
 */
namespace Rhino.UI.Internal.TabPanels.IO;

enum SerializerResultCode {
  None,
  Failure,
  SuccessWithErrors,
  Success
}
