/*
 * Results of comparing old and new items, including items present on only one side.
 */
namespace Rhino.UI.Internal.RuiCompare;

enum DiffStatus
{
  Same,
  BetterDataInNew,
  Different,
  OnlyOld,
  OnlyNew
}
